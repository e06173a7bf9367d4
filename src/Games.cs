/*
 * Serializable game entry; the dashboard lists these, and a click makes one current.
 */
using System;

[Serializable]
public class Games
{
	public string _id;
	public string gameName;
	public int gameType;
	public int gameDuration;
	public long startTime;
	public UserState userState;
}
