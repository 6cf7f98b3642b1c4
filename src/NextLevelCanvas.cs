/*
 * A canvas whose indicator image bobs from Start onward. It ping-pongs offset to the right and
 * half of offset down, here 15 and 7.5, each leg taking duration seconds with a quadratic ease-in.
 * NextLevelIndicator sets that image's visibility and asks MenuMgr to show the next-level canvas.
 * Button clicks go only to the base handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class NextLevelCanvas : MenuCanvas
{
    /* ------------------------------------ Editable variable start ------------------------------------ */

    [SerializeField]
    Image imgIndicator;
    [SerializeField]
    Image imgWarning;

    /* ------------------------------------ Editable variable end -------------------------------------- */

    Vector2 originalPos;
    float offset = 15;
    float duration = 1f;
    // Start is called before the first frame update
    void Start()
    {
        LeanTween.moveLocal(imgIndicator.gameObject, new Vector2(imgIndicator.rectTransform.anchoredPosition.x + offset,
                                                                 imgIndicator.rectTransform.anchoredPosition.y - (offset/2)), duration)
                                          .setLoopPingPong()
                                          .setEase(LeanTweenType.easeInQuad);
    }

    /// <summary>
    /// The canvas is shown whether isEnable is true or false; only the indicator's visibility
    /// follows it.
    /// </summary>
    void NextLevelIndicator(bool isEnable)
    {
        imgIndicator.gameObject.SetActive(isEnable);
        Singleton<MenuMgr>.Instance.ShowCanvas(MenuCanvasType.NEXTLEVEL_CANVAS);
    }

    void BossIndicator()
    {
        
    }

    public override void OnButtonClick(string name)
    {
        base.OnButtonClick(name);
    }
}
