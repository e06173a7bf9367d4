using System;
using System.Collections.Concurrent;
using System.IO;
using System.Text;
using System.Threading;
using Facebook.Unity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the server stand-in in process and the game from scene 0 as the host does,
/// then types and clicks as the host's input does, running frames until the result shows.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly GameServer.Server Server = new GameServer.Server("localhost");
	protected static StringWriter Output;
	private readonly TextWriter console = Console.Out;

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("AMQP_HOST", "localhost");
		Environment.SetEnvironmentVariable("FB_USER_ID", "100");
		Environment.SetEnvironmentVariable("FB_FRIENDS", "200:Bob,300:Carl");
		Console.SetOut(Output = new StringWriter());
		if (AMQP.Client.Unreplied != null)
			AMQP.Client.Unreplied.Clear();
		Player.Reset();
		AccessToken.CurrentAccessToken = null;
		AndroidDialogBox.LastTitle = null;
		Server.Start();
		Host.Program.Boot();
		Until(() => Top == WidgetNames.HomeUI && Connected);
	}

	public void Dispose()
	{
		Server.Dispose();
		Console.SetOut(console);
	}

	protected static bool Connected => Singleton<ConnectionManager>.instance.CheckConnection() && !Singleton<ConnectionManager>.instance.IsConnecting;

	protected static WidgetNames? Top
	{
		get
		{
			WidgetManager widgets = UnityEngine.Object.FindObjectOfType<WidgetManager>();
			return widgets != null && widgets.m_stack != null && widgets.m_stack.Count > 0 && widgets.m_stack[0] != null ? widgets.m_stack[0].Name : null;
		}
	}

	protected static Games Game => Singleton<GameManager>.instance.CurrentGame;

	/// <summary>Runs the host's commands, forgetting the last dialog first.</summary>
	protected static void Do(params string[] commands)
	{
		AndroidDialogBox.LastTitle = null;
		foreach (string command in commands)
		{
			Host.Program.Run(command);
			Player.Frame(0.02f);
		}
	}

	protected static void Until(Func<bool> done, double seconds = 15)
	{
		DateTime start = DateTime.UtcNow, last = start;
		while (!done())
		{
			Assert.True(DateTime.UtcNow < start.AddSeconds(seconds), "timed out; last dialog: " + AndroidDialogBox.LastTitle + ": " + AndroidDialogBox.LastMessage);
			Thread.Sleep(5);
			Player.Frame((float)(DateTime.UtcNow - last).TotalSeconds);
			last = DateTime.UtcNow;
		}
	}

	/// <summary>Waits for the dialog and gives its message.</summary>
	protected static string Said(string title, double seconds = 15)
	{
		Until(() => AndroidDialogBox.LastTitle == title, seconds);
		return AndroidDialogBox.LastMessage;
	}

	protected static T Shown<T>(string name) where T : Component
	{
		T found = null;
		Host.ScreenTree.Find<T>(name, c => found = c, false);
		return found;
	}

	protected static void Register(string email, bool toDashboard = true)
	{
		Do("click RegisterButton", "type NickName Zed", "type RealName Zara", "type EmailAddress " + email,
			"type Password secret1", "type ConfirmPassword secret1", "click RegisterButton");
		if (toDashboard)
			Until(() => Top == WidgetNames.DashboardUI && Connected);
	}

	/// <summary>Registers and creates a single-player game, back on the Dashboard.</summary>
	protected static Games RegisterWithGame(string email)
	{
		Register(email);
		Do("click SinglePlayerGameButton", "type VirtualHumansField 3", "click StartGameButton");
		Until(() => Game != null && Top == WidgetNames.DashboardUI);
		return Game;
	}

	/// <summary>Sends an operator command and waits until the server has carried it out.</summary>
	protected static void Operator(params string[] command)
	{
		Assert.Equal(0, GameServer.Program.Main(command));
		Until(() => Output.ToString().Contains("[admin] " + string.Join(" ", command) + " -> "));
	}

	/// <summary>Opens the current game's map from the Dashboard's list.</summary>
	protected static void OpenMap()
	{
		string id = Game._id;
		Until(() => Shown<UnityEngine.UI.Button>(id) != null);
		Do("click " + id);
		Until(() => Application.loadedLevel == (int)AppScenes.Map);
		Player.Frame(0.02f);
	}

	/// <summary>A started 3-day game (7 with sevenDays), its map open.</summary>
	protected static GameTimer StartedMap(bool sevenDays = false)
	{
		Register("zara@example.com");
		Do("click SinglePlayerGameButton", "type VirtualHumansField 3", "slide slider " + (sevenDays ? 1 : 0), "click StartGameButton");
		Until(() => Game != null && Top == WidgetNames.DashboardUI);
		Operator("start", Game._id);
		Said("Game Started!");
		Do("click RewardsButton", "click BackButton");
		Until(() => Singleton<GameManager>.instance.GamesInProgress[0].startTime > 0);
		OpenMap();
		return GameObject.Find("GameTimer").GetComponent<GameTimer>();
	}

	/// <summary>Another player, straight on the broker.</summary>
	protected sealed class OtherPlayer : IDisposable
	{
		private readonly IConnection connection = GameServer.Server.Factory("localhost").CreateConnection();
		private readonly IModel channel;
		private readonly string inbox;
		private readonly BlockingCollection<string[]> inboxMessages = new BlockingCollection<string[]>();
		private string exchange;

		public OtherPlayer()
		{
			channel = connection.CreateModel();
			inbox = channel.QueueDeclare().QueueName;
			EventingBasicConsumer consumer = new EventingBasicConsumer(channel);
			consumer.Received += (sender, m) => inboxMessages.Add(new[] { m.BasicProperties.Type, m.BasicProperties.CorrelationId, Encoding.UTF8.GetString(m.Body.Span) });
			channel.BasicConsume(inbox, true, consumer);
		}

		public JObject Call(string code, object request)
		{
			IBasicProperties properties = channel.CreateBasicProperties();
			properties.Type = code;
			properties.ReplyTo = inbox;
			properties.CorrelationId = Guid.NewGuid().ToString();
			channel.BasicPublish(exchange ?? string.Empty, exchange == null ? "login" : code, properties, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(request)));
			JObject reply = JObject.Parse(Next(m => m[1] == properties.CorrelationId));
			exchange = exchange ?? (string)reply["exchange"];
			return reply;
		}

		public JObject Pushed(string code)
		{
			return JObject.Parse(Next(m => m[0] == code && m[1] == null));
		}

		private string Next(Func<string[], bool> wanted)
		{
			string[] message;
			while (inboxMessages.TryTake(out message, TimeSpan.FromSeconds(10)))
				if (wanted(message))
					return message[2];
			throw new TimeoutException("nothing came");
		}

		public void Dispose()
		{
			connection.Dispose();
		}
	}
}
