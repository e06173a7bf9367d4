/*
 * Shows the player's stored statistics as labelled texts, plus two derived levels, and offers a
 * coins query. All texts are filled once in Start from GameManager.stats, which wStatusScreen
 * stores just before pushing this screen. The coins request reuses the game-state reply to refresh
 * games in progress and notifications before it shows the wallet's gold.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

public class wStatsScreen : Widget
{

	[SerializeField]Text GamesPlayedText;
	[SerializeField]Text TotalTimeSurvivedText;
	[SerializeField]Text MissionsCompletedText;
	[SerializeField]Text ZombiesKilledText;
	[SerializeField]Text OriginalZombieText;
	[SerializeField]Text WinsAsHuman;

	[SerializeField]Text HumansInfectedText;
	[SerializeField]Text ZombieSlayersInfectedText;
	[SerializeField]Text LevelText;
	[SerializeField]Text WinsAsZombie;

	[SerializeField]Button CancelButton;

	void Awake()
	{
		CancelButton.onClick.AddListener (OnCancelButtonClick);
	}

	void OnDestroy()
	{
		CancelButton.onClick.RemoveListener (OnCancelButtonClick);
	}

	void Start () 
	{
		// Labelled "Level", this line turns survival time into a level: 400000 gives 400000/200000
		// + 1 = 3, and zero gives 1.
		TotalTimeSurvivedText.text = "Level: " + (Singleton<GameManager>.instance.stats.totalTimeSurvived / 200000 + 1);
		MissionsCompletedText.text = "Missions Completed:\n" + Singleton<GameManager>.instance.stats.missionsCompleted;
		ZombiesKilledText.text = "Zombies Killed as\nZombie Slayer: " + Singleton<GameManager>.instance.stats.zombiesKilled;
		OriginalZombieText.text = "Original Zombies Killed\nas Master Zombie\nSlayer: " + Singleton<GameManager>.instance.stats.originalZombieKilled;
		WinsAsHuman.text = "Wins: " + Singleton<GameManager>.instance.stats.winsAsHuman;

		HumansInfectedText.text = "Humans infected: " + Singleton<GameManager>.instance.stats.humanInfected;
		ZombieSlayersInfectedText.text = "Zombies Slayers\nInfected: " + Singleton<GameManager>.instance.stats.zombieSlayersInfected;
		// Infections feed the zombie level: 20 humans and 6 slayers give 20/10 + 6/3 + 1 = 5.
		LevelText.text = "Level: " + (Singleton<GameManager>.instance.stats.humanInfected / 10 + Singleton<GameManager>.instance.stats.zombieSlayersInfected / 3 + 1);
		WinsAsZombie.text = "Wins: " + Singleton<GameManager>.instance.stats.winsAsZombie;

	}

	#region Add your methods below

	void OnCancelButtonClick()
	{
		Debug.Log ("OnCancelButtonClick Called");
		// Replaces this screen with the status screen, which wStatusScreen popped before pushing
		// this one.
		Singleton<WidgetManager>.instance.Pop(false);
		Singleton<WidgetManager>.instance.Push (WidgetNames.StatusUI, true);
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

	public void OnCoinsRemainingButtonClick()
	{
		Debug.Log ("OnCoinsRemainingButtonClick");
		// No loader is pushed here, so neither handler pops anything.
		Singleton<Networking>.instance.SendToServer("{}", "1101", string.Empty, OnGetGameStateSucccess, OnGetGameStateFailiure);
	}

	public void OnGetGameStateSucccess(string response)
	{
		Debug.Log ("Get Game State Success: " + response);
		GameStateResponse getGameState = JsonConvert.DeserializeObject<GameStateResponse> (response);
		Singleton<GameManager>.instance.GamesInProgress = getGameState.gameState.gamesInProgress;
		Singleton<GameManager>.instance.notifications = getGameState.gameState.notifications;
		AndroidDialogBox.showMessage("Remaining Coins!", "Remaining Coins amount is: " + getGameState.gameState.wallet.gold);
	}

	public void OnGetGameStateFailiure(string response)
	{
		Debug.Log ("Get Game State Failure: " + response);
		// "Response failed" is matched as a substring and checked first, so it gets the timeout
		// dialog. The two exact connection states stay silent, and anything else is shown as an
		// unknown error.
		if(response.Contains("Response failed"))
		{
			AndroidDialogBox.showMessage("Request Timed Out!", "Please check your internet connection & try again.");
			return;
		}
		if(response.Equals("No Internet") || response.Equals("AMQP Disconnected"))
		{
			return;
		}
		AndroidDialogBox.showMessage("Unknown Error!", response);
	}

	#endregion
}
