/*
 * Serializable player statistics from the game state; GameManager keeps them in its stats field.
 */
using System;

[Serializable]
public class Stats
{
	public long totalTimeSurvived;
	public int missionsCompleted;
	public int zombiesKilled;
	public int originalZombieKilled;
	public int winsAsHuman;
	public int humanInfected;
	public int zombieSlayersInfected;
	public int winsAsZombie;
}
