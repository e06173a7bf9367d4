/*
 * Shows the profile manager's name, email and area on Start. The reset-password, edit-profile and
 * cancel buttons replace this screen with another by popping it and then pushing the target. The
 * two safe-house buttons record "Home" or "Away" on GameManager and send a create request carrying
 * a location and purchase value 0. Every reply unwinds to DashboardUI. A SAFEHOUSE001 failure then
 * pushes the purchase screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

public class wPersonalScreen : Widget
{
	[SerializeField]
	private Text NameText;
	
	[SerializeField]
	private Text EmailAddressText;
	
	[SerializeField]
	private Text AreaText;
	
	[SerializeField]
	private Button ResetPasswordButton;
	
	[SerializeField]
	private Button EditProfileButton;
	
	[SerializeField]
	private Button CreateSafehouse1Button;
	
	[SerializeField]
	private Button CreateSafehouse2Button;
	
	[SerializeField]
	private Button CancelButton;
	void Awake()
	{
		ResetPasswordButton.onClick.AddListener(OnResetPasswordButtonClick);
		EditProfileButton.onClick.AddListener(OnEditProfileButtonClick);
		CreateSafehouse1Button.onClick.AddListener(OnCreateSafehouse1ButtonClick);
		CreateSafehouse2Button.onClick.AddListener(OnCreateSafehouse2ButtonClick);
		CancelButton.onClick.AddListener(OnCancelButtonClick);
	}
	
	void OnDestroy()
	{
		ResetPasswordButton.onClick.RemoveListener(OnResetPasswordButtonClick);
		EditProfileButton.onClick.RemoveListener(OnEditProfileButtonClick);
		CreateSafehouse1Button.onClick.RemoveListener(OnCreateSafehouse1ButtonClick);
		CreateSafehouse2Button.onClick.RemoveListener(OnCreateSafehouse2ButtonClick);
		CancelButton.onClick.RemoveListener(OnCancelButtonClick);
	}
	void Start()
	{
		NameText.text = Singleton<ProfileManager>.instance.Name;
		EmailAddressText.text = Singleton<ProfileManager>.instance.EmailAddress;
		AreaText.text = Singleton<ProfileManager>.instance.Area;
	}
	private void OnResetPasswordButtonClick()
	{
		Debug.Log("OnResetPasswordButtonClick");
		// The pop comes before the push so the new screen replaces this one rather than sitting on
		// top of it.
		Singleton<WidgetManager>.instance.Pop(false);
		Singleton<WidgetManager>.instance.Push(WidgetNames.ResetPasswordUI, true);
	}
	
	private void OnEditProfileButtonClick()
	{
		Debug.Log ("OnEditProfileButtonClick");
		Singleton<WidgetManager>.instance.Pop (false);
		Singleton<WidgetManager>.instance.Push (WidgetNames.EditProfileUI, true);
	}
	
	private void OnCreateSafehouse1ButtonClick()
	{
		Debug.Log("OnCreateSafehouse1ButtonClick");
		// This records the choice in shared GameManager state before the request, separately from
		// the purchase argument, which is 0 here.
		Singleton<GameManager>.instance.SafeHouseToPurchase = "Home";
		CreateSafeHouse("Home", 0);
	}
	
	private void OnCreateSafehouse2ButtonClick()
	{
		Debug.Log("OnCreateSafehouse2ButtonClick");
		Singleton<GameManager>.instance.SafeHouseToPurchase = "Away";
		CreateSafeHouse("Away", 0);
	}
	
	private void CreateSafeHouse(string safeHouse, int purchase)
	{
		// These start values are passed by reference to DetectLocation. The request is sent only
		// when it returns true, using whatever lat and lng hold afterwards. When it returns false
		// nothing is sent and no loader is pushed.
		double  lat = 31.47540092468262;
		double	lng = 74.34310150146484;
		if(LocationDetection.DetectLocation(ref lat, ref lng))
		{
			
			Singleton<WidgetManager>.instance.Push(WidgetNames.Loader, false);
			Dictionary<string, object> json = new Dictionary<string, object>();
			json.Add("safeHouse", safeHouse);
			json.Add("lat", lat);
			json.Add("long", lng);
			json.Add("purchase", purchase);
			var data = JsonConvert.SerializeObject(json);
			// Home and Away share these callbacks and differ only in the safeHouse field.
			Singleton<Networking>.instance.SendToServer(data, "2000", string.Empty, OnCreateHomeSafeHouseSuccess, OnCreateHomeSafeHouseFailure);
		}
	}
	
	public void OnCreateHomeSafeHouseSuccess(string response)
	{
		Singleton<WidgetManager>.instance.UnWindStackTillGameObject("DashboardUI");
		AndroidDialogBox.showMessage("Success!", "Safe House created successfully.");
	}
	
	public void OnCreateHomeSafeHouseFailure(string response)
	{
		// The stack unwinds on every failure, so the purchase screen is pushed on top of the
		// dashboard rather than on this screen.
		Singleton<WidgetManager>.instance.UnWindStackTillGameObject("DashboardUI");
		Debug.Log("OnCreateHomeSafeHouseFailure: " + response);
		if(response.Contains("SAFEHOUSE001"))
		{
			Singleton<WidgetManager>.instance.Push(WidgetNames.PurchaseSafeHouseUI, false);
		}
		else
		{
			// Connection-status strings end here without a dialog, after the unwind has already
			// happened.
			if(response.Equals("No Internet") || response.Equals("AMQP Disconnected"))
			{
				return;
			}
			AndroidDialogBox.showMessage("Safe House Creation Failure!", response);
		}
	}
	
	private void OnCancelButtonClick()
	{
		Debug.Log("OnCancelButtonClick");
		Singleton<WidgetManager> .instance.Pop (false);
		Singleton<WidgetManager> .instance.Push (WidgetNames.StatusUI, true);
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

	/// <summary>
	/// This method is not registered in Awake. An empty or null profile value shows a dialog; any
	/// other value is appended to the Facebook base address and opened.
	/// </summary>
	public void RedirectToFacebookProfile()
	{
		if(!string.IsNullOrEmpty (Singleton<ProfileManager>.instance.FacebookProfile))
		{
			Application.OpenURL("https://www.facebook.com/" + Singleton<ProfileManager>.instance.FacebookProfile);
		}
		else
		{
			AndroidDialogBox.showMessage("FB Profile Unlinked", "Please link your facebook profile with the app first.");
		}
	}
}
