/*
 * Handles the not-enough-coins panel: each button hides it, then shows a rewarded ad or the in-app
 * store, and Start hides the video button for five hours after the stored stamp.
 */
using UnityEngine;
using System;

public class wNotEnoughCoinsUI : Widget
{
	public GameObject WatchVideoButtonGO;
	public GameObject InAppsUI;

	// Use this for initialization
	void Start()
	{
		int watchVideoStamp = PlayerPrefs.GetInt("WatchVideoStamp", 0);
		// A stamp of 0, the default when none is stored, leaves the video button visible.
		if (watchVideoStamp == 0) 
		{
			return;
		}

		// Seconds since the Unix epoch, in the same unit the stamp is compared in.
		int now = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
		int timePassed = now - watchVideoStamp;
		// 5 * 60 * 60 = 18000 seconds, so a stamp 17999 seconds old still hides the button.
		if (timePassed < 5 * 60 * 60)
		{
			WatchVideoButtonGO.SetActive(false);
		}
	}

	public void OnWatchVideoButtonClick()
	{
		gameObject.SetActive(false);
		Singleton<AdManager>.instance.ShowRewardedAd();
	}

	public void OnBuyMoreCoinsClick()
	{
		gameObject.SetActive(false);
		InAppsUI.SetActive(true);
	}

	public void OnBackButtonClick()
	{
		gameObject.SetActive(false);
	}

	#region implemented abstract members of Widget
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
