/*
 * Serializable notification entry from the game state, kept by GameManager.
 */
using System;

[Serializable]
public class Notifications
{
	public string notification_Id;
	public string name;
	public string gameID;
	public string notificationBy;
}
