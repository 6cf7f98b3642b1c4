/*
 * The title screen. On enable it resets LeanTween, marks GameController's first play, ignores
 * clicks for one second, and pulses the text alpha between its current value and 0.3. After that,
 * a Tap click initialises TestDataMgr. In its callback, it hides this canvas over 0.5 s and loads
 * the main menu.
 */
using TMPro;
using UnityEngine;

public class TitleScreenCanvas : MenuCanvas
{
    [SerializeField]
    private AudioClip m_bgmMainMenu;

    [SerializeField]
    private TextMeshProUGUI m_textMesh;

    private bool isLoaded;

    protected override void OnEnable()
    {
        base.OnEnable();
        // LeanTween.reset clears every running tween, not only this canvas's.
        LeanTween.reset();

        Singleton<GameController>.Instance.IsFirstPlay = true;

        isLoaded = false;
        LeanTween.delayedCall(1f, () =>
        {
            isLoaded = true;
        });

        LeanTween.value(m_textMesh.alpha, 0.3f, 1f)
        .setLoopPingPong()
        .setOnUpdate((float t) =>
        {
            m_textMesh.alpha = t;
        });
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        LeanTween.cancel(m_textMesh.gameObject);
    }

    private void Start()
    {

    }

    public override void OnButtonClick(string name)
    {
        // The check comes before base.OnButtonClick, so clicks in the first second get no base
        // handling either.
        if (!isLoaded)
        {
            return;
        }

        base.OnButtonClick(name);
        if (name.Contains("Tap"))
        {
            Singleton<TestDataMgr>.Instance.Init(() =>
            {
                Singleton<MenuMgr>.Instance.HideCanvas(this, true, 0.5f);
                Singleton<GameManager>.Instance.LoadMainMenu();
            });
        }
    }

}
