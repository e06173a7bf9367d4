using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

public class wLoginScreen : Widget
{
	[SerializeField]
	private Text EmailAddressField;
	
	[SerializeField]
	private InputField PasswordField;
	
	[SerializeField]
	private Button LoginButton;
	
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
	void Awake()
	{
		LoginButton.onClick.AddListener(OnLoginButtonClick);
		BackButton.onClick.AddListener(OnBackButtonClick);
		TutorialButton.onClick.AddListener(OnTutorialButtonClick);
		CloseButton.onClick.AddListener(OnCloseButtonClick);
	}
	
	void OnDestroy()
	{
		LoginButton.onClick.RemoveListener(OnLoginButtonClick);
		BackButton.onClick.RemoveListener(OnBackButtonClick);
		TutorialButton.onClick.RemoveListener(OnTutorialButtonClick);
		CloseButton.onClick.RemoveListener(OnCloseButtonClick);
	}
	
	private void OnLoginButtonClick()
	{
		Debug.Log ("OnLoginButtonClick Called");
		if(EmailAddressField.text.Trim().Length == 0 || PasswordField.text.Trim().Length == 0)
		{
			AndroidDialogBox.showMessage ("Empty Field(s)!", "Please fill all the fields!");
		}
		else if(!EmailValidator.IsEmail (EmailAddressField.text.Trim ()))
		{
			AndroidDialogBox.showMessage ("Invalid Email Address!", "Please enter a valid Email Adrress!");
		}
		else
		{
			Singleton<WidgetManager>.instance.Push (WidgetNames.Loader, true);
			Dictionary<string, object> json = new Dictionary<string, object>();
			json.Add("userName", EmailAddressField.text.Trim());
			json.Add("password", PasswordField.text);
			var data = JsonConvert.SerializeObject(json);
			Debug.Log("Login JSON sent");
			Singleton<Networking>.instance.Login (data, OnLoginSuccess, OnLoginFailure);
		}
	}
	public void OnLoginSuccess(string response)
	{
		#if UNITY_ANDROID 
		AndroidServerPingService.StartPingService (AMQP.Client.CommunicationExchange, EmailAddressField.text.Trim(), PasswordField.text);
		SendPing ();
		#endif
		
		PlayerPrefs.SetString ("email", EmailAddressField.text.Trim());
		PlayerPrefs.DeleteKey ("password");
		
		
		Singleton<ConnectionManager>.instance.email = EmailAddressField.text.Trim ();
		Singleton<ConnectionManager>.instance.password = PasswordField.text;
		
		
		Debug.Log ("Login Success: " + response);
		var resp = JsonConvert.DeserializeObject<GameStateResponse> (response);
		Singleton<GameManager> .instance.GamesInProgress = resp.gameState.gamesInProgress;
		
		int count = resp.gameState.gamesInProgress.Length;
		
		Debug.Log("Active Games count : " + count);
		Singleton<WidgetManager>.instance.Pop (true);
		Singleton<WidgetManager>.instance.Push (WidgetNames.DashboardUI, false);
	}
	public void OnLoginFailure (string response)
	{
		Singleton<WidgetManager>.instance.Pop (true);
		if (response.Contains ("AUTH001")) {
			AndroidDialogBox.showMessage ("Wrong Credentials!", "Email address or password is incorrect.");
		} 
		else if(response.Equals("Response failed!"))
		{AndroidDialogBox.showMessage ("Request Timed Out!", "Please check your internet connection & try again.");}
		else 
		{
			AndroidDialogBox.showMessage ("Unknown error!", response);
		}
		Debug.Log ("Login Failure: " + response);
	}

	private void SendPing()
	{
		Singleton<PingManager>.instance.SendPing();
	}
	
	private void OnBackButtonClick()
	{
		Debug.Log("OnBackButtonClick Called");
		Singleton<WidgetManager>.instance.Pop(true);
	}
	
	private void OnTutorialButtonClick()
	{
		if(TutorialWindowGameObject.activeInHierarchy)
		{
			TutorialWindowGameObject.SetActive(false);
		}
		else
		{
			TutorialWindowGameObject.SetActive(true);
		}
	}
	
	private void OnCloseButtonClick()
	{
		TutorialWindowGameObject.SetActive(false);
	}
	
	public override void Init ()
	{
	
	}
	
	public override void Reset ()
	{
	
	}
	
	public override void UpdateWidget ()
	{
	
	}
}
