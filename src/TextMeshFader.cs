/*
 * Shows a score popup such as "+15" that rises two local units and fades out, then destroys its
 * own game object.
 */
using TMPro;
using UnityEngine;

public class TextMeshFader : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI m_scoreTMP;
    [SerializeField] private float fadeTime = 2f;

    #region PublicFunctions
    public void ShowScore(int score)
    {
        m_scoreTMP.text = "+" + score.ToString();
        FadeOut();
    }
    #endregion

    #region PrivateFunctions
    private void FadeOut()
    {
        // The move and the fade both take fadeTime / 2, e.g. 1 s for the default of 2, and the
        // object is destroyed when the move ends.
        LeanTween.moveLocalY(this.gameObject, this.transform.localPosition.y + 2, fadeTime/2).setDestroyOnComplete(true);
        m_scoreTMP.CrossFadeAlpha(0, fadeTime/2, true);
    }
    #endregion
}
