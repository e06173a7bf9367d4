/*
 * Drives the status screens through clicks after registering: the personal profile and Facebook
 * linking, password reset, safe house creation and purchase, privacy, stats and coins, and the
 * rewards screen with the loader's time limit. Most actions return to the dashboard, so
 * OpenPersonal is called again before each step that needs the personal screen. Operator writes
 * account data directly so that stats and coins have known values to check.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StatusTests : GameTest
{
	private static void OpenPersonal()
	{
		Do("click StatusButton", "click PersonalButton");
		Until(() => Top == WidgetNames.PersonalUI);
	}

	[Fact]
	public void PersonalShowsTheProfileAndLinksTheFacebookProfile()
	{
		Register("zara@example.com");
		OpenPersonal();
		Assert.Equal("Zara", Shown<Text>("NameText").text);
		Assert.Equal("zara@example.com", Shown<Text>("EmailAddressText").text);
		Assert.Equal("Zed", Shown<Text>("AreaText").text);
		Do("click FacebookProfileButton");
		Said("FB Profile Unlinked");
		Do("click EditProfileButton", "click NoButton");
		Assert.Equal(WidgetNames.DashboardUI, Top);
		// The invite screen is visited once before linking. The social tests likewise open it
		// before FacebookID reads 100, and the later link succeeds.
		Do("click PrivateGameButton", "click InviteFriendsButton");
		Until(() => Top == WidgetNames.InviteFriendsUI);
		Do("click BackButton", "click BackButton");
		OpenPersonal();
		Do("click EditProfileButton", "click YesButton");
		Said("Facebook ID linked successfully!");
		OpenPersonal();
		Do("click FacebookProfileButton");
		Assert.Contains("[url] https://www.facebook.com/100", Output.ToString());
	}

	[Fact]
	public void ResetPasswordChecksFieldsAndTheCurrentPassword()
	{
		Register("zara@example.com");
		OpenPersonal();
		Do("click ResetPasswordButton", "click SaveButton");
		Assert.Equal("Please fill all the fields first!", Said("Empty Field(s)!"));
		Do("type CurrentPasswordField wrong", "type NewPasswordField fresh2", "type ConfirmPasswordField fresh3", "click SaveButton");
		Said("Ivalid Entries!");
		Do("type ConfirmPasswordField fresh2", "click SaveButton");
		Assert.Equal("Wrong current password entered.", Said("Password Reset Failure!"));
		Do("click CancelButton", "click ResetPasswordButton", "type CurrentPasswordField secret1", "type NewPasswordField fresh2", "type ConfirmPasswordField fresh2", "click SaveButton");
		Said("Password Reset Success!");
		Assert.Equal(WidgetNames.DashboardUI, Top);
		// A separate client's call with the new password must report success, which checks that
		// the reset took effect on the server and not only on screen.
		using (OtherPlayer again = new OtherPlayer())
			Assert.True((bool)again.Call("1001", new { userName = "zara@example.com", password = "fresh2" })["success"]);
	}

	[Fact]
	public void SafeHousesHomeAndAwayThenPurchaseUntilGoldRunsOut()
	{
		Register("zara@example.com");
		OpenPersonal();
		Do("click CreateSafehouse1Button");
		Assert.Equal("Safe House created successfully.", Said("Success!"));
		OpenPersonal();
		Do("click CreateSafehouse2Button");
		Said("Success!");
		OpenPersonal();
		// The first press of each safe house button creates it directly, and a second press opens
		// PurchaseSafeHouseUI. There, one purchase succeeds and the next fails for lack of coins,
		// while SafeHouseToPurchase stays Away.
		Do("click CreateSafehouse1Button");
		Until(() => Top == WidgetNames.PurchaseSafeHouseUI);
		Do("click YesButton");
		Assert.Equal("New Safe House created successfully.", Said("Success!"));
		OpenPersonal();
		Do("click CreateSafehouse2Button");
		Until(() => Top == WidgetNames.PurchaseSafeHouseUI);
		Do("click NoButton");
		Assert.Equal(WidgetNames.DashboardUI, Top);
		OpenPersonal();
		Do("click CreateSafehouse2Button");
		Until(() => Top == WidgetNames.PurchaseSafeHouseUI);
		Do("click YesButton");
		Assert.Equal("You do not have enough coins to purchase a new Safe House.", Said("Not enough coins!"));
		Assert.Equal("Away", Singleton<GameManager>.instance.SafeHouseToPurchase);
	}

	[Fact]
	public void PrivacyStatsAndCoins()
	{
		Register("zara@example.com");
		Do("click StatusButton", "click PrivacyButton", "click CancelButton", "click PrivacyButton", "click NobodyButton");
		Said("Privacy Change Success!");
		Do("click StatusButton", "click PrivacyButton", "click FriendsOnlyButton");
		Said("Privacy Change Success!");
		// Operator sets gold and stats on the account. The FriendsOnly choice just made shows in
		// Output as privacy 2, and the stats screen shows values derived from these numbers, such
		// as 4 missions completed.
		Operator("set", "zara@example.com", "{\"gold\":500,\"stats\":{\"totalTimeSurvived\":450000,\"humanInfected\":25,\"zombieSlayersInfected\":7,\"missionsCompleted\":4}}");
		Assert.Contains("privacy 2", Output.ToString());
		Do("click StatusButton", "click StatsButton");
		Until(() => Top == WidgetNames.StatsUI);
		Player.Frame(0.02f);
		Assert.Equal("Level: 3", Shown<Text>("TotalTimeSurvivedText").text);
		Assert.Equal("Level: 5", Shown<Text>("LevelText").text);
		Assert.Equal("Missions Completed:\n4", Shown<Text>("MissionsCompletedText").text);
		Do("click CoinsRemainingButton");
		Assert.Equal("Remaining Coins amount is: 500", Said("Remaining Coins!"));
		Do("click CancelButton");
		Assert.Equal(WidgetNames.StatusUI, Top);
	}

	[Fact]
	public void RewardsOpenAndCloseAndTheLoaderLeavesAfterEighteenSeconds()
	{
		Register("zara@example.com");
		Do("click RewardsButton", "click ScoreConversionButton", "click ReloadButton");
		Assert.Equal(WidgetNames.RewardsUI, Top);
		Do("click BackButton");
		Assert.Equal(WidgetNames.DashboardUI, Top);
		Singleton<WidgetManager>.instance.Push(WidgetNames.Loader, true);
		Singleton<ConnectionManager>.instance.IsConnecting = true;
		Player.Frame(0.02f);
		// Worked timing: 0.02 + 17.5 s leaves the loader on top at 17.52 s. Another 0.6 s reaches
		// 18.12 s, and one further frame shows the dashboard with IsConnecting cleared.
		Player.Frame(17.5f);
		Assert.Equal(WidgetNames.Loader, Top);
		Player.Frame(0.6f);
		Player.Frame(0.02f);
		Assert.Equal(WidgetNames.DashboardUI, Top);
		Assert.False(Singleton<ConnectionManager>.instance.IsConnecting);
	}
}
