/*
 * Drives a Projector marker. ChangeColor swaps its material by ColorType. StartMarker, run as a
 * coroutine, destroys the object once duration seconds of frame time have passed.
 */
using System.Collections;
using UnityEngine;

public class ProjectileMarker : MonoBehaviour
{
    [SerializeField] private Material[] m_projectorColor;
    private Projector projector;
    private void Awake()
    {
        projector = GetComponent<Projector>();
    }

    public IEnumerator StartMarker(float duration)
    {
        var timer = 0.0f;

        while (timer < duration)
        {
            timer += Time.deltaTime;
            yield return null;
        }

        Destroy(gameObject);
    }

    public void ChangeColor(ColorType colorType)
    {
        // The enum's numeric value indexes m_projectorColor, so the array order must match
        // ColorType.
        projector.material = m_projectorColor[(int) colorType];
    }
}
