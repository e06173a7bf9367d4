/*
 * Builds a friend-invite list and sends the invites. Start pushes a loader and asks the Facebook
 * Graph API for the user's friends. APICallback stores each friend's id and name in `friend` and
 * sends only the ids to the server. OnRetrieveFriendsSuccess turns the ids the server returns into
 * stacked rows, each GameObject named after its friend id. Sending walks those rows, makes one
 * request per checked toggle and tracks outstanding replies in `count`; the last reply leaves the
 * screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using Facebook.Unity;

public class wInviteFriendsScreen : Widget
{
	[SerializeField]
	private Toggle SelectAllToggle;
	
	[SerializeField]
	private Button SendInvitesButton;
	
	[SerializeField]
	private Button BackButton;
	
	[SerializeField]
	private GameObject FriendItemsContainerPanel;
	
	[SerializeField]
	private GameObject FriendItemPrefab;
	
	[SerializeField]
	private CanvasGroup canvasGroup;
	
	/// <summary>
	/// Static, so every instance shares it; it is read into every invite request built in
	/// OnSendInvitesButtonClick.
	/// </summary>
	public static string GameID;
	/// <summary>
	/// Invite requests still awaiting a reply: raised once per checked row, lowered by both invite
	/// callbacks, and navigation happens when it returns to zero.
	/// </summary>
	private int count;
	/// <summary>
	/// Counts Graph API failures for the retry check in APICallback.
	/// </summary>
	private int apiRetries;
	private bool AtleastOneFriendInvited;
	
	/// <summary>
	/// Maps a Facebook friend id to its display name; filled by APICallback and looked up when
	/// building rows.
	/// </summary>
	private Dictionary<string, string> friend;
	void Awake()
	{
		SendInvitesButton.onClick.AddListener(OnSendInvitesButtonClick);
		BackButton.onClick.AddListener(OnBackButtonClick);
	}
	
	void OnDestroy()
	{
		SendInvitesButton.onClick.RemoveListener(OnSendInvitesButtonClick);
		BackButton.onClick.RemoveListener(OnBackButtonClick);
	}
	
	private void OnSendInvitesButtonClick()
	{
		Debug.Log("OnSendInvitesButtonClick");
		// The loader goes up before anything is sent; each exit path below or an invite callback
		// unwinds past it.
		Singleton<WidgetManager>.instance.Push (WidgetNames.Loader, true);
		AtleastOneFriendInvited = false;
		if(FriendItemsContainerPanel.transform.childCount>0)
		{
			foreach(Transform childObject in FriendItemsContainerPanel.transform)
			{
				// The row's GameObject name holds the friend id set in OnRetrieveFriendsSuccess,
				// and that id is what goes out as fbEmail.
				if(childObject.GetComponentInChildren <Toggle>().isOn)
				{
					AtleastOneFriendInvited = true;
					count++;
					Dictionary<string, object> json = new Dictionary<string, object>();
					json.Add("fbEmail", childObject.name);
					json.Add("gameID", GameID);
					var data = JsonConvert.SerializeObject(json);
					Debug.Log("Login JSON: " + data);
					Singleton<Networking>.instance.SendToServer (data, "11520", string.Empty, OnSendInviteSuccess, OnSendInviteFailure);
				}
			}
			// With no row checked no request is sent and no callback will fire, so the screen must
			// be left here or the loader would stay up.
			if(!AtleastOneFriendInvited)
			{
				Singleton<WidgetManager>.instance.UnWindStackTillGameObject ("DashboardUI");
			}
		}
		else
		{
			Singleton<WidgetManager>.instance.UnWindStackTillGameObject ("DashboardUI");
		}
	}
	
	void OnSendInviteSuccess (string response)
	{
		count--;
		
		// Only the last reply navigates: with three checked rows, count goes 3, 2, 1, 0 and the
		// unwind happens on the third reply in whatever order they arrive.
		if (count == 0) 
		{
			Singleton<WidgetManager>.instance.UnWindStackTillGameObject ("DashboardUI");
		}
		Debug.Log ("Invite Success Response: " + response);
	}
	void OnSendInviteFailure (string response)
	{
		// The two connection-status strings get no dialog; any other failure text is shown to the
		// user.
		if (response.Equals ("No Internet") || response.Equals ("AMQP Disconnected")) {
		} else {
			AndroidDialogBox.showMessage ("Send Invite Failure", response);
		}
		count--;
		// When the final outstanding reply is a failure, the named scene is loaded instead of
		// unwinding to the dashboard.
		if (count == 0) 
		{
			Application.LoadLevel ("MapNav_2D_Demo");
		}
		Debug.Log ("Invite Failure Response: " + response);
	}
	
	private void RetrieveFriends()
	{
		// Asks for the id and friends fields; the reply, or the error, arrives in APICallback.
		FB.API ("/me?fields=id,friends", HttpMethod.GET, APICallback);
	}
	
	private void APICallback(IGraphResult result)
	{
		if(result.Error != null)
		{
			MonoBehaviour.print ("API Callback failure");
			MonoBehaviour.print (result.Error);
			// The post-increment compares the old value, so failures seen at 0, 1 and 2 retry and
			// the fourth failure is reported.
			if(apiRetries++ < 3)
				FB.API ("/me?fields=id,friends", HttpMethod.GET, APICallback);
			else
				OnRetrieveFriendsFailure (result.Error);
		}
		else
		{
			MonoBehaviour.print ("API Callback success");
			List<object> list = new List<object> ();
			object temp;
			
			if (result.ResultDictionary.TryGetValue("friends", out temp)) 
			{
				MonoBehaviour.print(result.RawResult);
				// The casts expect friends.data to be a list of dictionaries with string id and
				// name entries; any other shape throws here.
				list = (List<object>)((Dictionary <string, object>)temp) ["data"]; 
				
				if(list.Count>0)
				{
					MonoBehaviour.print ("more than 1 friend found success");
					var fbIds = new string [list.Count];
					int i = 0;
					friend = new Dictionary<string, string>();
					foreach (object facebookFriend in list) 
					{
						var name = (Dictionary <string, object>)facebookFriend;
						// Dictionary.Add throws if the same id appears twice in the list.
						friend.Add((string)name["id"], (string)name["name"]);
						fbIds[i] = (string)name["id"];
						i++;
					}
					
					Dictionary<string, object> json = new Dictionary<string, object>();
					json.Add("fbIds", fbIds);
					var data = JsonConvert.SerializeObject(json);
					// Only the ids go to the server; its reply decides which of these friends get
					// rows.
					Singleton<Networking>.instance.SendToServer (data, "1013", string.Empty, OnRetrieveFriendsSuccess, OnRetrieveFriendsFailure);
				}
				else
				{
					AndroidDialogBox.showMessage("No Friends!", "None of your facebook friends have started playing the game yet.");
					Singleton<WidgetManager>.instance.PopAllLoaders ();
				}
				
			}
			else
			{
				// A result without a friends key just removes the loader and leaves the list
				// empty.
				Singleton<WidgetManager>.instance.PopAllLoaders ();
			}
		}
	}
	
	public void OnRetrieveFriendsSuccess (string response)
	{
		var resp = JsonConvert.DeserializeObject <Friends> (response);
		float distance = 0;
		if (resp.fbIds.Length > 0) 
		{
			foreach (string friendId in resp.fbIds) 
			{
				string friendName = string.Empty;
				// Ids the server returns that were not in the Graph reply get a dialog instead of
				// a row.
				if(friend.TryGetValue(friendId, out friendName))
				{
					GameObject friendGo = Instantiate (FriendItemPrefab, Vector3.zero, Quaternion.identity) as GameObject;
					friendGo.GetComponentInChildren <Text>().text = friendName;
					friendGo.transform.SetParent (FriendItemsContainerPanel.transform, false);
					// Each row is moved down by the total height of the rows before it: with
					// 80-unit rows the offsets are 0, -80, -160.
					friendGo.transform.localPosition = new Vector3 (friendGo.transform.localPosition.x, 
						friendGo.transform.localPosition.y + distance , friendGo.transform.localPosition.z);
					friendGo.name = friendId;
					distance -= friendGo.GetComponent<RectTransform>().GetHeight();
				}
				else
				{
					AndroidDialogBox.showMessage ("Key not found!", friendId);
				}
			}
		} 
		else 
		{
			AndroidDialogBox.showMessage("No Friends!", "None of your facebook friends have started playing the game yet.");
		}
		// The loader is removed whether rows were built or the no-friends dialog was shown.
		Singleton<WidgetManager>.instance.PopAllLoaders ();
	}
	
	public void OnRetrieveFriendsFailure (string response)
	{
		Singleton<WidgetManager>.instance.PopAllLoaders ();
		// The loader is removed first, so even the silent connection-status cases do not leave it
		// up.
		if(response.Equals("No Internet") || response.Equals("AMQP Disconnected"))
		{
			return;
		}
		AndroidDialogBox.showMessage ("Friends received failure", response);
	}
	private void OnBackButtonClick()
	{
		Debug.Log("OnBackButtonClick Called");
		Singleton<WidgetManager>.instance.Pop(true);
	}
	
	public void OnSelectAllToggleClick ()
	{
		Debug.Log ("OnSelectAllToggleClick");
		// Every row toggle is forced to match the select-all toggle.
		if(SelectAllToggle.isOn)
		{
			foreach(Transform childObject in FriendItemsContainerPanel.transform)
			{
				childObject.GetComponentInChildren <Toggle>().isOn = true;
			}
		}
		else
		{
			foreach(Transform childObject in FriendItemsContainerPanel.transform)
			{
				childObject.GetComponentInChildren <Toggle>().isOn = false;
			}
		}
	}
	public override void Init ()
	{
	
	}
	
	public override void Reset ()
	{
	
	}
	
	public override void UpdateWidget ()
	{
	
	}
	void Start()
	{
		// The loader pushed here is removed by whichever path the friend retrieval ends on.
		Singleton<WidgetManager>.instance.Push (WidgetNames.Loader, true);
		RetrieveFriends();
	}
}
