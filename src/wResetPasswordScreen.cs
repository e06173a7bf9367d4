/*
 * Changes the logged-in user's password. Save checks that all three fields are filled and that the
 * new and confirm fields match, then sends the current and new passwords through Networking while
 * a loader shows. Success unwinds to DashboardUI and confirms with a dialog; failure pops the
 * loader and maps known codes to messages. Cancel and Close both replace this widget with
 * PersonalUI.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class wResetPasswordScreen : Widget
{
	#region Serialized Fields

	[SerializeField]
    private InputField CurrentPasswordField;
    
    [SerializeField]
    private InputField NewPasswordField;
    
    [SerializeField]
	private InputField ConfirmPasswordField;
	
	[SerializeField]
	private Button SaveButton;

    [SerializeField]
    private Button CancelButton;

	[SerializeField]
    private Button CloseButton;

	#endregion
	
	void Awake() {
		SaveButton.onClick.AddListener(OnSaveButtonClick);
        CancelButton.onClick.AddListener(OnCancelButtonClick);
		CloseButton.onClick.AddListener(OnCloseButtonClick);
	}
	
	void OnDestroy() {
		SaveButton.onClick.RemoveListener(OnSaveButtonClick);
        CancelButton.onClick.RemoveListener(OnCancelButtonClick);
		CloseButton.onClick.RemoveListener(OnCloseButtonClick);
	}
	
	void OnSaveButtonClick ()
	{
		Debug.Log("OnSaveButtonClick");
		// Fields are not trimmed here, so a password made only of spaces counts as filled and is
		// sent exactly as typed.
		if(CurrentPasswordField.text.Length == 0 || NewPasswordField.text.Length == 0 || ConfirmPasswordField.text.Length == 0){
			AndroidDialogBox.showMessage("Empty Field(s)!", "Please fill all the fields first!");
			return;
		}
		// string.Equals compares ordinally and is case-sensitive, so "Secret" and "secret" do not
		// match.
		if(!NewPasswordField.text.Equals(ConfirmPasswordField.text)){
			AndroidDialogBox.showMessage("Ivalid Entries!", "New Password and Confirm Password fields do not match!");
			return;
		}
		Singleton<WidgetManager>.instance.Push(WidgetNames.Loader, true);
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("password", CurrentPasswordField.text);
		dict.Add("newPassword", NewPasswordField.text);
		string json = JsonConvert.SerializeObject(dict);
		// Sent with "1005"; the reply reaches OnPasswordChangedSuccess or
		// OnPasswordChangedFailure.
		Singleton<Networking>.instance.SendToServer(json, "1005", string.Empty, OnPasswordChangedSuccess, OnPasswordChangedFailure);
	}

	public void OnPasswordChangedSuccess(string response){
		Singleton<WidgetManager>.instance.UnWindStackTillGameObject("DashboardUI");
		Debug.Log("Password Changed Successfully");
		AndroidDialogBox.showMessage("Password Reset Success!", "Your password is changed successfully!");
	}

	public void OnPasswordChangedFailure(string response){
		Singleton<WidgetManager>.instance.Pop(true); // Pop Loader
		Debug.Log("Password Changed failure: " + response);
		// Checks run in order: AUTH002 is reported as a wrong current password, and "Response
		// failed" is matched with Contains before the exact-match connection messages are
		// silenced.
		if(response.Contains("AUTH002")){
			AndroidDialogBox.showMessage("Password Reset Failure!", "Wrong current password entered.");
		}
		else if(response.Contains("Response failed")){
			AndroidDialogBox.showMessage("Password Reset Failure!", "Response failure from the server.");
		}
		else if(response.Equals("No Internet") || response.Equals("AMQP Disconnected")){
			return;
		}
		else
		{
			AndroidDialogBox.showMessage("Password Reset Failure!", response);
		}
	}
	
	void OnCancelButtonClick ()
	{
		Debug.Log("OnCancelButtonClick");
		// Pops the top widget and pushes PersonalUI in its place.
		Singleton<WidgetManager>.instance.Pop (false);
		Singleton<WidgetManager>.instance.Push(WidgetNames.PersonalUI, true);
	}

	void OnCloseButtonClick ()
	{
		Debug.Log("OnCloseButtonClick");
		Singleton<WidgetManager>.instance.Pop (false);
		Singleton<WidgetManager>.instance.Push(WidgetNames.PersonalUI, true);
	}
	
	#region implemented abstract members of Widget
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
