/*
 * Shows how many humans and zombies remain in the current game by asking the server every eight
 * seconds, starting at once, with code 1011. Polling never starts while GameManager.ShowHotzone is
 * set.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerCount : MonoBehaviour 
{
    [SerializeField]
    private Text HumanRemainingText;

    [SerializeField]
    private Text ZombieRemainingText;

    void Start()
    {
        if (!Singleton<GameManager>.instance.ShowHotzone)
        {
            // InvokeRepeating finds the method by its name string, so renaming SetPlayerCount
            // stops the polling without a compile error.
            InvokeRepeating("SetPlayerCount", 0.0f, 8.0f);
        }
    }

    void SetPlayerCount()
    {
        Dictionary<string, object> map = new Dictionary<string, object>();
        map.Add("gameID", Singleton<GameManager>.instance.CurrentGame._id);
        string message = JsonConvert.SerializeObject(map);
        Singleton<Networking>.instance.SendToServer(message, "1011", "Player Count Retrieval", OnPlayerCountSuccess, OnPlayerCountFailure);
    }

    public void OnPlayerCountSuccess(string response)
    {

        // The response must be a JSON object with humans and zombies keys; a missing key throws
        // KeyNotFoundException.
        var result = JsonConvert.DeserializeObject<Dictionary<string, object>>(response);        
        HumanRemainingText.text = "Humans Remaining:\n" + result["humans"].ToString();
        ZombieRemainingText.text = "Zombies Remaining:\n" + result["zombies"].ToString();
    
    }

    public void OnPlayerCountFailure(string response)
    {
        Debug.Log("Player Count Retrieval failure: " + response);      
        // These two connection failures are only logged; others also raise a dialog.
        if (response.Equals("No Internet") || response.Equals("AMQP Disconnected"))
        {
            return;
        }
        AndroidDialogBox.showMessage("Player Count Retrieval Failure!", response);
    }
}
