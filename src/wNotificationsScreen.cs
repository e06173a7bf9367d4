/*
 * Shows the game manager's notifications in an ItemList. When the array is empty, Start shows a
 * dialog and pops the screen immediately. The back button also pops the screen.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Game.UI;
using Newtonsoft.Json;

public class wNotificationsScreen : Widget
{
	[SerializeField]
	private Image NotificatonsBox;
	
	[SerializeField]
	private Button BackButton;
	public ItemList Content;
	void Awake()
	{
		BackButton.onClick.AddListener(OnBackButtonClick);
	}
	
	void OnDestroy()
	{
		BackButton.onClick.RemoveListener(OnBackButtonClick);
	}
	
	private void OnBackButtonClick()
	{
		Debug.Log("OnBackButtonClick");
		Singleton<WidgetManager>.instance.Pop(true);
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
	void Start ()
	{
		// The screen is popped in the same frame it starts, so an empty notifications array never
		// shows an empty list.
		if(Singleton<GameManager>.instance.notifications.Length == 0)
		{
			AndroidDialogBox.showMessage("No Notifications!", "There are no notifications for you at the moment.");
			
			Debug.Log("NO NOTIFICATIONS FOUND");
			Singleton<WidgetManager>.instance.Pop(true);
		}
		else
		{
			Debug.Log("NOTIFICATIONS FOUND");
			
			// The list receives an enumerable over the shared array, not a separate copy of its
			// entries.
			Content.Items = Singleton<GameManager>.instance.notifications.AsEnumerable ();
			
		}
	}
}
