/*
 * Plays the zombie alert and zombie clips as one-shots on one shared AudioSource, reached through
 * the singleton.
 */
using UnityEngine;

public class AudioManager : Singleton<AudioManager>
{
	public AudioSource Source;
	public AudioClip ZombieAlertSound;
	public AudioClip ZombieSound;

	public void PlayZombieAlertSound()
	{
		Source.PlayOneShot(ZombieAlertSound);
	}

	public void PlayZombieSound()
	{
		Source.PlayOneShot(ZombieSound);
	}
}
