/*
 * Sends the email and password fields to Networking.instance.Login as a JSON object with userName
 * and password keys. On success it hides LoginUI and shows DashboardUI. On failure it only logs
 * the response, leaving the login screen up.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic; 
using Newtonsoft.Json;
using Obnolia;

public class LoginScript : MonoBehaviour {

    public Text EmailText;
    public Text PasswordText;
	
	public GameObject LoginUI;
	public GameObject DashboardUI;
	
    public void OnLoginClick()
    {
        Dictionary<string, object> _dict = new Dictionary<string, object>();
        _dict.Add("userName", EmailText.text);
        _dict.Add("password", PasswordText.text);
        string _json = JsonConvert.SerializeObject(_dict);
        Networking.instance.Login(_json, OnLoginSuccess, OnLoginFailure);
    }

    public void OnLoginSuccess(string response)
    {
        Debug.Log("Login Success");
		
		LoginUI.SetActive(false);
		DashboardUI.SetActive(true);
    }

    public void OnLoginFailure(string response)
    {
        Debug.Log("Login Failure: " + response);
    }
}
