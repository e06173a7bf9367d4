/*
 * Shows one pending private game invite in a list and sends the user's accept or reject answer to
 * the server. Refresh casts the bound item to Notifications and hands it to SetNotificationItem,
 * which fills the text, wires the three buttons and moves the item under the scene object named
 * NotificationItemsContainerPanel. Accept and reject both go through RespondToGameRequest, which
 * stores the choice, shows a loader and sends the invite ids with message code 30008. The success
 * handler then reads the stored choice to pick its dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Game.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class NotificationItemScript : ItemIcon 
{
    public GameObject NotificationItemsContainerPanel;
    public Button AcceptButton;
    public Button RejectButton;
    public Button ViewProfileButton;
    public Text NotificationText;
    public Notifications Notification;

    /// <summary>
    /// Holds the last choice sent (1 accept, 0 reject), because the success callback only receives
    /// the server text and needs this to choose its message.
    /// </summary>
    private int accept;

    public override void Refresh()
    {
        SetNotificationItem(item as Notifications);      
    }

    public void SetNotificationItem(Notifications notification)
    {         
        Notification = notification;
        NotificationText.text = "You have a private game invite from " + notification.name;

        AcceptButton.onClick.AddListener(() => OnAcceptButtonClicked());
        RejectButton.onClick.AddListener(() => OnRejectButtonClicked());
        ViewProfileButton.onClick.AddListener(() => OnViewProfileButtonClicked());
        // Passing false keeps the item's local position, rotation and scale under the new parent
        // instead of its world placement.
        this.transform.SetParent(GameObject.Find("NotificationItemsContainerPanel").transform, false);
    }

    private void OnAcceptButtonClicked()
    {
        RespondToGameRequest(1);
    }
    private void OnRejectButtonClicked()
    {
        RespondToGameRequest(0);
    }

    /// <summary>
    /// type is 1 for accept and 0 for reject; it is sent as "type" and kept in accept for the
    /// callback.
    /// </summary>
    private void RespondToGameRequest(int type)
    {
        accept = type;
        // lastActive true leaves the current widget visible under the loader; both callbacks pop
        // the loader before anything else.
        Singleton<WidgetManager>.instance.Push(WidgetNames.Loader, true);
        Dictionary<string, object> activeGamePair = new Dictionary<string, object>();
        activeGamePair.Add("gameId", Notification.gameID);
        activeGamePair.Add("invitedBy", Notification.notificationBy);
        activeGamePair.Add("notificationId", Notification.notification_Id);
        activeGamePair.Add("type", type);
        string response = JsonConvert.SerializeObject(activeGamePair);

        Singleton<Networking>.instance.SendToServer(response,"30008", "", OnGameRequestResponseSuccess, OnGameRequestResponseFailure);          
    }

    private void OnGameRequestResponseSuccess(string response)
    {
        Singleton<WidgetManager>.instance.Pop();
        if(accept == 1)
        {
            // Destroys stacked widgets from the top until one whose name contains DashboardUI,
            // which is then shown.
            Singleton<WidgetManager>.instance.UnWindStackTillGameObject("DashboardUI");
            AndroidDialogBox.showMessage("Invitation Accepted!", "Check your list of active games!");
        }
        else
        {
            Singleton<WidgetManager>.instance.UnWindStackTillGameObject("DashboardUI");
            AndroidDialogBox.showMessage("Invitation Rejected!", "Game Invitation rejected successfully.");
        }
    }

    private void OnGameRequestResponseFailure(string response)
    {
        Singleton<WidgetManager>.instance.Pop();
        // For these two connection texts the loader is popped and nothing is shown; any other text
        // appears as is in the error dialog.
        if (response.Equals("No Internet") || response.Equals("AMQP Disconnected"))
        {
            return;
        }
        AndroidDialogBox.showMessage("Error!", response);
    }

    private void OnViewProfileButtonClicked()
    {

    }
}
