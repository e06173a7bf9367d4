/*
 * Shows the "rewardedVideo" ad through Unity Ads and, only when the viewer finishes it, stores the
 * current Unix time in whole seconds under WatchVideoStamp in PlayerPrefs.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : Singleton<AdManager>
{
	public void ShowRewardedAd()
	{
		ShowOptions options = new ShowOptions();
		options.resultCallback = OnRewardedAdResult;
		Advertisement.Show("rewardedVideo", options);
	}

	private void OnRewardedAdResult(ShowResult result)
	{
		Debug.Log("Rewarded video result: " + result);
		if (result == ShowResult.Finished)
		{
			PlayerPrefs.SetInt("WatchVideoStamp", (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds);
		}
	}
}
