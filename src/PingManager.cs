/*
 * Sends the device location to the server and logs in again after the AMQP connection comes back.
 * SendPing sends longitude and latitude with code 1002, but only when LocationDetection reports
 * the coordinates usable. AMQPConnectionCallBack builds a login request from the stored email and
 * the password held by ConnectionManager. Both login callbacks clear
 * ConnectionManager.IsConnecting and pop the top widget when the Login scene is loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using System;

public class PingManager : Singleton<PingManager> 
{
    public void SendPing()
    {
        SendPingHelper();
    }

    private void SendPingHelper()
    {
        Dictionary<string, double> locationPair = new Dictionary<string, double>();
        // These starting values are passed by ref and may be overwritten by LocationDetection;
        // nothing is sent unless it returns true.
        double latitude = 31.4754009246826171;
        double longitude = 74.3431015014648437;
        //If the return value is false, you have to discard those coordinates
        if (LocationDetection.DetectLocation(ref latitude, ref longitude))
        {
            locationPair.Add("longitude", longitude);
            locationPair.Add("latitude", latitude);

            string locationMessage = JsonConvert.SerializeObject(locationPair);
            Singleton<Networking>.instance.SendToServer(locationMessage, "1002", "Ping", OnPingSuccess, OnPingFailure);
        }
    }

    /// <summary>
    /// Ping results are ignored on both success and failure.
    /// </summary>
    public void OnPingSuccess(string response)
    {
    }

    public void OnPingFailure(string response)
    {
    }  

    //Method is called when app AMQP connection is retrieved back
    public void AMQPConnectionCallBack()
    {
        string email = PlayerPrefs.GetString("email", string.Empty);
        string password = Singleton<ConnectionManager>.instance.password;

        // If either value is empty no login is tried, but IsConnecting is still cleared and the
        // Login scene's widget popped, as in the callbacks.
        if (!string.IsNullOrEmpty(email) && !string.IsNullOrEmpty(password))
        {
            Dictionary<string, object> loginPair = new Dictionary<string, object>();
            loginPair.Add("userName", email);
            loginPair.Add("password", password);
            string loginMessage = JsonConvert.SerializeObject(loginPair);

            Debug.Log("Login request sent");
            Singleton<Networking>.instance.Login(loginMessage, OnLoginSuccess, OnLoginFailure);
        }
        else
        {
            Singleton<ConnectionManager>.instance.IsConnecting = false;
            if (Application.loadedLevel == (int)AppScenes.Login)
               Singleton<WidgetManager>.instance.Pop();
        }
    }

    public void OnLoginSuccess(string response)
    {
        Singleton<ConnectionManager>.instance.IsConnecting = false;
        if (Application.loadedLevel == (int)AppScenes.Login)
            Singleton<WidgetManager>.instance.Pop();

        AndroidDialogBox.showMessage("Successfully Reconnected!", string.Empty);
    }

    public void OnLoginFailure(string response)
    {
        Singleton<ConnectionManager>.instance.IsConnecting = false;
        if(Application.loadedLevel == (int)AppScenes.Login)
            Singleton<WidgetManager>.instance.Pop();

        // Error text is matched by substring: AUTH001 is shown as wrong credentials, "Response
        // failed!" as a timeout, and anything else raw.
        if(response.Contains("AUTH001"))
            AndroidDialogBox.showMessage("Wrong Credentials!", "Email address or password is incorrect.");
        else if(response.Contains("Response failed!"))
            AndroidDialogBox.showMessage("Request Timed Out!", "Please check your internet connection & try again.");
        else
            AndroidDialogBox.showMessage("Unknown error!", response);
        Debug.Log("Login Failure: " + response);
    }
}
