/*
 * Collects a name, a bot count and a duration for a new private game, checks them, adds the device
 * location and sends the request through Networking, then moves to the invite-friends screen on
 * success. Awake wires three buttons to handlers, and OnDestroy removes the same three. The invite
 * button runs a chain of callbacks: Facebook init, then login, then a push of InviteFriendsUI. On
 * success, game creation stores the returned game in GameManager and writes its id to
 * wInviteFriendsScreen.GameID before pushing that same invite screen, so the invite screen reads
 * an id set here.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class wPrivateGameScreen : Widget
{
	#region Serialized Fields

	[SerializeField]
	private InputField RealNameField;

	[SerializeField]
	private GameObject ArrowRight;
	
	[SerializeField]
	private GameObject ArrowLeft;

	[SerializeField]
	private Text HandleText;

	[SerializeField]
	private Text BackgroundText;

	[SerializeField]
	private GameObject Arrow2Right;
	
	[SerializeField]
	private GameObject Arrow2Left;
	
	[SerializeField]
	private Text Handle2Text;
	
	[SerializeField]
	private Text Background2Text;

    [SerializeField]
    private Button InviteFriendsButton;

	[SerializeField]
	private Button StartGameButton;

	[SerializeField]
	private Button BackButton;

    [SerializeField]
    private InputField VirtualHumansField;

    [SerializeField]
	private CanvasGroup canvasGroup;

    [SerializeField]
    private Slider slider;

	#endregion
	/// <summary>
	/// Registers the click handlers once when the widget is created; OnDestroy removes the same
	/// three, so a button added or dropped here must change in both places.
	/// </summary>
	void Awake() {
		InviteFriendsButton.onClick.AddListener(OnInviteFriendsButtonClick);
		StartGameButton.onClick.AddListener(OnStartGameButtonClick);
		BackButton.onClick.AddListener(OnBackButtonClick);
	}

	void OnDestroy() {
		InviteFriendsButton.onClick.RemoveListener(OnInviteFriendsButtonClick);
		StartGameButton.onClick.RemoveListener(OnStartGameButtonClick);
		BackButton.onClick.RemoveListener(OnBackButtonClick);
	}

	/// <summary>
	/// Swaps the labels so the handle shows the chosen duration and the background shows the other
	/// one. The split at 0.5 is the same one OnStartGameButtonClick applies to slider.value: 0.3
	/// shows 3 days, while exactly 0.5 shows 7 days.
	/// </summary>
	public void OnSlider1ValueChange(float SliderValue) {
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
	/// Same label and arrow swap for the second slider: below 0.5 the handle reads Yes and the
	/// background No, and from 0.5 up they are reversed.
	/// </summary>
	public void OnSlider2ValueChange(float SliderValue) {
		if (SliderValue < 0.5f) {
			Handle2Text.text = "Yes";
			Background2Text.text = "No";
			Background2Text.alignment = TextAnchor.MiddleRight;
			Arrow2Right.SetActive(true);
			Arrow2Left.SetActive(false);
		} else {
			Handle2Text.text = "No";
			Background2Text.text = "Yes";
			Background2Text.alignment = TextAnchor.MiddleLeft;
			Arrow2Right.SetActive(false);
			Arrow2Left.SetActive(true);
		}
	}

    /// <summary>
    /// Initialises the Facebook SDK only when it is not yet initialised. An initialised SDK logs
    /// app activation and goes straight to login; otherwise InitCallback continues the same chain.
    /// </summary>
    void OnInviteFriendsButtonClick()
    {
		Debug.Log ("OnInviteFriendsButtonClick Called");
		if(!FB.IsInitialized){
			FB.Init(this.InitCallback);
		}
		else{
			FB.ActivateApp();
			FacebookLogin();
		}
    }
	
	/// <summary>
	/// Rechecks IsInitialized rather than assuming FB.Init worked. On failure it shows a dialog and
	/// clears any loaders so the screen stays usable.
	/// </summary>
	void InitCallback(){
		if(FB.IsInitialized){
			FB.ActivateApp();
			FacebookLogin();
		}
		else{
			AndroidDialogBox.showMessage("Facebook Failure!", "SDK wasn't initialized.");
			Singleton<WidgetManager>.instance.PopAllLoaders();
			Debug.Log("Failed to Initialize the Facebook SDK");
		}
	}
	
	/// <summary>
	/// Requests read permissions only when no user is logged in. An existing session skips straight
	/// to the invite screen, clearing loaders first just as AuthCallback does.
	/// </summary>
	void FacebookLogin(){
		if(!FB.IsLoggedIn){
			var perms = new List<string>(){"public_profile", "email", "user_friends"};
			FB.LogInWithReadPermissions(perms, this.AuthCallback);
		}
		else{
			Singleton<WidgetManager>.instance.PopAllLoaders();
			Singleton<WidgetManager>.instance.Push(WidgetNames.InviteFriendsUI, false);	
		}
	}
	
	/// <summary>
	/// Judges success by FB.IsLoggedIn, not by the result argument. On success it stores the
	/// Facebook user id in GameManager and pushes the invite screen; any other outcome is reported
	/// as a cancelled login.
	/// </summary>
	void AuthCallback(ILoginResult result) {
		if (FB.IsLoggedIn) {
			AccessToken aToken = AccessToken.CurrentAccessToken;
			Debug.Log(aToken.UserId);
			Singleton<GameManager>.instance.FacebookID = aToken.UserId;
			
			foreach (string perm in aToken.Permissions) {
				Debug.Log(perm);
			}
			
			Singleton<WidgetManager>.instance.PopAllLoaders();
			Singleton<WidgetManager>.instance.Push(WidgetNames.InviteFriendsUI, false);
		}
		else{
			Singleton<WidgetManager>.instance.PopAllLoaders();
			Debug.Log("FB Login Cancelled");
			AndroidDialogBox.showMessage("Login Cancelled!", "Facebook login was cancelled.");
		}
	}
	
	/// <summary>
	/// Checks both inputs before using location or network. A field that is blank after trimming
	/// stops with a dialog, and the bot count must parse as an integer from 0 to 50: "12" passes,
	/// while "abc", "-1" and "51" are rejected.
	/// </summary>
	void OnStartGameButtonClick()
    {
		Debug.Log("OnStartGameButtonClick Called");
		if(RealNameField.text.Trim().Length == 0 || VirtualHumansField.text.Trim().Length == 0){
			AndroidDialogBox.showMessage("Empty Field(s)!", "Please fill all the fields!");
			return;
		}
		int bots;
        if (!int.TryParse(VirtualHumansField.text.Trim(), out bots) || bots < 0 || bots > 50)
		{
			AndroidDialogBox.showMessage("Wrong Virtual Humanz value", "Please give a value between 0 to 50.");
			return;
		}
		// Default coordinates are passed by ref so DetectLocation can replace them; when it
		// returns false, no loader is pushed and nothing is sent.
		double lat = 31.4754009f;
		double longi = 74.3431015f;
		if(LocationDetection.DetectLocation(ref lat, ref longi))
		{
			// The loader is shown before sending, and both response handlers clear it with
			// PopAllLoaders.
			Singleton<WidgetManager>.instance.Push(WidgetNames.Loader, true);
			int dur;
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict.Add("gameName", RealNameField.text.Trim());
			// This screen sends gameType 2, while wPublicGameScreen sends 1.
			dict.Add("gameType", 2);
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
            // bots is sent as the trimmed text, not as the integer parsed above; for example, "
            // 07" goes out as "07".
            dict.Add("bots", VirtualHumansField.text.Trim());
			string json = JsonConvert.SerializeObject(dict);	
			// Hands the JSON to Networking with "3000" and a label; the response text comes back
			// through OnPrivateGameCreationSuccess or OnPrivateGameCreationFailure.
			Singleton<Networking>.instance.SendToServer(json, "3000", "Private Game Creation", OnPrivateGameCreationSuccess, OnPrivateGameCreationFailure);
		}
	}
	
	/// <summary>
	/// Expects a JSON object with a "game" member, which is turned back into text with ToString and
	/// parsed as Games. If the key is missing, the indexer throws before any loader is cleared.
	/// </summary>
	public void OnPrivateGameCreationSuccess(string response)
	{
		Dictionary<string, object> resultDict = JsonConvert.DeserializeObject<Dictionary<string, object>>(response);
		Singleton<GameManager>.instance.CurrentGame = JsonConvert.DeserializeObject<Games>(resultDict["game"].ToString ());
		// Passes the new id to the invite screen through its static field before that screen is
		// pushed below.
		wInviteFriendsScreen.GameID = Singleton<GameManager>.instance.CurrentGame._id;
        Debug.Log("Private Game Created Successfully" + Singleton<GameManager>.instance.CurrentGame._id);
		Singleton<WidgetManager>.instance.PopAllLoaders();
		Singleton<WidgetManager>.instance.Push(WidgetNames.InviteFriendsUI, false);
	}
	
	/// <summary>
	/// Clears loaders first so the screen is usable on every path. "No Internet" and "AMQP
	/// Disconnected" return with no dialog, any text containing GAM011 gets the six-games message,
	/// and all other text is shown as it came.
	/// </summary>
	public void OnPrivateGameCreationFailure(string response){
		Singleton<WidgetManager>.instance.PopAllLoaders();
		Debug.Log("Private Game Creation failure: " + response);
		if(response.Equals("No Internet") || response.Equals("AMQP Disconnected")){
			return;
		}
		else if(response.Contains("GAM011")){
			AndroidDialogBox.showMessage("Game Creation Failure!", "You cannot join more than 6 games at a time.");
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
	/// The abstract Widget members are left empty; this screen does its setup in Awake instead.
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
