/*
 * Builds a single-player game request from the duration slider, a virtual-human count and the
 * device location, then sends it and handles the reply. The slider sets both the labels in
 * OnSliderValueChange and the duration chosen at start, and both use the same 0.5 threshold.
 * Starting a game pushes a loader first. The failure handler pops that loader, while success
 * unwinds the widget stack back to the dashboard. The hot-zone button skips all of this: it sets a
 * GameManager flag and loads the map scene directly.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class wSinglePlayerGameScreen : Widget
{

	[SerializeField]Button ShowMyHotZoneButton;
	[SerializeField]Button StartGameButton;
	[SerializeField]Button BackButton;
	[SerializeField]InputField VirtualHumansField;

	[SerializeField]CanvasGroup canvasGroup;

	[SerializeField]private GameObject ArrowRight;
	[SerializeField]private GameObject ArrowLeft;
	[SerializeField]private Text HandleText;
	[SerializeField]private Text BackgroundText;
	[SerializeField]private Slider slider;

	void Awake()
	{
		ShowMyHotZoneButton.onClick.AddListener (OnShowMyHotZoneButtonClick);
		StartGameButton.onClick.AddListener (OnStartGameButtonClick);
		BackButton.onClick.AddListener (OnBackButtonClick);
	}

	void OnDestroy()
	{
		ShowMyHotZoneButton.onClick.RemoveListener (OnShowMyHotZoneButtonClick);
		StartGameButton.onClick.RemoveListener (OnStartGameButtonClick);
		BackButton.onClick.RemoveListener (OnBackButtonClick);
	}

	/// <summary>
	/// Below 0.5 the handle reads "3 days" and the background shows the other choice, "7 days",
	/// right-aligned with the right arrow. At 0.5 or above the labels and the arrows swap.
	/// </summary>
	public void OnSliderValueChange(float SliderValue)
	{
		if (SliderValue < 0.5) {
			HandleText.text = "3 days";
			BackgroundText.text = "7 days";
			BackgroundText.alignment = TextAnchor.MiddleRight;
			ArrowRight.SetActive(true);
			ArrowLeft.SetActive(false);
		}
		else
		{
			HandleText.text = "7 days";
			BackgroundText.text = "3 days";
			BackgroundText.alignment = TextAnchor.MiddleLeft;
			ArrowRight.SetActive(false);
			ArrowLeft.SetActive(true);
		}
	}

	#region Add your methods below

	void OnShowMyHotZoneButtonClick()
	{
		Debug.Log ("OnShowMyHotZoneButtonClick Called");
		Singleton<GameManager>.instance.ShowHotzone = true;
		Application.LoadLevel ((int)AppScenes.Map);
	}

	void OnStartGameButtonClick()
	{
		Debug.Log ("OnStartGameButtonClick Called");
		// Blank or whitespace-only input stops here, before parsing, with its own message.
		if(VirtualHumansField.text.Trim().Length == 0)
		{
			AndroidDialogBox.showMessage("Empty Field(s)!", "Please fill all the fields!");
			return;
		}
		int bots;
		// Accepts 0 through 50 inclusive; "51", "-1" or "abc" all show the range message and send
		// nothing.
		if (!int.TryParse(VirtualHumansField.text.Trim(), out bots) || bots < 0 || bots > 50)
		{
			AndroidDialogBox.showMessage("Wrong Virtual Humanz value", "Please give a value between 0 to 50.");
			return;
		}

		// These starting values are passed by reference, so whatever DetectLocation leaves in them
		// goes into the request; nothing is sent and no loader is pushed when it returns false.
		double latitude = 31.475400924682617;
		double longitude = 74.34310150146484;

		if (LocationDetection.DetectLocation(ref latitude, ref longitude))
		{
			Singleton<WidgetManager>.instance.Push(WidgetNames.Loader, true);

			Dictionary<string,object> dataToSend = new Dictionary<string, object>();
			dataToSend.Add("gameName", "Single Player Game");
			dataToSend.Add("gameType", 2);

			int duration;
			if (this.slider.value < 0.5) {
				duration = 3; //"3 days";
			}
			else
			{
				duration = 7; //"7 days";
			}

			dataToSend.Add("gameDuration", duration);
			dataToSend.Add("longitude", longitude);
			dataToSend.Add("latitude", latitude);
			// The trimmed text is sent rather than the parsed number, so an input of "07" passes
			// validation as 7 but goes out as the string "07".
			dataToSend.Add("bots", VirtualHumansField.text.Trim());

			string request = JsonConvert.SerializeObject(dataToSend);
			Singleton<Networking>.instance.SendToServer (request, "3000", "Single Player Game Creation", OnSinglePlayerGameCreationSuccess, OnSinglePlayerGameCreationFailure);
		}
	}

	public void OnSinglePlayerGameCreationSuccess(string response)
	{
		// Only the "game" entry is used: its value is turned back into JSON text and deserialized
		// as Games, and that game's id is also handed to wInviteFriendsScreen.
		Dictionary<string, object> gameResponse = JsonConvert.DeserializeObject<Dictionary<string,object>> (response);
		Singleton<GameManager>.instance.CurrentGame = JsonConvert.DeserializeObject<Games>(gameResponse["game"].ToString());
		wInviteFriendsScreen.GameID = Singleton<GameManager>.instance.CurrentGame._id;
		Debug.Log("Single Player Game Created Successfully" + Singleton<GameManager>.instance.CurrentGame._id);
		Singleton<WidgetManager>.instance.UnWindStackTillGameObject ("DashboardUI");
	}

	public void OnSinglePlayerGameCreationFailure(string response)
	{
		// Pops the loader pushed in OnStartGameButtonClick before choosing a message; the two
		// connection states return without a dialog.
		Singleton<WidgetManager>.instance.Pop(true);
		Debug.Log("Single Player Game Creation failure: " + response);
		if(response.Equals("No Internet") || response.Equals("AMQP Disconnected"))
		{
			return;
		}
		if(response.Contains("GAM011"))
		{
			AndroidDialogBox.showMessage("Game Creation Failure!", "You cannot join more than 6 games at a time.");
			return;
		}
		AndroidDialogBox.showMessage("Game Creation Failure!", response);
	}

	void OnBackButtonClick()
	{
		Debug.Log ("OnBackButtonClick Called");
		Singleton<WidgetManager>.instance.Pop(true);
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
