/*
 * A registration form that limits the email field to email-address characters on every enable.
 * RegisterBtn requires email, password and name to be non-empty; if any is missing, it logs and
 * shows an operation message. BackBtn shows the login canvas, then hides this one.
 */
using UnityEngine;
using TMPro;

public class RegisterCanvas : MenuCanvas
{
    public TMP_InputField usernameField;
    public TMP_InputField passwordField;
    public TMP_InputField nameField;
    public TMP_InputField emailField;
    public TMP_InputField ageField;
    public TMP_Dropdown genderDropdown;

    protected override void OnEnable()
    {
        base.OnEnable();
        emailField.characterValidation = TMP_InputField.CharacterValidation.EmailAddress;
    }

    public override void OnButtonClick(string name)
    {
        base.OnButtonClick(name);
        if (name.Contains("RegisterBtn"))
        {
            // IsNullOrEmpty rejects only null and empty strings, so whitespace counts as filled.
            // Username, age and gender are not checked.
            if (string.IsNullOrEmpty(emailField.text) || string.IsNullOrEmpty(passwordField.text) || string.IsNullOrEmpty(nameField.text))
            {
                DebugMode.LogUI("Registration lacked details");
                Singleton<MenuMgr>.Instance.ShowOperationMessagePrompt("Registration lacked details");
                return;
            }
        }
        if (name.Contains("BackBtn"))
        {
            Singleton<MenuMgr>.Instance.ShowCanvas(MenuCanvasType.LOGIN_CANVAS);
            Singleton<MenuMgr>.Instance.HideCanvas(this);
        }
    }
}
