/*
 * Creates a public game at the device's location, with a 3- or 7-day duration chosen on a slider,
 * or opens the map scene to show the hot zone. Start pushes a loader, then sends a fixed name,
 * type 1 and five bots through Networking. On success the returned game is stored in GameManager
 * and the widget stack unwinds to DashboardUI; on failure one widget is popped and known error
 * codes are mapped to dialogs.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class wPublicGameScreen : Widget
{
	#region Serialized Fields

	[SerializeField]
	private GameObject ArrowRight;
	
	[SerializeField]
	private GameObject ArrowLeft;

	[SerializeField]
	private Text HandleText;

	[SerializeField]
	private Text BackgroundText;

	[SerializeField]
	private Button ShowMyHotZoneButton;
	
	[SerializeField]
	private Button StartGameButton;
	
	[SerializeField]
	private Button BackButton;

	[SerializeField]
	private CanvasGroup canvasGroup;

	[SerializeField]
	private Slider slider;

	#endregion
	
	void Awake() {
		ShowMyHotZoneButton.onClick.AddListener(OnShowMyHotZoneButtonClick);
		StartGameButton.onClick.AddListener(OnStartGameButtonClick);
		BackButton.onClick.AddListener(OnBackButtonClick);
	}

	void OnDestroy() {
		ShowMyHotZoneButton.onClick.RemoveListener(OnShowMyHotZoneButtonClick);
		StartGameButton.onClick.RemoveListener(OnStartGameButtonClick);
		BackButton.onClick.RemoveListener(OnBackButtonClick);
	}

	/// <summary>
	/// Uses the same 0.5 split as OnStartGameButtonClick: below it the handle reads 3 days and from
	/// 0.5 up it reads 7 days. The background shows the other choice and the arrows swap to match.
	/// </summary>
	public void OnSliderValueChange(float SliderValue) {
		if (SliderValue < 0.5f) {
			HandleText.text = "3 days";
			BackgroundText.text = "7 days";
			BackgroundText.alignment = TextAnchor.MiddleRight;
			ArrowRight.SetActive(true);
			ArrowLeft.SetActive(false);
		} else {
			HandleText.text = "7 days";
			BackgroundText.text = "3 days";
			BackgroundText.alignment = TextAnchor.MiddleLeft;
			ArrowRight.SetActive(false);
			ArrowLeft.SetActive(true);
		}
	}

	/// <summary>
	/// The flag is set first so it is already in GameManager when the Map scene loads and replaces
	/// this UI.
	/// </summary>
	void OnShowMyHotZoneButtonClick()
	{
		Debug.Log ("OnShowMyHotZoneButtonClick Called");
		Singleton<GameManager>.instance.ShowHotzone = true;
		Application.LoadLevel((int)AppScenes.Map);
	}

	void OnStartGameButtonClick()
	{
		Debug.Log("OnStartGameButtonClick Called");
		// Default coordinates are passed by ref for DetectLocation to replace; a false result
		// pushes no loader and sends nothing.
		double lat = 31.4754009f;
		double longi = 74.3431015f;
		if(LocationDetection.DetectLocation(ref lat, ref longi))
		{
			Singleton<WidgetManager>.instance.Push(WidgetNames.Loader, true);
			int dur;
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict.Add("gameName", "Public Game");
			dict.Add("gameType", 1);
			if(slider.value < 0.5f)
			{
				dur = 3;
			}
			else
			{
				dur = 7;
			}
			dict.Add("gameDuration", dur);
			dict.Add("longitude", longi);
			dict.Add("latitude", lat);
			// This screen fixes bots at five; only the private screen lets the user choose a
			// count.
			dict.Add("bots", 5);
			string json = JsonConvert.SerializeObject(dict);	
			Singleton<Networking>.instance.SendToServer(json, "3000", "Public Game Creation", OnPublicGameCreationSuccess, OnPublicGameCreationFailure);
		}
	}
	
	public void OnPublicGameCreationSuccess(string response)
	{
		Debug.Log("Public Game Created Successfully");
		Dictionary<string, object> resultDict = JsonConvert.DeserializeObject<Dictionary<string, object>>(response);
		// The "game" member of the response is turned back into text and parsed as Games; a
		// response without that member throws before the stack is unwound.
		Singleton<GameManager>.instance.CurrentGame = JsonConvert.DeserializeObject<Games>(resultDict["game"].ToString ());
		Singleton<WidgetManager>.instance.UnWindStackTillGameObject("DashboardUI");
	}
	
	public void OnPublicGameCreationFailure(string response){
		// Pops one widget, the loader pushed before sending. It then checks the response in order:
		// the two connection messages end silently, GAM011 and GAM004 get fixed texts, and
		// anything else is shown raw.
		Singleton<WidgetManager>.instance.Pop(true);
		Debug.Log("Public Game Creation failure: " + response);
		if(response.Equals("No Internet") || response.Equals("AMQP Disconnected")){
			return;
		}
		else if(response.Contains("GAM011")){
			AndroidDialogBox.showMessage("Game Creation Failure!", "You cannot join more than 6 games at a time.");
		}
		else if(response.Contains("GAM004")){
			AndroidDialogBox.showMessage("Game Creation Failure!", "Public game already exists in your area.");
		}
		else{
			AndroidDialogBox.showMessage("Game Creation Failure!", response);
		}
	}

	void OnBackButtonClick()
	{
		Debug.Log ("OnBackButtonClick Called");
		Singleton<WidgetManager>.instance.Pop(true);
	}

	#region implemented abstract members of Widget
	/// <summary>
	/// Abstract Widget members are left empty; setup happens in Awake.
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
