using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameCreationTests : GameTest
{
	[Fact]
	public void PublicGameForSevenDaysAndNoSecondOneNearby()
	{
		Register("zara@example.com");
		Do("click PublicGameButton", "slide slider 1");
		Assert.Equal("7 days", Shown<Text>("HandleText").text);
		Do("click StartGameButton");
		Until(() => Game != null && Top == WidgetNames.DashboardUI);
		Assert.Equal(7, Game.gameDuration);
		Assert.Equal(1, Game.gameType);
		Do("click PublicGameButton", "click StartGameButton");
		Assert.Equal("Public game already exists in your area.", Said("Game Creation Failure!"));
		Assert.Equal(WidgetNames.PublicGameUI, Top);
	}

	[Fact]
	public void PrivateGameChecksItsFieldsThenOpensInvites()
	{
		Register("zara@example.com");
		Do("click PrivateGameButton", "type RealNameField Night Run", "click StartGameButton");
		Said("Empty Field(s)!");
		foreach (string bots in new[] { "x", "-1", "51" })
		{
			Do("type VirtualHumansField " + bots, "click StartGameButton");
			Assert.Equal("Please give a value between 0 to 50.", Said("Wrong Virtual Humanz value"));
		}
		Do("type VirtualHumansField 50", "slide Slider2 1");
		Assert.Equal("No", Shown<Text>("Handle2Text").text);
		Do("click StartGameButton");
		Until(() => Game != null && Singleton<WidgetManager>.instance.m_stack.Any(w => w.Name == WidgetNames.InviteFriendsUI));
		Assert.Equal("Night Run", Game.gameName);
		Assert.Equal(3, Game.gameDuration);
		Assert.Equal(Game._id, wInviteFriendsScreen.GameID);
	}

	[Fact]
	public void SinglePlayerGameChecksBotsAndKeepsSixGamesAtMost()
	{
		Register("zara@example.com");
		Do("click SinglePlayerGameButton", "click StartGameButton");
		Said("Empty Field(s)!");
		foreach (string bots in new[] { "many", "-1", "51" })
		{
			Do("type VirtualHumansField " + bots, "click StartGameButton");
			Assert.Equal("Please give a value between 0 to 50.", Said("Wrong Virtual Humanz value"));
		}
		for (int i = 0; i < 6; i++)
		{
			Do("type VirtualHumansField 0", "click StartGameButton");
			Until(() => Top == WidgetNames.DashboardUI);
			Do("click SinglePlayerGameButton");
		}
		Until(() => Singleton<GameManager>.instance.GamesInProgress.Length == 6);
		Do("type VirtualHumansField 0", "click StartGameButton");
		Assert.Equal("You cannot join more than 6 games at a time.", Said("Game Creation Failure!"));
	}

	[Fact]
	public void HotzoneRingsThePlayerAndGoesHome()
	{
		Register("zara@example.com");
		Do("click PublicGameButton", "click ShowMyHotZoneButton");
		Until(() => Application.loadedLevel == (int)AppScenes.Map);
		Until(() => Shown<Image>("RedDot(Clone)") != null);
		Player.Frame(0.02f);
		Assert.Equal("Zoom out to see the complete hotzone.", AndroidDialogBox.LastToast);
		Assert.Null(GameObject.Find("MapUI"));
		SetGeolocation[] dots = Object.FindObjectsOfType<SetGeolocation>();
		Assert.Equal(360, dots.Length);
		Assert.All(dots, dot => Assert.InRange(new Vector2(dot.transform.position.x, dot.transform.position.z).magnitude, 4950f, 5050f));
		Assert.All(Object.FindObjectsOfType<GetDistance>(), line => Assert.InRange(line.distance, 4950f, 5050f));
		Do("click HotZoneHomeButton");
		Until(() => Application.loadedLevel == (int)AppScenes.Login && Top == WidgetNames.DashboardUI);
		Assert.False(Singleton<GameManager>.instance.ShowHotzone);
		Assert.Equal(new[] { WidgetNames.DashboardUI, WidgetNames.HomeUI }, Singleton<WidgetManager>.instance.m_stack.Select(w => w.Name));
		Do("click SinglePlayerGameButton", "click ShowMyHotZoneButton");
		Until(() => Application.loadedLevel == (int)AppScenes.Map && Singleton<GameManager>.instance.ShowHotzone);
	}
}
