/*
 * Serializable game state inside the reply that the dashboard deserializes.
 */
using System;

[Serializable]
public class GameState
{
	public Games[] gamesInProgress;
	public Notifications[] notifications;
	public Wallet wallet;
	public Stats stats;
}
