/*
 * Freezes game time by setting the time scale to zero each time this canvas is enabled, and passes
 * button clicks to the base handler.
 */
using UnityEngine;

public class CharacterInfoCanvas : MenuCanvas
{
    private void OnEnable()
    {
        Time.timeScale = 0f;
    }

    public override void OnButtonClick(string name)
    {
        base.OnButtonClick(name);
    }
}
