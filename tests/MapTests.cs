using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTests : GameTest
{
	private static void Push(string code, string json = null)
	{
		Operator("push", "zara@example.com", code, json ?? "{\"game\":\"" + Game._id + "\"}");
	}

	private static string Text(string name) => Shown<Text>(name).text;

	[Fact]
	public void CountdownOfThreeAndSevenDaysAndAnEndedGame()
	{
		GameTimer timer = StartedMap(true);
		Until(() => Text("TimerText") == "168:00" || Text("TimerText") == "167:59");
		Game.startTime -= 8L * 24 * 3600 * 1000;
		timer.GetTimeFromServer();
		Assert.Equal("Elapsed time is more than max game time.", Said("Game ended"));
		Until(() => Application.loadedLevel == (int)AppScenes.Login && Top == WidgetNames.DashboardUI);
		Do("click SinglePlayerGameButton", "type VirtualHumansField 0", "click StartGameButton");
		Until(() => Game.gameDuration == 3 && Top == WidgetNames.DashboardUI);
		OpenMap();
		Assert.Equal(string.Empty, Text("TimerText"));
		Assert.False(GameObject.Find("MissionAvailableButton"));
		Assert.Null(GameObject.Find("RoleDisplayGameObject"));
		GameObject.Find("GameTimer").GetComponent<GameTimer>().GetTimeFromServer();
		Assert.Equal("Game haven't started yet.", Said("Game not started."));
		Operator("start", Game._id);
		Said("Game Started!");
		Until(() => Text("TimerText") == "72:00" || Text("TimerText") == "71:59");
		Assert.Equal("Human", Text("RoleText"));
		Assert.NotNull(GameObject.Find("MissionAvailableButton"));
		Player.Frame(30f);
		Player.Frame(1f);
		Until(() => Text("TimerText") == "71:59" || Text("TimerText") == "71:58");
		Assert.Equal(AppScenes.Map, (AppScenes)Application.loadedLevel);
		AMQP.Client.Instance.Disconnect();
		Until(() => !AMQP.Client.Instance.IsConnected && !Singleton<ConnectionManager>.instance.IsConnecting);
		GameObject.Find("GameTimer").GetComponent<GameTimer>().GetTimeFromServer();
		Until(() => Connected && Shown<Slider>("GameCountDownTimer").value < 3 * 24 * 3600);
	}

	[Fact]
	public void PlayerCountAndRoleForEveryRole()
	{
		StartedMap();
		Until(() => Text("HumanRemainingText") == "Humans Remaining:\n4");
		Assert.Equal("Zombies Remaining:\n0", Text("ZombieRemainingText"));
		Assert.Equal("Human", Shown<Image>("RoleImage").sprite.name);
		string[][] roles =
		{
			new[] { "11509", "Zombie Slayer Promotion!", "Zombie Slayer", "ZombieSlayer" },
			new[] { "11522", "Hero Zombie Slayer Promotion!", "Hero Zombie Slayer", "HeroZombieSlayer" },
			new[] { "11523", "Master Zombie Slayer Promotion!", "Master Zombie Slayer", "MasterZombieSlayer" },
			new[] { "11512", "Zombie Infection!", "Zombie", "Zombie" },
			new[] { "11518", "Zombie Slayer Promotion!", "Zombie Slayer", "ZombieSlayer" },
			new[] { "11511", "Original Zombie Infection!", "Zombie", "Zombie" },
			new[] { "11514", "Killed!", "Zombie", "Zombie" },
			new[] { "11517", "Respawned!", "Zombie", "Zombie" },
		};
		foreach (string[] role in roles)
		{
			AndroidDialogBox.LastTitle = null;
			Push(role[0]);
			Said(role[1]);
			Assert.Equal(role[2], Text("RoleText"));
			Assert.Equal(role[3], Shown<Image>("RoleImage").sprite.name);
		}
		Assert.Contains("[sound] ZombieGrowl", Output.ToString());
		Game.userState.role = "OZombie";
		GameObject.Find("RoleDisplayParent").GetComponent<RoleDisplay>().SetRole();
		Assert.Equal("Original Zombie", Text("RoleText"));
		Until(() => Text("ZombieRemainingText") == "Zombies Remaining:\n1");
	}

	[Fact]
	public void MissionRequestDeclineAcceptAndRestore()
	{
		StartedMap();
		Do("click MissionAvailableButton");
		Until(() => GameObject.Find("MissionInfoBox") != null);
		string objective = Text("ObjectiveText");
		Assert.False(string.IsNullOrEmpty(objective));
		Do("click DeclineButton");
		Assert.Null(GameObject.Find("MissionInfoBox"));
		Do("click MissionAvailableButton");
		Until(() => GameObject.Find("MissionInfoBox") != null);
		Do("click AcceptButton");
		Said("Mission Started!");
		Player.Frame(0.02f);
		Vector3 marker = GameObject.Find("MissionIndicator(Clone)").transform.position;
		Assert.InRange(new Vector2(marker.x, marker.z).magnitude, 150f, 650f);
		Assert.Null(GameObject.Find("MissionAvailableButton"));
		Do("click HomeButton");
		Until(() => Application.loadedLevel == (int)AppScenes.Login && Top == WidgetNames.DashboardUI);
		Until(() => Singleton<GameManager>.instance.GamesInProgress.Length == 1 && Singleton<GameManager>.instance.GamesInProgress[0].userState.missionStarted);
		OpenMap();
		Assert.Equal(Game.userState.missionLat + "," + Game.userState.missionLong, Said("Mission Location!"));
		Player.Frame(0.02f);
		Assert.Equal(marker, GameObject.Find("MissionIndicator(Clone)").transform.position);
		Assert.Null(GameObject.Find("MissionAvailableButton"));
	}

	[Fact]
	public void BagSafeHouseIndicatorAndHome()
	{
		StartedMap();
		Do("click BagButton");
		Assert.Null(GameObject.Find("InAppsUI"));
		Assert.Equal("SafeHouseDisabled", Shown<Image>("SafeHouseIndicator").sprite.name);
		Push("11520", "{\"game\":\"" + Game._id + "\",\"SafeHouse\":\"Home\"}");
		Assert.Equal("You're safe house Home is activated.", Said("Safe House Activated!"));
		Assert.Equal("SafeHouseActive", Shown<Image>("SafeHouseIndicator").sprite.name);
		Push("11521");
		Said("Safe House Dectivated!");
		Assert.Equal("SafeHouseDisabled", Shown<Image>("SafeHouseIndicator").sprite.name);
		Do("click BagButton");
		Assert.Null(GameObject.Find("ZwagBagUI"));
		Do("click HomeButton");
		Until(() => Application.loadedLevel == (int)AppScenes.Login && Top == WidgetNames.DashboardUI);
	}

	[Fact]
	public void ServerEventsReachTheirHandlers()
	{
		StartedMap();
		string[][] events =
		{
			new[] { "11505", "Zombie Outbreak" }, new[] { "11507", "All Clear!" }, new[] { "11508", "Zombie Alert!" },
			new[] { "11510", "Brains Alert!" }, new[] { "11513", "Humans Infected!" }, new[] { "11515", "Zombie(s) Killed!" },
			new[] { "11516", "Original Zombie Killed!" }, new[] { "11524", "Mission Unsuccessful!" }, new[] { "11525", "Mission Successful!" },
			new[] { "11527", "Invitation Rejection!" },
		};
		foreach (string[] serverEvent in events)
		{
			AndroidDialogBox.LastTitle = null;
			Push(serverEvent[0]);
			Said(serverEvent[1]);
		}
		Assert.Contains("[sound] ZombieAlert", Output.ToString());
		Assert.NotNull(GameObject.Find("MissionAvailableButton"));
		Push("11526", "{\"name\":\"Bob\"}");
		Assert.Equal("You have a private game invite from Bob. Check notifications.", Said("Game Invitation"));
		Push("11528", "{}");
		Input.location.SetPosition(40f, 10f);
		Push("1002", "{}");
		DateTime handled = DateTime.UtcNow.AddSeconds(1);
		Until(() => DateTime.UtcNow > handled);
		Do("click MissionAvailableButton");
		Until(() => GameObject.Find("MissionInfoBox") != null);
		Do("click AcceptButton");
		Said("Mission Started!");
		string place = Output.ToString().Split("[dialog] Mission Location!: ")[1];
		Assert.InRange(float.Parse(place.Substring(0, place.IndexOf(','))), 39.9f, 40.1f);
		Push("11519", "{\"Role\":\"Human\",\"Points\":10,\"WonBy\":\"Humans\"}");
		Assert.Equal("You're Role Human\nPoints: 10Won By: Humans", Said("Game Completed!"));
		Until(() => Application.loadedLevel == (int)AppScenes.Dashboard && Top == WidgetNames.DashboardUI);
	}

	[Fact]
	public void NotEnoughCoinsPopupAndTheRewardedVideoStamp()
	{
		StartedMap();
		Do("click WatchVideoButton");
		Assert.Null(GameObject.Find("NotEnoughCoinsUI"));
		Assert.Contains("[ad] rewardedVideo", Output.ToString());
		Player.Frame(0.02f);
		int now = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
		Assert.InRange(PlayerPrefs.GetInt("WatchVideoStamp"), now - 5, now);
		Do("click HomeButton");
		Until(() => Application.loadedLevel == (int)AppScenes.Login && Top == WidgetNames.DashboardUI);
		OpenMap();
		Assert.Null(GameObject.Find("WatchVideoButton"));
		Do("click BuyMoreCoinsButton");
		Assert.NotNull(GameObject.Find("InAppsUI"));
		Assert.Null(GameObject.Find("NotEnoughCoinsUI"));
	}
}
