/*
 * Acts as a hub for the profile, privacy and stats screens. Profile and stats each push a loader
 * and send a request. On success they store the reply in a manager, pop twice and push the next
 * screen. On failure only the loader is popped and this screen stays. The stats screen reads the
 * stats stored here when it starts, so the store has to come before its push.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

public class wStatusScreen : Widget
{

	[SerializeField]Text NicknameText;

	[SerializeField]Button PersonalButton;
	[SerializeField]Button PrivacyButton;
	[SerializeField]Button StatsButton;

	void Awake()
	{
		PersonalButton.onClick.AddListener (OnPersonalButtonClick);
		PrivacyButton.onClick.AddListener (OnPrivacyButtonnClick);
		StatsButton.onClick.AddListener (OnStatsButtonClick);
	}

	void OnDestroy()
	{
		PersonalButton.onClick.RemoveListener (OnPersonalButtonClick);
		PrivacyButton.onClick.RemoveListener (OnPrivacyButtonnClick);
		StatsButton.onClick.RemoveListener (OnStatsButtonClick);
	}

	#region Add your methods below

	void OnPersonalButtonClick()
	{
		Debug.Log ("OnPersonalButtonClick");
		Singleton<WidgetManager>.instance.Push(WidgetNames.Loader, false);
		Singleton<Networking>.instance.SendToServer("{ }", "1009", string.Empty, OnGetProfileSuccess, OnGetProfileFailure);
	}

	private void OnGetProfileSuccess(string response) 
	{
		GetProfileResponse GetProfile = JsonConvert.DeserializeObject<GetProfileResponse>(response);
		// Fields map across under different names: firstName becomes Name, userName becomes
		// EmailAddress, lastName becomes Area and customFields.fbEmail becomes FacebookProfile.
		Singleton<ProfileManager>.instance.Name = GetProfile.userProfile.firstName;
		Singleton<ProfileManager>.instance.EmailAddress = GetProfile.userProfile.userName;
		Singleton<ProfileManager>.instance.Area = GetProfile.userProfile.lastName;
		Singleton<ProfileManager>.instance.FacebookProfile = GetProfile.userProfile.customFields.fbEmail;
		Singleton<ProfileManager>.instance.isProfileSet = true;
		// The first pop removes the loader pushed in OnPersonalButtonClick and the second removes
		// the widget beneath it, before the personal screen is pushed.
		Singleton<WidgetManager>.instance.Pop(false);
		Singleton<WidgetManager>.instance.Pop(false);
		Singleton<WidgetManager>.instance.Push(WidgetNames.PersonalUI, true);
	}

	private void OnGetProfileFailure(string response) 
	{
		// Pops just the loader and leaves this screen open; the two connection states return
		// without a dialog.
		Singleton<WidgetManager>.instance.Pop(false);
		if(response.Equals("No Internet") || response.Equals("AMQP Disconnected"))
		{
			return;
		}
		AndroidDialogBox.showMessage("Profile Retrieval Failure!", response);
	}

	void OnPrivacyButtonnClick()
	{
		Debug.Log ("OnPrivacyButtonnClick");
		// Privacy needs no request, so this screen is replaced at once.
		Singleton<WidgetManager>.instance.Pop(false);
		Singleton<WidgetManager>.instance.Push(WidgetNames.PrivacySettingsUI, true);
	}

	void OnStatsButtonClick()
	{
		Debug.Log ("OnStatsButtonClick");
		Singleton<WidgetManager>.instance.Push(WidgetNames.Loader, false);
		Singleton<Networking>.instance.SendToServer("{}", "1101", string.Empty, OnGetGameStateSuccess, OnGetGameStateFailure);
	}

	private void OnGetGameStateSuccess(string response) 
	{
		GameStateResponse getGameState = JsonConvert.DeserializeObject<GameStateResponse> (response);
		// Stored before the pushes so that wStatsScreen finds the fresh values when it fills its
		// texts.
		Singleton<GameManager>.instance.stats = getGameState.gameState.stats;
		Singleton<WidgetManager>.instance.Pop(false);
		Singleton<WidgetManager>.instance.Pop(false);
		Singleton<WidgetManager>.instance.Push (WidgetNames.StatsUI, true);
	}

	private void OnGetGameStateFailure(string response) 
	{
		Singleton<WidgetManager>.instance.Pop(false);
		if(response.Equals("No Internet") || response.Equals("AMQP Disconnected"))
		{
			return;
		}
		AndroidDialogBox.showMessage("Stats Retrieval Failure!", response);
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
