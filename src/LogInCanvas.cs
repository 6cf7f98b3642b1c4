/*
 * Login form whose input fields are pre-filled on each enable. Button names are compared exactly,
 * and only the register button acts, swapping this canvas for the registration canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SocialPlatforms;

public class LogInCanvas : MenuCanvas
{
    public TMP_InputField usernameField;
    public TMP_InputField passwordField;

    protected void OnEnable()
    {
        base.OnEnable();
        usernameField.text = "player@mail.example";
        passwordField.text = "<password>";
    }

    public override void OnButtonClick(string name)
    {
        base.OnButtonClick(name);

        if (name == "LogInBtn")
        {
        }

        if (name == "FbLogInBtn")
        {
        }

        if (name == "GpLogInBtn")
        {
        }

        if (name == "LocalGuestBtn")
        {
        }

		if (name == "RegisterBtn")
		{
			Singleton<MenuMgr>.Instance.ShowCanvas(MenuCanvasType.REGISTER_CANVAS);
			Singleton<MenuMgr>.Instance.HideCanvas(this);
		}
    }
}
