/*
 * Connects to the AMQP broker, sends login, registration and general requests, and reacts to
 * pushed game events by updating game state, scene UI and dialogs. Start opens the connection
 * through LoginRequest, and LoginRequest registers the handlers for pushed events once the
 * connection is up. Login, RegisterNewUser and SendToServer send only while ConnectionManager
 * reports a live connection. When the link is down but the device is online, they set
 * ConnectionManager.IsConnecting and reconnect, with AMQPConnectionCallBack logging in again from
 * saved credentials. That shared IsConnecting flag keeps reconnects from overlapping, and
 * OnLoginSuccess, OnLoginFailure and the disconnection callbacks clear it.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using AMQP;
using System.Collections.Generic;
using System;
using RabbitMQ;

/// <summary>
/// Scene-level networking singleton; other code reaches it through
/// Singleton&lt;Networking&gt;.instance, as AMQPConnectionCallBack does.
/// </summary>
public class Networking : Singleton<Networking>
{
	/// <summary>
	/// Written into the shared connection settings again on every LoginRequest, so each connect
	/// attempt uses these values.
	/// </summary>
	private const String brokerUsername = "BROKER_USERNAME";
	private const String brokerPassword = "BROKER_PASSWORD";

	// Public AMQP Server
	public static Settings stagingServerNew = new Settings (Environment.GetEnvironmentVariable("AMQP_HOST") ?? "203.0.113.10")
		.VirtualHost( "/" )
			.Protocol( RabbitMQ.Client.Protocols.AMQP_0_9_1 )
			.Port( 5672 )
			.Username("BROKER_USERNAME")
			.Password("BROKER_PASSWORD");

	public const float NETWORK_LATENCY = 2f; // 2 seconds
	/// <summary>
	/// Set true just before each connect attempt; cleared by the Start callback and by
	/// AMQPConnectionCallBack once the broker answers.
	/// </summary>
	public bool IsConnectingToAMQP = false;
    /// <summary>
    /// Work handed to the main thread; ProcessRequests runs at most one queued action per frame, so
    /// it must exist before that coroutine starts.
    /// </summary>
    public Queue<Action> ResponseProcessRequests;
	/// <summary>
	/// Checked only by GeneralQuery; when false, that method logs an error and sends nothing.
	/// </summary>
	public bool Enabled;
	private string JsonBuffer;
	private string ConnectionIDBuffer;
	private string MessageBuffer;
	private Action<string> OnSuccessBuffer;
	private Action<string> OnFailureBuffer;

    /// <summary>
    /// Runs forever on the main thread, waiting for the end of each frame and then running one
    /// queued action. Three actions queued in the same frame therefore finish over three frames.
    /// </summary>
    IEnumerator ProcessRequests()
    {
        while (true)
        {
			yield return new WaitForEndOfFrame();
            if(ResponseProcessRequests.Count > 0)
			ResponseProcessRequests.Dequeue()();
        }
    }

    void Start()
    {
        IsConnectingToAMQP = true;
        Debug.Log("Networking.Start");

		// Created before StartCoroutine because ProcessRequests reads Count on its first frame.
		ResponseProcessRequests = new Queue<Action>();

		StartCoroutine("ProcessRequests");
		// Marks a connect as in progress so Login, RegisterNewUser and SendToServer will not start
		// a second one while this one runs.
		Singleton<ConnectionManager>.instance.IsConnecting = true;
        // The callback clears both connecting flags only on a successful connect; a failed one is
        // cleared by onUnableToConnect instead.
        LoginRequest(delegate()
        {
			IsConnectingToAMQP = false;
			Singleton<ConnectionManager>.instance.IsConnecting = false;
        });
	}


    /// <summary>
    /// Sends the login JSON on routing key "1001" and reports the raw reply text to OnSuccess or
    /// OnFailure depending on its "success" field. If ConnectionManager reports no live connection,
    /// the request is not sent, OnFailure gets "No Internet" or "AMQP Disconnected", and in the
    /// second case a reconnect starts unless one is already running.
    /// </summary>
    public void Login(string json, Action<string> OnSuccess = null, Action<string> OnFailure = null)
    {
        if (Singleton<ConnectionManager>.instance.CheckConnection())
            new Login("1001", null, json)
		    .OnReply( delegate( Request request, Reply reply ) {
				// The reply body must be a JSON object; the (bool) cast below throws if "success"
				// is missing or is not a boolean.
				Dictionary<string, object> res = JsonConvert.DeserializeObject<Dictionary<string, object>>(reply.DataAsString);

				var isSuccess = (bool) res["success"];

				if (isSuccess)
				{
					// Stores the exchange name the server returned on the client, so later traffic
					// uses it.
					AMQP.Client.CommunicationExchange = res["exchange"].ToString();

					if(OnSuccess != null) OnSuccess(reply.DataAsString);
				}
				else
				{
					if(OnFailure != null) OnFailure(reply.DataAsString);
				}
		    })
			.OnFailed( delegate (OutboundMessage msg ) {
				// This exact text is matched by OnLoginFailure to show the timeout dialog.
				if(OnFailure != null) OnFailure("Response failed!");
			})
			.Send();
		else
		{
			// Offline case: the user is told here, so OnLoginFailure stays silent for the "No
			// Internet" string.
			if(!Client.IsConnectedToInternet)
			{
				AndroidDialogBox.showMessage("No Internet!", "Please connect your device to internet before pursuing.");
				if(OnFailure != null) OnFailure("No Internet");
			}
			else
			{
				if(OnFailure != null) OnFailure("AMQP Disconnected");
				// When this Login comes from AMQPConnectionCallBack, IsConnecting is still true,
				// so a link that drops again does not start a nested reconnect.
				if(!Singleton<ConnectionManager>.instance.IsConnecting)
				{
					Singleton<ConnectionManager>.instance.IsConnecting = true;
					// The loader widget is shown only on the Login scene; the OnLoginSuccess and
					// OnLoginFailure paths pop it on that same scene.
					if(Application.loadedLevel==(int)AppScenes.Login)
					{
						Singleton<WidgetManager>.instance.Push(WidgetNames.Loader, true);
					}
					IsConnectingToAMQP = true;
					// After reconnecting, AMQPConnectionCallBack logs in again with the saved
					// email and password.
					LoginRequest(AMQPConnectionCallBack);
				}
			}
		}
	}
	
	/// <summary>
	/// Same flow as Login, but on routing key "1000", and it logs the reply first. Success also
	/// stores the returned exchange name on the client.
	/// </summary>
	public void RegisterNewUser(string json, Action<string> OnSuccess = null, Action<string> OnFailure = null)
	{
		// Offline and disconnected handling below matches Login step for step, including the
		// reconnect guard on IsConnecting.
		if (Singleton<ConnectionManager>.instance.CheckConnection())
			new Login("1000", null, json)
			.OnReply( delegate( Request request, Reply reply ) {
				
				Debug.Log("~~~ Successfully RegisterNewUser on Server: " + reply.DataAsString);
				
				Dictionary<string, object> res = JsonConvert.DeserializeObject<Dictionary<string, object>>(reply.DataAsString);
				
				var isSuccess = (bool) res["success"];
				
				if (isSuccess)
				{
					Client.CommunicationExchange = res["exchange"].ToString();
					
					if(OnSuccess != null) OnSuccess(reply.DataAsString);
				}
				else
				{
					if(OnFailure != null) OnFailure(reply.DataAsString);
				}
			})
			.OnFailed( delegate (OutboundMessage msg ) {
				if(OnFailure != null) OnFailure("Response failed!");
			})
			.Send();
		else
		{
			if(!Client.IsConnectedToInternet)
			{
				AndroidDialogBox.showMessage("No Internet!", "Please connect your device to internet before pursuing.");
				if(OnFailure != null) OnFailure("No Internet");
			}
			else
			{
				if(OnFailure != null) OnFailure("AMQP Disconnected");
				if(!Singleton<ConnectionManager>.instance.IsConnecting)
				{
					Singleton<ConnectionManager>.instance.IsConnecting = true;
					if(Application.loadedLevel==(int)AppScenes.Login)
					{
						Singleton<WidgetManager>.instance.Push(WidgetNames.Loader, true);
					}
					IsConnectingToAMQP = true;
					LoginRequest(AMQPConnectionCallBack);
				}
			}
		}
	}

    /// <summary>
    /// Opens the broker connection with the shared settings and installs the disconnection and
    /// connect-failure callbacks before connecting. On success it runs OnServerConnected first,
    /// then subscribes a handler to each pushed message key. Every handler below except the
    /// location one logs the body and then acts only when Client.Unsent and Client.Unreplied are
    /// both non-null.
    /// </summary>
    public void LoginRequest(Action OnServerConnected = null)
    {
		stagingServerNew.Username(brokerUsername);
		stagingServerNew.Password(brokerPassword);
		// Assigned before Connect so a failure during this attempt already reaches OnDisconnection
		// or onUnableToConnect and clears IsConnecting.
		AMQP.Client.OnDisconnection =  OnDisconnection;
		AMQP.Client.onUnableToConnect = onUnableToConnect;
        Client.Instance.Connect(stagingServerNew, () =>
        {
			// Runs before the handlers are registered, so the caller's continuation (such as
			// AMQPConnectionCallBack) starts its login first.
			if (OnServerConnected != null)
				OnServerConnected();

			// Answers a "1002" push with the device position, sent back on the same key as a JSON
			// object with "longitude" and "latitude".
			Client.On("1002", (InboundMessage message) =>
			              {
							Debug.Log("1002-Return msg: " + message.DataAsString);
			                Dictionary<string, double> locationPair = new Dictionary<string, double>();
							// Starting values handed to DetectLocation by ref; the reply is sent
							// only when detection returns true, so these values are never sent on
							// their own.
							double lattitude=31.475400924682617;
							double longitude=74.34310150146484;
							if(LocationDetection.DetectLocation(ref lattitude,ref longitude))
							{
								locationPair.Add("longitude", longitude);
								locationPair.Add("latitude", lattitude);
								string locationData = JsonConvert.SerializeObject(locationPair);
								new OutboundMessage("1002", null, locationData).Send();
								
							}		
			              }
			             );
			
			// Notification-only event: shows a dialog and changes no state.
			Client.On("11505", (InboundMessage message) =>
			          {
				Debug.Log("11505-Return msg: " + message.DataAsString);
				if(Client.Unsent != null && Client.Unreplied != null)
					{
						AndroidDialogBox.showMessage("Zombie Outbreak", "An Outbreak is imminent");
					}
			});
			
			// Shows the assigned role, then on the Map scene, and only for the game currently
			// open, stores the role and the server's start time and refreshes the timer, role
			// display and mission button.
			Client.On("11506", (InboundMessage message) =>
			          {
				Debug.Log("11506-Return msg: " + message.DataAsString);
				if(Client.Unsent != null && Client.Unreplied != null)
				{
					Dictionary<string, object> res = JsonConvert.DeserializeObject<Dictionary<string, object>>(message.DataAsString);
					AndroidDialogBox.showMessage("Game Started!", "Your role is: "+res["Role"].ToString());

					if(Application.loadedLevel==(int)AppScenes.Map)
					{
						// The "gameObject" field is itself serialized again and parsed as a Games
						// record, so that its _id and startTime can be compared and copied.
						Games currentGame = JsonConvert.DeserializeObject<Games>(res["gameObject"].ToString());
						if(Singleton<GameManager>.instance.CurrentGame._id.Equals(currentGame._id))
						{
							Singleton<GameManager>.instance.CurrentGame.userState.role = res["Role"].ToString();
							if(GameObject.Find("GameTimer")!=null) 
							{
								// The timer asks the server for the time before startTime is
								// copied; both steps run only when a GameTimer object exists in
								// the scene.
								GameObject.Find("GameTimer").GetComponent<GameTimer>().GetTimeFromServer();
								Singleton<GameManager>.instance.CurrentGame.startTime=currentGame.startTime;
							}
							if(GameObject.Find("RoleDisplayParent")!=null) GameObject.Find("RoleDisplayParent").GetComponent<RoleDisplay>().SetRole();
							// The mission button is shown only when MapUI reports a human player.
							if(GameObject.Find("MapUI")!=null && GameObject.Find("MapUI").GetComponent<MapUI>().isHuman())
								GameObject.Find("MapUI").GetComponent<MapUI>().MissionAvailableButton.SetActive(true);
						}
					}
				}});

				// Notification-only events like this one show a fixed dialog without reading the
				// message body.
				Client.On("11507", (InboundMessage message) =>
			     	{
					Debug.Log("11507-Return msg: " + message.DataAsString);
					if(Client.Unsent != null && Client.Unreplied != null)
					{
						AndroidDialogBox.showMessage("All Clear!", "All Zombies are have gone out of range!");
					}
				});

				// Plays the alert sound before the dialog appears.
				Client.On("11508", (InboundMessage message) =>
				          {
					Debug.Log("11508-Return msg: " + message.DataAsString);
					if(Client.Unsent != null && Client.Unreplied != null)
					{
						Singleton<AudioManager>.instance.PlayZombieAlertSound();
						AndroidDialogBox.showMessage("Zombie Alert!", "Zombies are in vicinity.");
					}
				});

				// Promotion to "ZombieSlayer". The role is written whenever a current game exists,
				// but the map UI changes only on the Map scene when the body's "game" id matches
				// that game.
				Client.On("11509", (InboundMessage message) =>
				      {
					Debug.Log("11509-Return msg: " + message.DataAsString);
					if(Client.Unsent != null && Client.Unreplied != null)
					{
						Dictionary<string, object> res = JsonConvert.DeserializeObject<Dictionary<string, object>>(message.DataAsString);
						if(Singleton<GameManager>.instance.CurrentGame!=null) Singleton<GameManager>.instance.CurrentGame.userState.role = "ZombieSlayer";
						// The scene test comes first, so CurrentGame._id is read only on the Map
						// scene.
						if(Application.loadedLevel==(int)AppScenes.Map && Singleton<GameManager>.instance.CurrentGame._id.Equals(res["game"].ToString()))
						{
							if(GameObject.Find("MapUI")!=null) 
							{
								// Slayers lose mission access: the button and info box are hidden
								// and the mission indicator object is destroyed.
								GameObject.Find("MapUI").GetComponent<MapUI>().MissionAvailableButton.SetActive(false);
								GameObject.Find("MapUI").GetComponent<MapUI>().MissionInfoBox.SetActive(false);
								Destroy(GameObject.Find("MapUI").GetComponent<MapUI>().MissionIndicatorObjectReference);
							}
							if(GameObject.Find("RoleDisplayParent")!=null) GameObject.Find("RoleDisplayParent").GetComponent<RoleDisplay>().SetRole();
						}
						AndroidDialogBox.showMessage("Zombie Slayer Promotion!", "You have become Zombie Slayer");
					}});

					// Notification only; no state changes.
					Client.On("11510", (InboundMessage message) =>
					 {
						Debug.Log("11510-Return msg: " + message.DataAsString);
						if(Client.Unsent != null && Client.Unreplied != null)
						{
							AndroidDialogBox.showMessage("Brains Alert!", "Brains are in vicinity.");
						}
					});
					
					// Infection by the original zombie: the role becomes "Zombie" and the same map
					// cleanup as a promotion runs for the matching game.
					Client.On("11511", (InboundMessage message) =>
					      {
							Debug.Log("11511-Return msg: " + message.DataAsString);
							if(Client.Unsent != null && Client.Unreplied != null)
							{
								Singleton<AudioManager>.instance.PlayZombieSound();
								Dictionary<string, object> res = JsonConvert.DeserializeObject<Dictionary<string, object>>(message.DataAsString);
								AndroidDialogBox.showMessage("Original Zombie Infection!", "You are infected by the Original Zombie.");
								if(Singleton<GameManager>.instance.CurrentGame!=null) Singleton<GameManager>.instance.CurrentGame.userState.role = "Zombie";
								if(Application.loadedLevel==(int)AppScenes.Map && Singleton<GameManager>.instance.CurrentGame._id.Equals(res["game"].ToString()))
								{
									if(GameObject.Find("MapUI")!=null)
									{
										GameObject.Find("MapUI").GetComponent<MapUI>().MissionAvailableButton.SetActive(false);
										GameObject.Find("MapUI").GetComponent<MapUI>().MissionInfoBox.SetActive(false);
										Destroy(GameObject.Find("MapUI").GetComponent<MapUI>().MissionIndicatorObjectReference);
									}
									if(GameObject.Find("RoleDisplayParent")!=null) GameObject.Find("RoleDisplayParent").GetComponent<RoleDisplay>().SetRole();
								}
						      }});
					
					// Same handling as 11511, only with a different dialog text.
					Client.On("11512", (InboundMessage message) =>
					      {
							Debug.Log("11512-Return msg: " + message.DataAsString);
							if(Client.Unsent != null && Client.Unreplied != null)
							{
								Singleton<AudioManager>.instance.PlayZombieSound();
								Dictionary<string, object> res = JsonConvert.DeserializeObject<Dictionary<string, object>>(message.DataAsString);
								AndroidDialogBox.showMessage("Zombie Infection!", "You are infected by a Zombie.");
								if(Singleton<GameManager>.instance.CurrentGame!=null) Singleton<GameManager>.instance.CurrentGame.userState.role = "Zombie";
								if(Application.loadedLevel==(int)AppScenes.Map && Singleton<GameManager>.instance.CurrentGame._id.Equals(res["game"].ToString()))
								{
									if(GameObject.Find("MapUI")!=null)
									{
										GameObject.Find("MapUI").GetComponent<MapUI>().MissionAvailableButton.SetActive(false);
										GameObject.Find("MapUI").GetComponent<MapUI>().MissionInfoBox.SetActive(false);
										Destroy(GameObject.Find("MapUI").GetComponent<MapUI>().MissionIndicatorObjectReference);
									}
									if(GameObject.Find("RoleDisplayParent")!=null) GameObject.Find("RoleDisplayParent").GetComponent<RoleDisplay>().SetRole();
								}
						      }});
					
					// Notification only.
					Client.On("11513", (InboundMessage message) =>
					 {
						Debug.Log("11513-Return msg: " + message.DataAsString);
						if(Client.Unsent != null && Client.Unreplied != null)
						{
							AndroidDialogBox.showMessage("Humans Infected!", "You've infected humans.");
						}
					});

					// Sets role "KilledZombie"; for the matching game on the Map scene, only the
					// role display is refreshed and the mission UI is left alone.
					Client.On("11514", (InboundMessage message) =>
					      {
							Debug.Log("11514-Return msg: " + message.DataAsString);
							if(Client.Unsent != null && Client.Unreplied != null)
							{
								Dictionary<string, object> res = JsonConvert.DeserializeObject<Dictionary<string, object>>(message.DataAsString);
								AndroidDialogBox.showMessage("Killed!", "You're killed by a Zombie Slayer.");
								if(Singleton<GameManager>.instance.CurrentGame!=null) Singleton<GameManager>.instance.CurrentGame.userState.role = "KilledZombie";
								if(Application.loadedLevel==(int)AppScenes.Map && Singleton<GameManager>.instance.CurrentGame._id.Equals(res["game"].ToString()))
								{
									if(GameObject.Find("RoleDisplayParent")!=null) GameObject.Find("RoleDisplayParent").GetComponent<RoleDisplay>().SetRole();
								}
						      }});
					
					// Notification only.
					Client.On("11515", (InboundMessage message) =>
					 {
						Debug.Log("11515-Return msg: " + message.DataAsString);
						if(Client.Unsent != null && Client.Unreplied != null)
						{
							AndroidDialogBox.showMessage("Zombie(s) Killed!", "You've killed Zombie(s).");
						}
					});

					// Notification only.
					Client.On("11516", (InboundMessage message) =>
					 {
						Debug.Log("11516-Return msg: " + message.DataAsString);
						if(Client.Unsent != null && Client.Unreplied != null)
						{
							AndroidDialogBox.showMessage("Original Zombie Killed!", "You've killed the Original Zombie.");
						}
					});

					// Respawn sets the role back to "Zombie" and refreshes the role display for
					// the matching game on the Map scene.
					Client.On("11517", (InboundMessage message) =>
					     {
							Debug.Log("11517-Return msg: " + message.DataAsString);
							if(Client.Unsent != null && Client.Unreplied != null)
							{
								Dictionary<string, object> res = JsonConvert.DeserializeObject<Dictionary<string, object>>(message.DataAsString);
								AndroidDialogBox.showMessage("Respawned!", "You're alive again.");
								if(Singleton<GameManager>.instance.CurrentGame!=null) Singleton<GameManager>.instance.CurrentGame.userState.role = "Zombie";
								if(Application.loadedLevel==(int)AppScenes.Map && Singleton<GameManager>.instance.CurrentGame._id.Equals(res["game"].ToString()))
								{
									if(GameObject.Find("RoleDisplayParent")!=null) GameObject.Find("RoleDisplayParent").GetComponent<RoleDisplay>().SetRole();
								}
						     }});
					
					// Same promotion handling as 11509, with the dialog shown before the state
					// changes.
					Client.On("11518", (InboundMessage message) =>
					      {
							Debug.Log("11518-Return msg: " + message.DataAsString);
							if(Client.Unsent != null && Client.Unreplied != null)
							{
								Dictionary<string, object> res = JsonConvert.DeserializeObject<Dictionary<string, object>>(message.DataAsString);
								AndroidDialogBox.showMessage("Zombie Slayer Promotion!", "You have become Zombie Slayer");
								if(Singleton<GameManager>.instance.CurrentGame!=null) Singleton<GameManager>.instance.CurrentGame.userState.role = "ZombieSlayer";
								if(Application.loadedLevel==(int)AppScenes.Map && Singleton<GameManager>.instance.CurrentGame._id.Equals(res["game"].ToString()))
								{
									if(GameObject.Find("MapUI")!=null) 
									{
										GameObject.Find("MapUI").GetComponent<MapUI>().MissionAvailableButton.SetActive(false);
										GameObject.Find("MapUI").GetComponent<MapUI>().MissionInfoBox.SetActive(false);
										Destroy(GameObject.Find("MapUI").GetComponent<MapUI>().MissionIndicatorObjectReference);
									}
									if(GameObject.Find("RoleDisplayParent")!=null) GameObject.Find("RoleDisplayParent").GetComponent<RoleDisplay>().SetRole();
								}
						     }});
					
					// Game over: the dialog text is built from the body's "Role", "Points" and
					// "WonBy" fields, so a missing key throws before the dialog appears.
					Client.On("11519", (InboundMessage message) =>
					      {
							Debug.Log("11519-Return msg: " + message.DataAsString);
							if(Client.Unsent != null && Client.Unreplied != null)
							{
								Dictionary<string, object> res = JsonConvert.DeserializeObject<Dictionary<string, object>>(message.DataAsString);
								AndroidDialogBox.showMessage("Game Completed!", "You're Role "+res["Role"].ToString()+"\nPoints: "+res["Points"].ToString()+"Won By: "+res["WonBy"].ToString());
								if(Application.loadedLevel==(int)AppScenes.Map)
								{
									// The Map object is destroyed before the Dashboard scene
									// loads; this happens only when the Map scene is showing.
									Destroy(GameObject.Find("Map"));
									Application.LoadLevel((int)AppScenes.Dashboard);
								}
					}});

				// Marks the safe house active for the matching game and switches the bag screen
				// indicator to its active sprite.
				Client.On("11520", (InboundMessage message) =>
				          {
							Debug.Log("11520-Return msg: " + message.DataAsString);
							if(Client.Unsent != null && Client.Unreplied != null)
							{
								Dictionary<string, object> res = JsonConvert.DeserializeObject<Dictionary<string, object>>(message.DataAsString);
								// The return leaves the whole handler, so with no current game
								// even the dialog below is skipped.
								if(Singleton<GameManager>.instance.CurrentGame==null) return;
								if(Singleton<GameManager>.instance.CurrentGame._id.Equals(res["game"].ToString()))
								{
									Singleton<GameManager>.instance.CurrentGame.userState.safeHouseActivated = true;
									if(GameObject.Find("ZwagBagUI")!=null) 
										GameObject.Find("ZwagBagUI").GetComponent<wZwagBagScreen>().SafeHouseIndicator.sprite=GameObject.Find("ZwagBagUI").GetComponent<wZwagBagScreen>().ActiveSafeHouse;
								}
								// Shown for any current game, matching or not, and reads the
								// "SafeHouse" field from the body.
								AndroidDialogBox.showMessage("Safe House Activated!", "You're safe house "+res["SafeHouse"].ToString()+" is activated.");
						}});

				// Mirror of 11520: clears safeHouseActivated and shows the disabled sprite, with
				// the same early return when no game is open.
				Client.On("11521", (InboundMessage message) =>
				          {
							Debug.Log("11521-Return msg: " + message.DataAsString);
							if(Client.Unsent != null && Client.Unreplied != null)
							{
								Dictionary<string, object> res = JsonConvert.DeserializeObject<Dictionary<string, object>>(message.DataAsString);
								if(Singleton<GameManager>.instance.CurrentGame==null) return;
								if(Singleton<GameManager>.instance.CurrentGame._id.Equals(res["game"].ToString()))
								{
									Singleton<GameManager>.instance.CurrentGame.userState.safeHouseActivated = false;
									if(GameObject.Find("ZwagBagUI")!=null) 
										GameObject.Find("ZwagBagUI").GetComponent<wZwagBagScreen>().SafeHouseIndicator.sprite=GameObject.Find("ZwagBagUI").GetComponent<wZwagBagScreen>().DisabledSafeHouse;
								}
								AndroidDialogBox.showMessage("Safe House Dectivated!", "You're safe house is deactivated.");
						}});

				// Promotion to "HZombieSlayer", with the same map cleanup as the other promotions.
				Client.On("11522", (InboundMessage message) =>
				          {
							Debug.Log("11522-Return msg: " + message.DataAsString);
							if(Client.Unsent != null && Client.Unreplied != null)
							{
								Dictionary<string, object> res = JsonConvert.DeserializeObject<Dictionary<string, object>>(message.DataAsString);
								AndroidDialogBox.showMessage("Hero Zombie Slayer Promotion!", "You have become Hero Zombie Slayer.");
								if(Singleton<GameManager>.instance.CurrentGame!=null) Singleton<GameManager>.instance.CurrentGame.userState.role = "HZombieSlayer";
								if(Application.loadedLevel==(int)AppScenes.Map && Singleton<GameManager>.instance.CurrentGame._id.Equals(res["game"].ToString()))
								{
									if(GameObject.Find("MapUI")!=null) 
									{
										GameObject.Find("MapUI").GetComponent<MapUI>().MissionAvailableButton.SetActive(false);
										GameObject.Find("MapUI").GetComponent<MapUI>().MissionInfoBox.SetActive(false);
										Destroy(GameObject.Find("MapUI").GetComponent<MapUI>().MissionIndicatorObjectReference);
									}
									if(GameObject.Find("RoleDisplayParent")!=null) GameObject.Find("RoleDisplayParent").GetComponent<RoleDisplay>().SetRole();
								}
						     }});

				// Promotion to "MZombieSlayer", with the same map cleanup as the other promotions.
				Client.On("11523", (InboundMessage message) =>
				     	  {
							Debug.Log("11523-Return msg: " + message.DataAsString);
							if(Client.Unsent != null && Client.Unreplied != null)
							{
								Dictionary<string, object> res = JsonConvert.DeserializeObject<Dictionary<string, object>>(message.DataAsString);
								AndroidDialogBox.showMessage("Master Zombie Slayer Promotion!", "You have become Master Zombie Slayer.");
								if(Singleton<GameManager>.instance.CurrentGame!=null) Singleton<GameManager>.instance.CurrentGame.userState.role = "MZombieSlayer";
								if(Application.loadedLevel==(int)AppScenes.Map && Singleton<GameManager>.instance.CurrentGame._id.Equals(res["game"].ToString()))
								{
									if(GameObject.Find("MapUI")!=null) 
									{
										GameObject.Find("MapUI").GetComponent<MapUI>().MissionAvailableButton.SetActive(false);
										GameObject.Find("MapUI").GetComponent<MapUI>().MissionInfoBox.SetActive(false);
										Destroy(GameObject.Find("MapUI").GetComponent<MapUI>().MissionIndicatorObjectReference);
									}
									if(GameObject.Find("RoleDisplayParent")!=null) GameObject.Find("RoleDisplayParent").GetComponent<RoleDisplay>().SetRole();
								}
						      }});

				// Mission failed: for the matching game on the Map scene, the mission button comes
				// back and the indicator is destroyed; the dialog appears in any scene.
				Client.On("11524", (InboundMessage message) =>
				          {
							Debug.Log("11524-Return msg: " + message.DataAsString);
							if(Client.Unsent != null && Client.Unreplied != null)
							{
								Dictionary<string, object> res = JsonConvert.DeserializeObject<Dictionary<string, object>>(message.DataAsString);
								if(Application.loadedLevel==(int)AppScenes.Map && Singleton<GameManager>.instance.CurrentGame._id.Equals(res["game"].ToString()))
								{
									if(GameObject.Find("MapUI")!=null) 
									{
										GameObject.Find("MapUI").GetComponent<MapUI>().MissionAvailableButton.SetActive(true);
										Destroy(GameObject.Find("MapUI").GetComponent<MapUI>().MissionIndicatorObjectReference);
									}
								}
								AndroidDialogBox.showMessage("Mission Unsuccessful!", "You've failed the mission.");
						}});

				// Mission success uses the same UI reset as 11524, only with a different dialog.
				Client.On("11525", (InboundMessage message) =>
				          {
							Debug.Log("11525-Return msg: " + message.DataAsString);
							if(Client.Unsent != null && Client.Unreplied != null)
							{
								Dictionary<string, object> res = JsonConvert.DeserializeObject<Dictionary<string, object>>(message.DataAsString);
								if(Application.loadedLevel==(int)AppScenes.Map && Singleton<GameManager>.instance.CurrentGame._id.Equals(res["game"].ToString()))
								{
									if(GameObject.Find("MapUI")!=null) 
									{
										GameObject.Find("MapUI").GetComponent<MapUI>().MissionAvailableButton.SetActive(true);
										Destroy(GameObject.Find("MapUI").GetComponent<MapUI>().MissionIndicatorObjectReference);
									}
								}
								AndroidDialogBox.showMessage("Mission Successful!", "You've successfully completed the mission.");
						}});

				// Reads the inviter's "name" from the body for the dialog text.
				Client.On("11526", (InboundMessage message) =>
				          {
							Debug.Log("11526-Return msg: " + message.DataAsString);
							if(Client.Unsent != null && Client.Unreplied != null)
							{
								Dictionary<string, object> res = JsonConvert.DeserializeObject<Dictionary<string, object>>(message.DataAsString);
								AndroidDialogBox.showMessage("Game Invitation", "You have a private game invite from "+res["name"].ToString()+". Check notifications.");
						}});

				// Notification only.
				Client.On("11527", (InboundMessage message) =>
				          {
							Debug.Log("11527-Return msg: " + message.DataAsString);
							if(Client.Unsent != null && Client.Unreplied != null)
							{
								AndroidDialogBox.showMessage("Invitation Rejection!", "A friend has rejected your invitation to your game.");
						}});
				
				// Logs the body and does nothing else.
				Client.On("11528", (InboundMessage message) =>
				          {
							Debug.Log("11528-Return msg: " + message.DataAsString);
							if(Client.Unsent != null && Client.Unreplied != null)
							{						
						}});
		});
    }

	public void MakeConnectionToAMQP()
	{
	}

	/// <summary>
	/// Sends json on routing key conectionID and gives OnSuccess or OnFailure the raw reply
	/// depending on its "success" field; message is used only for the log line. While
	/// ConnectionManager.IsConnecting is true, the call is dropped and no callback runs.
	/// </summary>
	public void SendToServer(string json, string conectionID, string message, Action<string> OnSuccess = null, Action<string> OnFailure = null)
	{
		if(!Singleton<ConnectionManager>.instance.IsConnecting)
		{
			if (Singleton<ConnectionManager>.instance.CheckConnection())
				new Request(conectionID, null, json)
				.OnReply( delegate( Request request, Reply reply ) {

					// The reply must be a JSON object with a boolean "success", or the cast below
					// throws.
					Debug.Log("~~~ Successfully "+ message +" and reply is :" + reply.DataAsString);
					
					Dictionary<string, object> res = JsonConvert.DeserializeObject<Dictionary<string, object>>(reply.DataAsString);

					var isSuccess = (bool) res["success"];
					
					if (isSuccess)
					{
						if(OnSuccess != null) OnSuccess(reply.DataAsString);
					}
					else
					{
						if(OnFailure != null) OnFailure(reply.DataAsString);
					}
				}).OnFailed( delegate (OutboundMessage msg ) {
					// The whole reconnect path sits inside this null check, so a call made without
					// OnFailure never starts a reconnect on a failed send.
					if(OnFailure != null) 
					{
						OnFailure("Response failed");
						if(Client.IsConnectedToInternet) 
						{
							if(!Singleton<ConnectionManager>.instance.IsConnecting)
							{
								// ShouldDisconnect is reset before the new LoginRequest starts.
								Client.ShouldDisconnect = false;
								if(Application.loadedLevel==(int)AppScenes.Login)
								{
									// Loaders already on screen are popped first, so only one
									// loader shows during this reconnect.
									Singleton<WidgetManager>.instance.PopAllLoaders();
									Singleton<WidgetManager>.instance.Push(WidgetNames.Loader, true);
								}
								Singleton<ConnectionManager>.instance.IsConnecting = true;
								LoginRequest(AMQPConnectionCallBack);
							}
						}
						else AndroidDialogBox.showMessage("No Internet!", "Please connect your device to internet before pursuing.");
					}
				})
				.Send();
			else
			{
				// Not-connected handling matches Login; the outer IsConnecting check already
				// ensures the inner one passes.
				if(!Client.IsConnectedToInternet)
				{
					AndroidDialogBox.showMessage("No Internet!", "Please connect your device to internet before pursuing.");
					if(OnFailure != null) OnFailure("No Internet");
				}
				else
				{
					if(OnFailure != null) OnFailure("AMQP Disconnected");
					if(!Singleton<ConnectionManager>.instance.IsConnecting)
					{
						Singleton<ConnectionManager>.instance.IsConnecting = true;
						if(Application.loadedLevel==(int)AppScenes.Login)
						{
							Singleton<WidgetManager>.instance.Push(WidgetNames.Loader, true);
						}
						IsConnectingToAMQP = true;
						LoginRequest(AMQPConnectionCallBack);
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs after LoginRequest connects during a reconnect. With a saved email in PlayerPrefs and a
	/// password held by ConnectionManager, it logs in again, and OnLoginSuccess or OnLoginFailure
	/// then clears IsConnecting. Otherwise it clears the flag and the Login-scene loaders itself.
	/// </summary>
	public void AMQPConnectionCallBack()
	{
		Debug.Log("AMQPConnectionCallBack");
		IsConnectingToAMQP = false;

		string userEmail=PlayerPrefs.GetString("email", string.Empty);
		string userPassword=Singleton<ConnectionManager>.instance.password;

		// Both values must be non-empty; an empty email or password skips the login and only ends
		// the connecting state.
		if(!string.IsNullOrEmpty(userEmail) && !string.IsNullOrEmpty(userPassword))
		{
			// Produces a JSON object with exactly two keys, "userName" and "password", the shape
			// Login sends on key "1001".
			Dictionary<string, object> loginPair = new Dictionary<string, object>();
			
			loginPair.Add("userName" ,userEmail);
			loginPair.Add("password" , userPassword);
			string jsonData = JsonConvert.SerializeObject(loginPair);
			
			Debug.Log("Login JSON prepared.");
			
			Singleton<Networking>.instance.Login(jsonData,
			                                     OnLoginSuccess,
			                                     OnLoginFailure);
		}
		else
		{
			Singleton<ConnectionManager>.instance.IsConnecting = false;
			if(Application.loadedLevel==(int)AppScenes.Login)
			{
				Singleton<WidgetManager>.instance.PopAllLoaders();
			}
		}
	}

	public void AMQPConnectionCallBack2()
	{
	} 

	/// <summary>
	/// Ends the connecting state; on the Login scene it pops the loaders and opens the dashboard
	/// only when the widget stack's top is the home widget.
	/// </summary>
	public void OnLoginSuccess(string response)
	{
		Singleton<ConnectionManager>.instance.IsConnecting = false;
		if(Application.loadedLevel==(int)AppScenes.Login)
		{
			Singleton<WidgetManager>.instance.PopAllLoaders();
			if(Singleton<WidgetManager>.instance.IfTopIsHome())
				Singleton<WidgetManager>.instance.Push(WidgetNames.DashboardUI, false);
		}
	}
	
	/// <summary>
	/// Chooses the user message from the failure text in a fixed order: substring AUTH001, then
	/// substring "Response failed!", then an exact match with the two silent strings, and otherwise
	/// an error dialog followed by quitting the app. For example, a server reply containing AUTH001
	/// anywhere in its JSON shows the wrong-credentials dialog.
	/// </summary>
	public void OnLoginFailure(string response)
	{
		Singleton<ConnectionManager>.instance.IsConnecting = false;
		if(Application.loadedLevel==(int)AppScenes.Login)
		{
			Singleton<WidgetManager>.instance.PopAllLoaders();
		}
		
		// A substring test, so the code is found anywhere in the raw reply JSON.
		if(response.Contains("AUTH001"))
		{
			AndroidDialogBox.showMessage("Wrong Credentials!","Email address or password is incorrect.");
		}
		else if(response.Contains("Response failed!"))
		{
			AndroidDialogBox.showMessage("Request Timed Out!","Please check your internet connection & try again.");
		}
		else if(response.Equals("No Internet") || response.Equals("AMQP Disconnected"))
		{
			// Login has already told the user, or is connecting again.
		}
		else
		{
			// Any failure text not matched above ends the application after showing it.
			AndroidDialogBox.showMessage("Unknown error!",response);
			Application.Quit();
		}
			
		Debug.Log("Login Failure: " + response);
	}

	public void MakeRequest(string json, string conectionID, string message, Action<string> OnSuccess = null, Action<string> OnFailure = null)
	{

	}
	
	/// <summary>
	/// Installed by LoginRequest as the client's disconnection callback; it clears IsConnecting so
	/// the next Login, RegisterNewUser or SendToServer can start a reconnect.
	/// </summary>
	private void OnDisconnection()
	{
		if(Application.loadedLevel==(int)AppScenes.Login)
		{
			Singleton<WidgetManager>.instance.PopAllLoaders();
		}
		
		Singleton<ConnectionManager>.instance.IsConnecting = false;
		Debug.Log("UNABLE TO CONNECT");
	}
	
	/// <summary>
	/// Installed by LoginRequest for a failed connect; besides clearing the connecting state and
	/// loaders like OnDisconnection, it also tells the user.
	/// </summary>
	private void onUnableToConnect()
	{
		if(Application.loadedLevel==(int)AppScenes.Login)
		{
			Singleton<WidgetManager>.instance.PopAllLoaders();
		}
		
		Singleton<ConnectionManager>.instance.IsConnecting = false;
		Debug.Log("UNABLE TO CONNECT");
		AndroidDialogBox.showMessage("Server Connection Failed!","Unable to connect to the server.");
	}
	
	/// <summary>
	/// Sends json on routing key actionID only while Enabled is true. The reply goes to OnSuccess
	/// when "success" is true; OnFailure takes no arguments and runs on a false flag, a delivery
	/// failure or any exception.
	/// </summary>
	void GeneralQuery(string debugString, string actionID, string json, Action<string> OnSuccess = null, Action OnFailure = null)
	{
		if(Enabled)
		{
			new Request(actionID, null, json)
				.OnReply( delegate( Request request, Reply reply ) {
				// The try block turns a malformed reply or a missing or non-boolean "success"
				// field into an OnFailure call instead of an exception.
				try
				{
					Debug.Log("~~~ Successfully "+ debugString +" on Server: " + reply.DataAsString);
					
					Dictionary<string, object> res = JsonConvert.DeserializeObject<Dictionary<string, object>>(reply.DataAsString);
					
					var isSuccess = (bool) res["success"];
					
					if (isSuccess)
					{
						if(OnSuccess != null) OnSuccess(reply.DataAsString);
					}
					else
					{
						if(OnFailure != null) OnFailure();
					}
				}
				catch(Exception e)
				{
					Debug.LogError("GeneralQuery "+debugString+"-Exception:  " + e.Message);
					if(OnFailure != null) OnFailure();
				}
			})
				.OnFailed( delegate (OutboundMessage message )
			           {
				// Logs the outbound message body, not a reply, because no reply arrived.
				Debug.Log("... Failed "+ debugString +" on Server: " + message.DataAsString);
				if(OnFailure != null) OnFailure();
			}).Send();
		}
		else
		{
			Debug.LogError("Networking is Disabled.");
		}
	}
}
