/*
 * Registers a new user from form fields and swaps the registration panel for the dashboard on
 * success. The click handler stops with a dialog when the two password fields differ; otherwise it
 * builds the request and passes it to Networking.RegisterNewUser with the two callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Newtonsoft.Json;

public class RegisterationScript : MonoBehaviour
{

    public Text NickName, RealName, EmailAddress, Password, ConfirmPassword;
    public GameObject RegisterationUI, DashboardUI;

    public void OnRegisterationClick()
    {
        if (!Password.text.Equals(ConfirmPassword.text))
        {
            AndroidDialogBox.showMessage("Invalid Entries!", "Password and Confirm Password fields do not match!");
            return;
        }
        Dictionary<string, object> registerationPair = new Dictionary<string, object>();
        registerationPair.Add("userName", EmailAddress.text);
        registerationPair.Add("password", Password.text);
        // pic, gender, affiliation and codeName are fixed values, not read from the form; RealName
        // goes to firstName and NickName to lastName.
        registerationPair.Add("pic", "");
        registerationPair.Add("firstName", RealName.text);
        registerationPair.Add("lastName", NickName.text);
        registerationPair.Add("gender", "Male");
        registerationPair.Add("affiliation", "aaho");
        registerationPair.Add("codeName", "aaho");

        string registerationMessage = JsonConvert.SerializeObject(registerationPair);
        Singleton<Networking>.instance.RegisterNewUser(registerationMessage, OnRegisterationSuccess, OnRegisterationFailure);
    }
    public void OnRegisterationSuccess(string response)
    {
        Debug.Log("Registeration Success: " + response);
        RegisterationUI.SetActive(false);
        DashboardUI.SetActive(true);
    }
    /// <summary>
    /// Failure is only logged, so the registration panel stays up with no message to the user.
    /// </summary>
    public void OnRegisterationFailure(string response)
    {
        Debug.Log("Registeration Failure: " + response);

    }
}
