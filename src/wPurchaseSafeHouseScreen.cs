/*
 * Confirms purchase of the safe house held in GameManager.SafeHouseToPurchase. Yes sends that
 * value with the device location and a purchase flag of 1 through Networking, and No returns to
 * the dashboard. Both network outcomes unwind the widget stack to DashboardUI before any dialog is
 * shown.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class wPurchaseSafeHouseScreen : Widget
{
	#region Serialized Fields

	[SerializeField]
	private Button YesButton;
	
	[SerializeField]
	private Button NoButton;

	#endregion
	
	void Awake() {
		YesButton.onClick.AddListener(OnYesButtonClick);
		NoButton.onClick.AddListener(OnNoButtonClick);
	}
	
	void OnDestroy() {
		YesButton.onClick.RemoveListener(OnYesButtonClick);
		NoButton.onClick.RemoveListener(OnNoButtonClick);
	}
	
	void OnYesButtonClick()
	{
		Debug.Log ("OnYesButtonClick Called");
		// Default coordinates are passed by ref so DetectLocation can replace them; nothing is
		// sent when it returns false.
		double lat = 31.4754009f;
		double longi = 74.3431015f;
		if(LocationDetection.DetectLocation(ref lat, ref longi))
		{
			// The loader goes on the stack here, and both callbacks remove it by unwinding to
			// DashboardUI rather than popping it.
			Singleton<WidgetManager>.instance.Push(WidgetNames.Loader, false);
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict.Add("safeHouse", Singleton<GameManager>.instance.SafeHouseToPurchase);
			dict.Add("lat", lat);
			dict.Add("long", longi);
			dict.Add("purchase", 1);
			string json = JsonConvert.SerializeObject(dict);
			Singleton<Networking>.instance.SendToServer(json, "2000", string.Empty, OnCreateHomeSafeHouseSuccess, OnCreateHomeSafeHouseFailure);
		}
	}

	public void OnCreateHomeSafeHouseSuccess(string response){
		Singleton<WidgetManager>.instance.UnWindStackTillGameObject("DashboardUI");
		AndroidDialogBox.showMessage("Success!", "New Safe House created successfully.");
	}

	public void OnCreateHomeSafeHouseFailure(string response){
		Singleton<WidgetManager>.instance.UnWindStackTillGameObject("DashboardUI");
		Debug.Log("OnCreateHomeSafeHouseFailure: " + response);
		// GNRL004 is matched with Contains, so any response carrying that code gets the coins
		// message; the two connection messages must match exactly to be silenced.
		if(response.Contains("GNRL004")){
			AndroidDialogBox.showMessage("Not enough coins!", "You do not have enough coins to purchase a new Safe House.");
		}
		else if(response.Equals("No Internet") || response.Equals("AMQP Disconnected")){
			return;
		}
        else
        {
			AndroidDialogBox.showMessage("Safe House Creation Failure!", response);
        }
	}

	void OnNoButtonClick()
	{
		Debug.Log ("OnNoButtonClick Called");
		// Clears loaders before unwinding so none is left above the dashboard.
		Singleton<WidgetManager>.instance.PopAllLoaders();
		Singleton<WidgetManager>.instance.UnWindStackTillGameObject("DashboardUI");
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
