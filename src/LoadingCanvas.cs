/*
 * Loading overlay that registers itself with MenuMgr as soon as it wakes, and then shows either a
 * framed message or a plain loading image.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LoadingCanvas : MenuCanvas
{
    [SerializeField] private TextMeshProUGUI m_text;
    [SerializeField] private GameObject m_loadingImage;
    [SerializeField] private GameObject m_frameImage;

    protected override void Awake()
    {
        base.Awake();
        Singleton<MenuMgr>.Instance.SetLoadingCanvas(this);
    }

    /// <summary>
    /// A non-empty message shows the frame and the text. A null or empty message hides the frame
    /// and shows the loading image, and it leaves the previous text unchanged.
    /// </summary>
    public void SetText(string message)
    {
        if (!string.IsNullOrEmpty(message))
        {
            m_frameImage.SetActive(true);
            m_loadingImage.SetActive(false);
            m_text.text = message;
        }
        else
        {
            m_frameImage.SetActive(false);
            m_loadingImage.SetActive(true);

        }
    }
}
