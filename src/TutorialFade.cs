/*
 * Fades its CanvasGroup out over one second when the parent Health's Death event fires.
 */
using UnityEngine;

public class TutorialFade : MonoBehaviour
{

	void Start () 
	{
		GetComponentInParent<Health>().Death += OnStartFade;

	}

    void OnStartFade()
    {

        LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0f, 1f);
    }
}
