/*
 * Sends a privacy level to the server: Everyone sends 1, Friends Only sends 2 and Nobody sends 0.
 * Each goes through changePrivacy as a single-field JSON request behind a loader. Success unwinds
 * to DashboardUI and confirms with a dialog. Failure pops one widget and reports the error text.
 * Cancel swaps this screen for StatusUI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

	public class wPrivacySettingsUI : Widget
{
	[SerializeField]
	private Button CancelButton;
	
	[SerializeField]
	private Button EveryoneButton;
	
	[SerializeField]
	private Button FriendsOnlyButton;
	
	[SerializeField]
	private Button NobodyButton;
	
	void Awake()
	{
		CancelButton.onClick.AddListener(OnCancelButtonClick);
		EveryoneButton.onClick.AddListener(OnEveryoneButtonClick);
		FriendsOnlyButton.onClick.AddListener(OnFriendsOnlyButtonClick);
		NobodyButton.onClick.AddListener(OnNobodyButtonClick);
	}

	void OnDestroy()
	{
		CancelButton.onClick.RemoveListener(OnCancelButtonClick);
		EveryoneButton.onClick.RemoveListener(OnEveryoneButtonClick);
		FriendsOnlyButton.onClick.RemoveListener(OnFriendsOnlyButtonClick);
		NobodyButton.onClick.RemoveListener(OnNobodyButtonClick);
	}
	private void OnCancelButtonClick()
	{
		Debug.Log("OnCancelButtonClick");
		Singleton<WidgetManager>.instance.Pop (false);
		Singleton<WidgetManager> .instance.Push (WidgetNames.StatusUI, true);
	}
	
	private void OnEveryoneButtonClick()
	{
		Debug.Log ("OnEveryoneButtonClick");
		changePrivacy (1);
	}
	
	
	private void OnFriendsOnlyButtonClick()
	{
		Debug.Log ("OnFriendsOnlyButtonClick");
		changePrivacy (2);
	}
	
	
	private void OnNobodyButtonClick()
	{
		Debug.Log ("OnNobodyButtonClick");
		changePrivacy (0);
	}
	
	
	/// <summary>
	/// The loader is pushed before sending, so each callback below must remove it.
	/// </summary>
	private void changePrivacy(int privacy)
	{
		Singleton<WidgetManager>.instance.Push (WidgetNames.Loader, true);
		Dictionary<string, object> json = new Dictionary<string, object>();
		json.Add("privacy", privacy);
		var data = JsonConvert.SerializeObject(json);
		
		Singleton <Networking> .instance.SendToServer (data, "1006", string.Empty, OnPrivacyChangedSuccess, OnPrivacyChangedFailure);
	}
	
	public void OnPrivacyChangedSuccess(string response)
	{
		Singleton<WidgetManager>.instance.UnWindStackTillGameObject("DashboardUI");
		Debug.Log("Privacy Changed Successfully");
		AndroidDialogBox.showMessage("Privacy Change Success!", "Your privacy is changed successfully!");
	}
	
	public void OnPrivacyChangedFailure(string response)
	{
		// Unlike success, this pops a single widget instead of unwinding to DashboardUI.
		Singleton<WidgetManager>.instance .Pop (true);
		Debug.Log("Privacy Change Failure: " + response);
		// The "Response failed" substring is checked before the connection-status strings and gets
		// a fixed message.
		if(response.Contains("Response failed"))
		{AndroidDialogBox.showMessage("Privacy Change Failure!", "Response failure from the server.");}
		else
		{
			// Connection-status failures end silently once the pop above has run.
			if(response.Equals("No Internet") || response.Equals("AMQP Disconnected"))
			{
				return;
			}
			AndroidDialogBox.showMessage("Privacy Change Failure!", response);
		}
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
