/*
 * Registers a new account from the form: fields are checked for blanks, email format and matching
 * passwords, then the details go to Networking.RegisterNewUser while a loader shows. On success
 * the credentials start the Android ping service and send a ping. The email is saved to
 * PlayerPrefs and any saved password key is deleted, ConnectionManager receives both values, and
 * the dashboard is pushed after one pop. A tutorial panel can be toggled or closed apart from
 * registration.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class wRegisterationScreen : Widget
{
	#region Serialized Fields

	[SerializeField]
	private Text NickName;

	[SerializeField]
	private Text RealName;

	[SerializeField]
	private Text EmailAddress;
	
	[SerializeField]
	private InputField Password;
	
	[SerializeField]
	private InputField ConfirmPassword;
	
	[SerializeField]
	private Button RegisterButton;
	
	[SerializeField]
	private Button BackButton;
    
	[SerializeField]
    private Button TutorialButton;

    [SerializeField]
    private Button CloseButton;
	
	[SerializeField]
	private CanvasGroup canvasGroup;

    [SerializeField]
    private GameObject TutorialWindowGameObject;
    #endregion
    
    void Awake() {
        RegisterButton.onClick.AddListener(OnRegisterButtonClick);
        BackButton.onClick.AddListener(OnBackButtonClick);
        TutorialButton.onClick.AddListener(OnTutorialButtonClick);
        CloseButton.onClick.AddListener(OnCloseButtonClick);
    }

	void OnDestroy() {
		RegisterButton.onClick.RemoveListener(OnRegisterButtonClick);
		BackButton.onClick.RemoveListener(OnBackButtonClick);
        TutorialButton.onClick.RemoveListener(OnTutorialButtonClick);
        CloseButton.onClick.RemoveListener(OnCloseButtonClick);
	}
	
	void OnRegisterButtonClick ()
	{
		Debug.Log("OnRegisterButtonClick Called");
		// Blank means empty after trimming, so "   " counts as missing. The password match below
		// compares untrimmed text, so "abc " and "abc" pass this check but fail that match.
		if(NickName.text.Trim().Length == 0 || RealName.text.Trim().Length == 0 || EmailAddress.text.Trim().Length == 0 || Password.text.Trim().Length == 0 || ConfirmPassword.text.Trim().Length == 0)
		{
			AndroidDialogBox.showMessage("Empty Field(s)!", "Please fill all the fields!");
		}
		else if(!EmailValidator.IsEmail(EmailAddress.text.Trim())){
			AndroidDialogBox.showMessage("Invalid Email Address!", "Please enter a valid Email Adrress!");
		}
		else if(!Password.text.Equals(ConfirmPassword.text)){
			AndroidDialogBox.showMessage("Invalid Entries!", "Password and Confirm Password fields do not match!");
		}
		else{
			Singleton<WidgetManager>.instance.Push(WidgetNames.Loader, true);
			Dictionary<string, object> dict = new Dictionary<string, object>();
			// The email also serves as userName; gender, affiliation and codeName are sent as
			// fixed values, and pic is sent empty.
			dict.Add("userName", EmailAddress.text.Trim());
			dict.Add("password", Password.text);
			dict.Add("pic", string.Empty);
			dict.Add("firstName", RealName.text);
			dict.Add("lastName", NickName.text);
			dict.Add("gender", "Male");
            dict.Add("affiliation", "aaho");
            dict.Add("codeName", "aaho");
			
			string json = JsonConvert.SerializeObject(dict);
			Singleton<Networking>.instance.RegisterNewUser(json, OnRegisterationSuccess, OnRegisterationFailure);
		}
	}
	
	public void OnRegisterationSuccess(string response){
			// Reads the credentials straight from the form fields, which still hold what was
			// submitted.
			AndroidServerPingService.StartPingService(AMQP.Client.CommunicationExchange, EmailAddress.text.Trim(), Password.text);
		SendPing();	
		Debug.Log("Registeration Success: " +response);
		PlayerPrefs.SetString("email", EmailAddress.text.Trim());
		// Only the email is kept; deleting the password key means no older saved password stays
		// behind.
		PlayerPrefs.DeleteKey("password");
		Singleton<ConnectionManager>.instance.email = EmailAddress.text.Trim();
		Singleton<ConnectionManager>.instance.password = Password.text;
		// Pops one widget, the loader pushed before sending, and then shows the dashboard.
		Singleton<WidgetManager>.instance.Pop (true);
		Singleton<WidgetManager>.instance.Push(WidgetNames.DashboardUI, false);
	}

	public void OnRegisterationFailure(string response){
		Singleton<WidgetManager>.instance.Pop (true);
		// PRAM015 is matched anywhere in the text, while the timeout message needs the exact
		// string "Response failed!".
		if(response.Contains("PRAM015")){
			AndroidDialogBox.showMessage("User Already Exists!", "User with same Email adrress exists! Please enter a different Email adress.");
		}
		else if(response.Equals("Response failed!")){
			AndroidDialogBox.showMessage("Request Timed Out!", "Please check your internet connection & try again.");
		}
		else{
			AndroidDialogBox.showMessage("Unknown error!", response);
		}
		Debug.Log("Registeration Failure: " +response);
	}
	
	void OnBackButtonClick ()
	{
		Debug.Log("OnBackButtonClick Called");
		Singleton<WidgetManager>.instance.Pop (true);
	}

void SendPing(){
		Singleton<PingManager>.instance.SendPing();
	}

    void OnTutorialButtonClick()
    {
		// Toggles on activeInHierarchy, so when a parent is inactive the panel counts as hidden
		// and a click sets it active.
		if(TutorialWindowGameObject.activeInHierarchy){
			TutorialWindowGameObject.SetActive(false);
		}
		else{
		    TutorialWindowGameObject.SetActive(true);
		}
    }

	void OnCloseButtonClick(){
        TutorialWindowGameObject.SetActive(false);
	}

	#region implemented abstract members of Widget
	/// <summary>
	/// Empty Widget overrides; the wiring is done in Awake.
	/// </summary>
	public override void Init ()
	{
	}
	public override void Reset ()
	{
	}
	public override void UpdateWidget ()
	{
	}
	#endregion
}
