using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Newtonsoft.Json;
using Obnolia;

/// <summary>
/// Counts a game down from its start time using server UTC milliseconds, so the slider and clock do
/// not depend on the device clock.
/// </summary>
public class GameTimer : MonoBehaviour
{
	[SerializeField]
	private Slider GameCountDownTimer;
	[SerializeField]
	private Text TimerText;
	
	private long CurrentUTCtime; //in milliseconds
	
	void Start ()
	{
		// Keeps the screen awake because the countdown only advances while this behaviour keeps
		// running.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		if(!GameManager.instance.ShowHotzone)
		{
			// A negative time means no server time yet, and RunTimer returns early until the
			// response arrives.
			CurrentUTCtime = -1; //Initialize timer to -1 value
			
			if(GameManager.instance.CurrentGame.startTime > 0)
			{
				GetTimeFromServer();
			}
		}
	}
	
	//Request for Universal Coordinated Time & save to game timer object
	public void GetTimeFromServer()
	{
		// A duration of 3 gives 259200 seconds; any other value falls back to 7 days,
		// 604800 seconds.
		if (GameManager.instance.CurrentGame.gameDuration == 3){
			GameCountDownTimer.maxValue = 60*60*24*3; //3 days, in seconds
			GameCountDownTimer.value = 60*60*24*3; //3 days, in seconds
		}else{
			GameCountDownTimer.maxValue = 60*60*24*7; //7 days, in seconds
			GameCountDownTimer.value = 60*60*24*7; //7 days, in seconds
		}
		Networking.instance.SendToServer("{}", "1010", "Timer:"
                                         , OnGetTimeSuccess, OnGetTimeFailure);
	}
	
	public void OnGetTimeSuccess(string response)
	{
		Dictionary<string, object> dictionaryResponse = JsonConvert.DeserializeObject<Dictionary<string, object>>(response);
		// Json.NET reads whole JSON numbers as long, so the unboxing cast only holds while "time"
		// is an integer.
		CurrentUTCtime = (long) dictionaryResponse["time"];
		
		// Runs at once and then every 30 seconds, which matches the 30000 ms added to
		// CurrentUTCtime each tick.
		InvokeRepeating("RunTimer",0,30); //start running timer every 30 seconds after time response

	}
	
	public void OnGetTimeFailure(string response)
	{
		// Tries again after the network latency, for as long as the server keeps failing; a failure
		// can come at once, so an immediate retry would never return.
		Invoke("GetTimeFromServer", Networking.NETWORK_LATENCY);
	}
	
	public void RunTimer()
	{	
		if (CurrentUTCtime < 0) //if not initialized
			return;
			
		if(GameManager.instance.CurrentGame.startTime == 0) //check if game has not started, startTime 0 means game has not started 
		{		
			CancelInvoke();
			AndroidDialogBox.showMessage("Game not started.", "Game haven't started yet.");
			return;
		}			
		
		// Checks the value left by the previous tick, so the end-of-game dialog comes one tick
		// after the slider reaches zero.
		if (GameCountDownTimer.value <= 0) //check if end game
		{
			CancelInvoke();
			AndroidDialogBox.showMessage("Game ended", "Game Has Ended.");
			Destroy(GameObject.Find("Map"));
			Application.LoadLevel((int)AppScenes.Login);
			return;
		}
		 
		double elapsedTime = CurrentUTCtime - GameManager.instance.CurrentGame.startTime; //minus startTime to get elapsedTime in miliseconds
		// The cast applies before the division, so the milliseconds are cut to whole seconds;
		// 90500 ms gives 90 s.
		long elapsedTimeInSeconds = (long) elapsedTime / 1000; //convert elapsedTime to seconds
		
		// Advances the local clock by hand instead of asking the server again; this holds only if
		// ticks really come every 30 seconds.
		CurrentUTCtime += 30000; //plus 30 seconds for next calculation
		
		if(elapsedTimeInSeconds > GameCountDownTimer.maxValue)
		{
			GameCountDownTimer.value = 0;
			CancelInvoke();
			AndroidDialogBox.showMessage("Game ended", "Elapsed time is more than max game time.");
			Destroy(GameObject.Find("Map"));
			Application.LoadLevel ((int)AppScenes.Login);
			return;
		}
		
		// Example: 3 days is 259200 s, and after 3600 s have elapsed the value is 255600.
		GameCountDownTimer.value = GameCountDownTimer.maxValue - elapsedTimeInSeconds;
		
		//Show time in UI
		int ss = ((int)GameCountDownTimer.value) % 60;
        int mm = (((int)GameCountDownTimer.value) / 60)%60;
        int hh = ((int)GameCountDownTimer.value) / 3600;
        // Only hours and minutes are shown; ss is computed but not displayed. Hours are not
        // wrapped, so 255600 s shows as "71:00".
        TimerText.text = hh.ToString("D2") + ":" + mm.ToString("D2");
		
	}
}
