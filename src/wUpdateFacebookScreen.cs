/*
 * Asks whether to link the Facebook ID held by GameManager to the account. Yes pushes a loader and
 * sends the ID with force set to 1. Either reply then clears every loader and pops this popup, and
 * success also records a PlayerPrefs flag. No closes the popup the same way without sending
 * anything.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class wUpdateFacebookScreen : Widget
{
	[SerializeField]Button YesButton;
	[SerializeField]Button NoButton;

	void Awake()
	{
		YesButton.onClick.AddListener (OnYesButtonClick);
		NoButton.onClick.AddListener (OnNoButtonClick);
	}

	void OnDestroy()
	{
		YesButton.onClick.RemoveListener (OnYesButtonClick);
		NoButton.onClick.RemoveListener (OnNoButtonClick);
	}

	#region Add your methods below

	void OnYesButtonClick()
	{
		Debug.Log ("OnYesButtonClick Called");
		Singleton<WidgetManager>.instance.Push(WidgetNames.Loader, true);
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("fbEmail", Singleton<GameManager>.instance.FacebookID);
		data.Add ("force", 1);
		string request = JsonConvert.SerializeObject (data);
		Singleton<Networking>.instance.SendToServer (request, "1008", string.Empty, OnSetFacebookIDSuccess, OnSetFacebookIDFailure);
	}

	void OnNoButtonClick()
	{
		Debug.Log ("OnNoButtonClick Called");
		Singleton<WidgetManager>.instance.PopAllLoaders ();
		Singleton<WidgetManager>.instance.Pop(true);
	}

	public void OnSetFacebookIDSuccess(string response) 
	{
		// "SetFacebookID" is set to 1 only here, so a failed link leaves the stored flag as it
		// was.
		PlayerPrefs.SetInt ("SetFacebookID", 1);
		Singleton<WidgetManager>.instance.PopAllLoaders ();
		Singleton<WidgetManager>.instance.Pop(true);
		AndroidDialogBox.showMessage("Facebook ID linked successfully!", string.Empty);
	}

	public void OnSetFacebookIDFailure(string response) 
	{
		// Loaders and the popup are cleared before the connection check, so even a silent failure
		// closes this prompt.
		Singleton<WidgetManager>.instance.PopAllLoaders ();
		Singleton<WidgetManager>.instance.Pop(true);
		Debug.Log ("OnSetFacebookIDFailure: " + response);
		if(response.Equals("No Internet") || response.Equals("AMQP Disconnected"))
		{
			return;
		}
		AndroidDialogBox.showMessage("Facebook Account Link Failure!", response);
	}

	#endregion
	
	#region Overrides

	public override void Init() 
	{
	}

	public override void Reset() 
	{
	}

	public override void UpdateWidget() 
	{
	}

	#endregion
}
