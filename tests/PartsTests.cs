/*
 * Drives single UI scripts and the widget stack directly from code rather than through clicks on
 * the running app. Panel builds a script component with its public Text fields filled by
 * reflection, so the login and registration scripts run without a scene. The item list, popup and
 * widget manager tests then read child counts, the centre item, texts and stack contents, stepping
 * Player.Frame first where a change is only expected after a frame.
 */
using System.Collections.Generic;
using Game.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PartsTests : GameTest
{
	/// <summary>
	/// Each name must equal a public field of T that accepts a Text. GetField returns null for an
	/// unknown or non-public name, and SetValue then throws, so a typo fails the test at once
	/// instead of leaving a field empty.
	/// </summary>
	private static T Panel<T>(params string[] texts) where T : MonoBehaviour
	{
		T panel = new GameObject(typeof(T).Name).AddComponent<T>();
		foreach (string name in texts)
		{
			Text text = new GameObject(name).AddComponent<Text>();
			panel.GetType().GetField(name).SetValue(panel, text);
		}
		return panel;
	}

	[Fact]
	public void LoginScriptAndRegisterationScriptPanelsSwitchToTheDashboard()
	{
		RegisterationScript registeration = Panel<RegisterationScript>("NickName", "RealName", "EmailAddress", "Password", "ConfirmPassword");
		registeration.EmailAddress.text = "zara@example.com";
		registeration.Password.text = "secret1";
		registeration.ConfirmPassword.text = "secret2";
		registeration.RegisterationUI = new GameObject("RegisterationPanel");
		registeration.DashboardUI = new GameObject("DashboardPanel");
		registeration.DashboardUI.SetActive(false);
		registeration.OnRegisterationClick();
		Assert.Equal("Password and Confirm Password fields do not match!", Said("Invalid Entries!"));
		registeration.ConfirmPassword.text = "secret1";
		registeration.OnRegisterationClick();
		// This is polled with Until rather than asserted, since nothing requires the swap to the
		// dashboard to be done when OnRegisterationClick returns.
		Until(() => registeration.DashboardUI.activeSelf);
		Assert.False(registeration.RegisterationUI.activeSelf);

		LoginScript login = Panel<LoginScript>("EmailText", "PasswordText");
		login.EmailText.text = "zara@example.com";
		login.PasswordText.text = "secret1";
		login.LoginUI = new GameObject("LoginPanel");
		login.DashboardUI = new GameObject("DashboardPanel2");
		login.DashboardUI.SetActive(false);
		login.OnLoginClick();
		Until(() => login.DashboardUI.activeSelf);
		Assert.False(login.LoginUI.activeSelf);
	}

	[Fact]
	public void ItemListBuildsAddsRemovesAndFindsTheCentre()
	{
		ItemList list = new GameObject("List").AddComponent<ItemList>();
		list.gameObject.AddComponent<ScrollContent>();
		list.Prefab = ((GameObject)Resources.Load("prefabs/GameItem")).GetComponent<GameItemScript>();
		List<Games> games = new List<Games>();
		for (int i = 0; i < 4; i++)
			games.Add(new Games { _id = "g" + i, gameName = "Game " + i });
		list.Items = games;
		Player.Frame(0.02f);
		Assert.Equal(4, list.transform.childCount);
		// Items are named by their _id. With 4 items the centre is g1 (index 1), and with 5 it is
		// g2 (index 2), matching (count - 1) / 2 in integer division.
		Assert.Equal("g1", ((GameObject)list.GetCenter()).name);
		GameObject extra = Object.Instantiate((GameObject)Resources.Load("prefabs/GameItem"));
		list.AddItem(extra, new Games { _id = "g4", gameName = "Game 4" });
		Assert.Equal("g2", ((GameObject)list.GetCenter()).name);
		Assert.Equal("Game 4", extra.GetComponentInChildren<Text>().text);
		// Removing one of the five items gives 4 children after a frame. Reassigning Items with
		// one game then leaves one object and one child with no frame step, so setting Items
		// replaces earlier children.
		list.RemoveItem(list.PrefabObjects[0]);
		Player.Frame(0.02f);
		Assert.Equal(4, list.transform.childCount);
		list.Items = games.GetRange(0, 1);
		Assert.Equal(1, list.PrefabObjects.Count);
		Assert.Equal(1, list.transform.childCount);
	}

	[Fact]
	public void PopupShowsItsTextAndGoes()
	{
		GameObject popup = Object.Instantiate((GameObject)Resources.Load("prefabs/Popup"));
		popup.GetComponent<Popup>().SetText("Hello");
		Assert.Equal("Hello", popup.GetComponentInChildren<Text>().text);
		popup.GetComponent<Popup>().DestroyPopup();
		Player.Frame(0.02f);
		// Unity's overloaded == reports a destroyed object as null, so this passes once the popup
		// has been destroyed during the stepped frame.
		Assert.True(popup == null);
	}

	[Fact]
	public void TestScriptReloadsSceneZeroAndStartTestRebuildsTheStack()
	{
		Register("zara@example.com");
		new GameObject("Test").AddComponent<TestScript>().FUCKME();
		Until(() => Shown<Button>("StatusButton") != null && Singleton<WidgetManager>.instance.m_stack.Count == 2);
		Assert.Equal(WidgetNames.HomeUI, Singleton<WidgetManager>.instance.m_stack[1].Name);
		Assert.True(Connected);
	}

	[Fact]
	public void PingManagerSendsTheLocationAndLogsInAgain()
	{
		Register("zara@example.com");
		Input.location.SetPosition(40f, 10f);
		Singleton<PingManager>.instance.SendPing();
		Until(() => AMQP.Client.Unreplied.Count == 0);
		Do("click SinglePlayerGameButton", "type VirtualHumansField 0", "click StartGameButton");
		Until(() => Game != null);
		using (OtherPlayer zara = new OtherPlayer())
		{
			zara.Call("1001", new { userName = "zara@example.com", password = "secret1" });
			Assert.InRange((double)zara.Call("30017", new { gameID = Game._id })["lat"], 39.9, 40.1);
		}
		// The three callback calls cover three cases: a reconnect with the stored password, a
		// wrong password, and a null password while IsConnecting is set, which must leave
		// IsConnecting cleared.
		Singleton<PingManager>.instance.AMQPConnectionCallBack();
		Said("Successfully Reconnected!");
		Singleton<ConnectionManager>.instance.password = "wrong";
		Singleton<PingManager>.instance.AMQPConnectionCallBack();
		Assert.Equal("Email address or password is incorrect.", Said("Wrong Credentials!"));
		Singleton<ConnectionManager>.instance.password = null;
		Singleton<ConnectionManager>.instance.IsConnecting = true;
		Singleton<PingManager>.instance.AMQPConnectionCallBack();
		Assert.False(Singleton<ConnectionManager>.instance.IsConnecting);
	}

	[Fact]
	public void LocationOffOrFailingStopsWhatNeedsIt()
	{
		Register("zara@example.com");
		Do("location off", "click PublicGameButton", "click StartGameButton");
		Assert.Equal("Please enable your location services.", Said("Error"));
		Do("location fail", "click StartGameButton");
		Assert.Equal("Unable to determine device location", Said("Error"));
		Input.location.startSeconds = 0.2f;
		Do("location 31.5 74.3", "click StartGameButton");
		Until(() => Game != null);
	}

	[Fact]
	public void WidgetManagerStackRules()
	{
		WidgetManager widgets = Singleton<WidgetManager>.instance;
		Assert.True(widgets.IfTopIsHome());
		widgets.Push(WidgetNames.LoginUI);
		// LoginUI on top still counts as home here. Only after DashboardUI is pushed does
		// IfTopIsHome turn false.
		Assert.True(widgets.IfTopIsHome());
		widgets.Push(WidgetNames.DashboardUI);
		Assert.False(widgets.IfTopIsHome());
		widgets.Push(WidgetNames.StatusUI);
		widgets.Push(WidgetNames.Loader, true);
		widgets.Push(WidgetNames.Loader, true);
		widgets.PopAllLoaders();
		Assert.Equal(WidgetNames.StatusUI, Top);
		widgets.Push(WidgetNames.PrivacySettingsUI);
		widgets.Push(WidgetNames.Loader, true);
		// Worked case: the stack is HomeUI, LoginUI, DashboardUI, StatusUI, PrivacySettingsUI,
		// Loader. Unwinding to DashboardUI removes the last three, leaving 3 entries with the
		// bottom widget active.
		widgets.UnWindStackTillGameObject("DashboardUI");
		Assert.Equal(WidgetNames.DashboardUI, Top);
		Assert.True(widgets.m_stack[0].gameObject.activeSelf);
		Assert.Equal(3, widgets.m_stack.Count);
		widgets.Pop();
		Assert.True(widgets.m_stack[0].gameObject.activeSelf);
		Assert.Equal(WidgetNames.LoginUI, Top);
		// Pop() leaves the remaining bottom widget active, but Pop(false) leaves it inactive.
		widgets.Pop(false);
		Assert.False(widgets.m_stack[0].gameObject.activeSelf);
		// A name that is not on the stack unwinds everything. Pop and PopAllLoaders on the empty
		// stack are then expected to return without throwing.
		widgets.UnWindStackTillGameObject("StatsUI");
		Assert.Empty(widgets.m_stack);
		widgets.Pop();
		widgets.PopAllLoaders();
		widgets.Push(WidgetNames.HomeUI);
		widgets.Push(WidgetNames.LoginUI);
		widgets.UnWindStack();
		Player.Frame(0.02f);
		Assert.Empty(widgets.m_stack);
	}
}
