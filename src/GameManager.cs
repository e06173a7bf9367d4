/*
 * Singleton holding game data across scene loads; the dashboard fills its lists from the server,
 * and a game entry sets CurrentGame.
 */
using UnityEngine;

public class GameManager : Singleton<GameManager>
{
	public bool ShowHotzone = false;
	public Games CurrentGame;
	public Games[] GamesInProgress = new Games[0];
	public Notifications[] notifications = new Notifications[0];
	public Stats stats;
	public string SafeHouseToPurchase;
	public string FacebookID;
}
