/*
 * Serializable per-game player state; safeHouseActivated sets wZwagBagScreen's indicator.
 */
using System;

[Serializable]
public class UserState
{
	public string role;
	public bool missionStarted;
	public double missionLat;
	public double missionLong;
	public bool safeHouseActivated;
}
