/*
 * Runs the map screen's buttons and mission flow, all based on GameManager.instance.CurrentGame.
 * Outside hotzone mode, Start hides the mission button unless the role contains Human, the game
 * has started and no mission is under way. If a mission is under way, Start places its marker.
 * Requesting a mission sends the game id with code 30017 and shows the returned objective.
 * Accepting sends code 30007 and spawns a marker at the returned location.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using Newtonsoft.Json;
using Obnolia;

public class MapUI : MonoBehaviour {

	public GameObject ObnoliaBagUI;
	public GameObject InAppsUI;
	
	public GameObject MissionInfoBox;
	public GameObject MissionAvailableButton;
	public GameObject MissionIndicator;
	public GameObject MissionIndicatorObjectReference;
	
	// Use this for initialization
	void Start () {
		if (GameManager.instance.ShowHotzone == false)
		{
			// Contains is a substring test, so any role text that holds Human passes.
			if(GameManager.instance.CurrentGame.userState.role.Contains("Human"))
			{
				if(GameManager.instance.CurrentGame.userState.missionStarted)
				{
					MissionAvailableButton.SetActive(false);
					
					// Places the marker from the saved userState rather than from a server reply,
					// unlike OnStartMissionSuccess.
					MissionIndicatorObjectReference = Instantiate(MissionIndicator) as GameObject;
					AndroidDialogBox.showMessage("Mission Location!", GameManager.instance.CurrentGame.userState.missionLat + "," + GameManager.instance.CurrentGame.userState.missionLong);
					
					MissionIndicatorObjectReference.GetComponent<SetGeolocation>().lat = (float) GameManager.instance.CurrentGame.userState.missionLat;
					MissionIndicatorObjectReference.GetComponent<SetGeolocation>().lon = (float) GameManager.instance.CurrentGame.userState.missionLong;
					MissionIndicatorObjectReference.GetComponent<SetGeolocation>().height = 1;
					MissionIndicatorObjectReference.GetComponent<SetGeolocation>().scaleX = 1;
					MissionIndicatorObjectReference.GetComponent<SetGeolocation>().scaleY = 1;
					MissionIndicatorObjectReference.GetComponent<SetGeolocation>().scaleZ = 1;
				}
				
				// A started game leaves the button as it is; only a game that has not started
				// hides it.
				if (GameManager.instance.CurrentGame.startTime > 0)
				{
					
				}
				else
				{
					MissionAvailableButton.SetActive(false);
				}
				
			}
			else
			{
				MissionAvailableButton.SetActive(false);	
			}
		}
	}
	
	/// <summary>
	/// Also accepts Slayer, which Start's Human-only check does not.
	/// </summary>
	public bool isHuman()
	{
		if (GameManager.instance.CurrentGame.userState.role.Contains("Human") || GameManager.instance.CurrentGame.userState.role.Contains("Slayer"))
		{
			return true;
		}
		return false;
	}
	
	public void OnHomeButtonClick()
	{
		Destroy(GameObject.Find ("Map"));
		// Loads the scene by name, while Hotzone and GameTimer go back by the index of AppScenes.Login.
		Application.LoadLevel("Main");
	}
	
	public void OnObnoliaBagButtonClick()
	{
		// Once the game has started, every press closes InAppsUI and flips the bag. Before that,
		// only a dialog appears.
		if(GameManager.instance.CurrentGame.startTime > 0)
		{
			if(InAppsUI.activeInHierarchy)
				InAppsUI.SetActive(false);
			
			if (ObnoliaBagUI.activeInHierarchy)
				ObnoliaBagUI.SetActive(false);
			else
				ObnoliaBagUI.SetActive(true);
			
		}
		else
		{
			AndroidDialogBox.showMessage("Game not started!", "Obnolia Bag items will be usable once game starts.");
		}
		
	}
	
	public void OnMissionAvailableButtonClick()
	{
		// A press while the box is shown hides it without a request. Otherwise the box opens only
		// when the success handler runs.
		if (MissionInfoBox.activeInHierarchy == true)
		{
			MissionInfoBox.SetActive(false);
		}
		else
		{
			Dictionary<string, object> _dict = new Dictionary<string, object>();
	        _dict.Add("gameID", GameManager.instance.CurrentGame._id);
			
	        string _json = JsonConvert.SerializeObject(_dict);
	        Debug.Log("Get Mission JSON: " + _json);
	        Networking.instance.SendToServer(_json, "30017", "Get Mission: ", OnGetMissionSuccess, OnGetMissionFailure);
		}
	}
	
	public void OnGetMissionSuccess(string response)
    {
        MissionInfoBox.SetActive(true);
			
		MissionData _missionData = JsonConvert.DeserializeObject<MissionData>(response);
				
		// Expects the box's first child to hold the Text for the objective.
		MissionInfoBox.transform.GetChild(0).GetComponent<Text>().text = _missionData.Objective; 
	}

    public void OnGetMissionFailure(string response)
    {
        // Matches exact strings. No Internet and AMQP Disconnected show nothing. Any other
        // response is shown as it came.
        if(response.Equals("Response failed"))
        {
            AndroidDialogBox.showMessage("Request Timed Out!", "Please check your internet connection & try again.");
        }
        else if(response.Equals("No Internet") || response.Equals("AMQP Disconnected"))
        {
            
        }
        else
        {
            AndroidDialogBox.showMessage("Unknown Error!", response);
        }
    }
	
	public void OnAcceptButtonClick()
	{
		Dictionary<string, object> _dict = new Dictionary<string, object>();
        _dict.Add("gameID", GameManager.instance.CurrentGame._id);
		
        string _json = JsonConvert.SerializeObject(_dict);
        Debug.Log("Start Mission JSON: " + _json);
        // On success both mission controls are hidden, so this path ends with no mission button on
        // screen.
        Networking.instance.SendToServer(_json, "30007", "Get Mission: ", OnStartMissionSuccess, OnStartMissionFailure);
	}
	
	public void OnStartMissionSuccess(string response)
    {
		MissionInfoBox.SetActive(false);
		MissionAvailableButton.SetActive(false);
		
		MissionData _missionData = JsonConvert.DeserializeObject<MissionData>(response);
		
		//Spawn indicator on mission location OnClick
		MissionIndicatorObjectReference = Instantiate(MissionIndicator) as GameObject;
		AndroidDialogBox.showMessage("Mission Location!", (float)_missionData.lat+ "," +(float)_missionData.lon);
		
		MissionIndicatorObjectReference.GetComponent<SetGeolocation>().lat = (float)_missionData.lat;
		MissionIndicatorObjectReference.GetComponent<SetGeolocation>().lon = (float)_missionData.lon;
		MissionIndicatorObjectReference.GetComponent<SetGeolocation>().height = 1;
		MissionIndicatorObjectReference.GetComponent<SetGeolocation>().scaleX = 1;
		MissionIndicatorObjectReference.GetComponent<SetGeolocation>().scaleY = 1;
		MissionIndicatorObjectReference.GetComponent<SetGeolocation>().scaleZ = 1;
		// Unlike the Start path, this also resets localPosition to zero after the SetGeolocation
		// values are set.
		MissionIndicatorObjectReference.transform.localPosition = Vector3.zero;
		
		AndroidDialogBox.showMessage("Mission Started!", string.Empty);
	}

    public void OnStartMissionFailure(string response)
    {
        if(response.Equals("Response failed"))
        {
            AndroidDialogBox.showMessage("Request Timed Out!", "Please check your internet connection & try again.");
        }
        else if(response.Equals("No Internet") || response.Equals("AMQP Disconnected"))
        {
            
        }
        else
        {
            AndroidDialogBox.showMessage("Unknown Error!", response);
        }
    }
	
	public void OnDeclineButtonClick()
	{
		// Declining only hides the box; no request is sent.
		MissionInfoBox.SetActive(false);
	}
}
