/*
 * Each time the dashboard becomes active, it requests the game state with code 1101. On success it
 * deserializes the reply with Newtonsoft.Json, stores the games in progress and notifications on
 * the GameManager singleton, and hands the games to GamesList. Each of the six buttons pushes its
 * own widget through WidgetManager. Listeners added in Awake are removed in OnDestroy, so the two
 * lists must change together. The failures "No Internet" and "AMQP Disconnected" are only logged;
 * any other failure also shows a native dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.UI;
using Newtonsoft.Json;

/// <summary>
/// Dashboard: opens the game, notification, status and rewards screens, and lists the games in
/// progress, asking the server for them each time it shows.
/// </summary>
public class wDashboardScreen : Widget
{
	/// <summary>
	/// Assigned in the inspector; Awake uses all six, so a missing one throws there.
	/// </summary>
	[SerializeField]Button PublicGameButton;
	[SerializeField]Button PrivateGameButton;
	[SerializeField]Button SinglePlayerGameButton;
	[SerializeField]Button NotificationsButton;
	[SerializeField]Button StatusButton;
	[SerializeField]Button RewardsButton;

	public ItemList GamesList;

	void Awake()
	{
		PublicGameButton.onClick.AddListener (OnPublicGameButtonClick);
		PrivateGameButton.onClick.AddListener (OnPrivateGameButtonClick);
		SinglePlayerGameButton.onClick.AddListener (OnSinglePlayerGameButtonClick);
		NotificationsButton.onClick.AddListener (OnNotificationsButtonClick);
		StatusButton.onClick.AddListener (OnStatusButtonClick);
		RewardsButton.onClick.AddListener (OnRewardsButtonClick);
	}

	void OnDestroy()
	{
		PublicGameButton.onClick.RemoveListener (OnPublicGameButtonClick);
		PrivateGameButton.onClick.RemoveListener (OnPrivateGameButtonClick);
		SinglePlayerGameButton.onClick.RemoveListener (OnSinglePlayerGameButtonClick);
		NotificationsButton.onClick.RemoveListener (OnNotificationsButtonClick);
		StatusButton.onClick.RemoveListener (OnStatusButtonClick);
		RewardsButton.onClick.RemoveListener (OnRewardsButtonClick);
	}

	void OnEnable()
	{
		// Runs on every activation, so the list refreshes whenever the dashboard shows; the body
		// is an empty JSON object.
		Singleton<Networking>.instance.SendToServer("{}", "1101", "Get Game State", OnGetGameStateSuccess, OnGetGameStateFailure);
	}

	#region Add your methods below

	void OnPublicGameButtonClick()
	{
		Debug.Log ("OnPublicGameButtonClick Called");
		Singleton<WidgetManager>.instance.Push(WidgetNames.PublicGameUI, false);
	}

	void OnPrivateGameButtonClick()
	{
		Debug.Log ("OnPrivateGameButtonClick Called");
		Singleton<WidgetManager>.instance.Push(WidgetNames.PrivateGameUI, false);
	}

	void OnSinglePlayerGameButtonClick()
	{
		Debug.Log ("OnSinglePlayerGameButtonClick Called");
		Singleton<WidgetManager>.instance.Push(WidgetNames.SinglePlayerGameUI, false);
	}

	void OnNotificationsButtonClick()
	{
		Debug.Log ("OnNotificationsButtonClick Called");
		Singleton<WidgetManager>.instance.Push(WidgetNames.NotificationsUI, false);
	}

	void OnStatusButtonClick()
	{
		Debug.Log ("OnStatusButtonClick Called");
		Singleton<WidgetManager>.instance.Push(WidgetNames.StatusUI, false);
	}

	void OnRewardsButtonClick()
	{
		Debug.Log ("OnRewardsButtonClick Called");
		Singleton<WidgetManager>.instance.Push(WidgetNames.RewardsUI, false);
	}

	public void OnGetGameStateSuccess(string response)
	{
		// Expects {"gameState":{...}}; without gameState, the next line throws a
		// NullReferenceException.
		GameStateResponse getGameState = JsonConvert.DeserializeObject<GameStateResponse> (response);
		Singleton<GameManager>.instance.GamesInProgress = getGameState.gameState.gamesInProgress;
		Singleton<GameManager>.instance.notifications = getGameState.gameState.notifications;
		// The list and GameManager share one array.
		GamesList.Items = Singleton<GameManager>.instance.GamesInProgress;
	}

	public void OnGetGameStateFailure(string response)
	{
		Debug.Log ("Get Game State Failure: " + response);
		// Exact, case-sensitive matches.
		if(response.Equals("No Internet") || response.Equals("AMQP Disconnected"))
		{
			return;
		}
		AndroidDialogBox.showMessage("Game State Retrieval Failure!", response);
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
