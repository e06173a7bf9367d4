/*
 * Checks the Facebook social flows: listing friends who also play and inviting them, the popups
 * when the friend list is empty or nobody is signed in, and linking the Facebook ID so that
 * private invites arrive as notifications that can be accepted or rejected. A second account
 * driven by OtherPlayer plays the friend, sending requests by code and reading the pushes it
 * receives.
 */
using System;
using System.Linq;
using Facebook.Unity;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SocialTests : GameTest
{
	/// <summary>
	/// Registers the account and fails the test if the success flag is false. It then sends request
	/// 1008 with the Facebook ID as fbEmail and force set to 1. The caller must dispose the
	/// returned client, as each test does with using.
	/// </summary>
	private static OtherPlayer Friend(string name, string facebookId)
	{
		OtherPlayer friend = new OtherPlayer();
		Assert.True((bool)friend.Call("1000", new { userName = name + "@example.com", password = "pw", firstName = name, lastName = "X" })["success"]);
		friend.Call("1008", new { fbEmail = facebookId, force = 1 });
		return friend;
	}

	[Fact]
	public void InvitingListsFriendsWhoPlayAndReachesThem()
	{
		using (OtherPlayer bob = Friend("Bob", "200"))
		{
			Register("zara@example.com");
			Do("click PrivateGameButton", "click InviteFriendsButton");
			// Only the friend tied to ID 200 should be listed, since 300 belongs to no account in
			// this test.
			Until(() => Top == WidgetNames.InviteFriendsUI && Shown<Toggle>("200") != null);
			Assert.Null(Shown<Toggle>("300"));
			Assert.Equal("Bob", Shown<Text>("200").text);
			Assert.Equal("100", Singleton<GameManager>.instance.FacebookID);
			Do("click BackButton", "type RealNameField Night Run", "type VirtualHumansField 2", "click StartGameButton");
			Until(() => Top == WidgetNames.InviteFriendsUI && Shown<Toggle>("200") != null);
			Do("toggle SelectAllToggle on");
			Assert.True(Shown<Toggle>("200").isOn);
			Do("click SendInvitesButton");
			Until(() => Top == WidgetNames.DashboardUI);
			// Sending invites reaches the friend in two ways: as a push carrying the inviter's
			// name, and as a stored notification whose gameID is the game just started.
			Assert.Equal("Zara", (string)bob.Pushed("11526")["name"]);
			JToken invitation = bob.Call("1101", new { })["gameState"]["notifications"][0];
			Assert.Equal(Game._id, (string)invitation["gameID"]);
		}
	}

	[Fact]
	public void InvitingWithNoFriendsOrNoSignInClosesTheLoader()
	{
		// An empty FB_FRIENDS gives the No Friends popup and leaves the invite screen on top.
		// Clearing the access token and FB_USER_ID afterwards makes the friend request fail
		// instead.
		Environment.SetEnvironmentVariable("FB_FRIENDS", "");
		Register("zara@example.com");
		Do("click PrivateGameButton", "click InviteFriendsButton");
		Said("No Friends!", 5);
		Player.Frame(0.02f);
		Assert.Equal(WidgetNames.InviteFriendsUI, Top);
		Do("click BackButton");
		AccessToken.CurrentAccessToken = null;
		Environment.SetEnvironmentVariable("FB_USER_ID", "");
		Do("type RealNameField Night Run", "type VirtualHumansField 2", "click StartGameButton");
		Assert.Equal("Nobody is logged in", Said("Friends received failure", 5));
		Assert.Equal(WidgetNames.InviteFriendsUI, Top);
	}

	[Fact]
	public void NotificationsAcceptJoinsRejectTellsTheInviterAndBackReturns()
	{
		using (OtherPlayer alice = Friend("Alice", "300"))
		{
			Register("zara@example.com");
			Do("click PrivateGameButton", "click InviteFriendsButton");
			Until(() => Singleton<GameManager>.instance.FacebookID == "100" && Top == WidgetNames.InviteFriendsUI);
			Do("click BackButton", "click BackButton", "click StatusButton", "click PersonalButton");
			Until(() => Top == WidgetNames.PersonalUI);
			Do("click EditProfileButton", "click YesButton");
			Said("Facebook ID linked successfully!");
			Assert.Equal(1, PlayerPrefs.GetInt("SetFacebookID"));
			Assert.Equal(WidgetNames.DashboardUI, Top);

			string first = (string)alice.Call("3000", new { gameName = "Alice Run", gameType = 2, gameDuration = 3, latitude = 31.4, longitude = 74.3, bots = 0 })["game"]["_id"];
			alice.Call("11520", new { fbEmail = "100", gameID = first });
			Assert.Equal("You have a private game invite from Alice. Check notifications.", Said("Game Invitation"));
			Do("click NotificationsButton");
			// The first click finds no notifications, so the test waits until one has arrived
			// before clicking again to act on it.
			Said("No Notifications!");
			Until(() => Singleton<GameManager>.instance.notifications.Length == 1);
			Do("click NotificationsButton", "click AcceptButton");
			Assert.Equal("Check your list of active games!", Said("Invitation Accepted!"));
			Until(() => Shown<Button>(first) != null);

			string second = (string)alice.Call("3000", new { gameName = "Alice Again", gameType = 2, gameDuration = 3, latitude = 31.4, longitude = 74.3, bots = 0 })["game"]["_id"];
			alice.Call("11520", new { fbEmail = "100", gameID = second });
			Said("Game Invitation");
			Do("click NotificationsButton");
			Said("No Notifications!");
			Until(() => Singleton<GameManager>.instance.notifications.Length == 1);
			Do("click NotificationsButton");
			Assert.Equal("You have a private game invite from Alice", Shown<Text>("NotificationText").text);
			Do("click BackButton");
			Assert.Equal(WidgetNames.DashboardUI, Top);
			// Rejecting sends a push to the inviter, clears the notification and adds no button
			// for the rejected game.
			Do("click NotificationsButton", "click RejectButton");
			Said("Invitation Rejected!");
			alice.Pushed("11527");
			Until(() => Singleton<GameManager>.instance.notifications.Length == 0);
			Assert.Null(Shown<Button>(second));
		}
	}
}
