// Stand-in for the game's server: answers the game's requests over RabbitMQ from state kept in
// memory (users, games, invitations, safe houses) and pushes events to the players' inboxes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;

namespace GameServer
{
	public class Server : IDisposable
	{
		const string LoginQueue = "login", AdminQueue = "admin";
		const double DefaultLat = 31.4754, DefaultLon = 74.3431;

		readonly string host;
		readonly object gate = new object();
		readonly Random random = new Random();
		IConnection connection;
		IModel consumeChannel, channel;
		string userQueue;
		bool disposed;

		readonly Dictionary<string, User> users = new Dictionary<string, User>(StringComparer.OrdinalIgnoreCase);
		readonly Dictionary<string, User> byExchange = new Dictionary<string, User>();
		readonly List<Game> games = new List<Game>();
		readonly List<Invitation> invitations = new List<Invitation>();
		int nextInvitation = 1;

		public Server(string host) { this.host = host; }

		public static ConnectionFactory Factory(string host)
		{
			return new ConnectionFactory { HostName = host, Port = 5672, VirtualHost = "/", UserName = "BROKER_USERNAME", Password = "BROKER_PASSWORD" };
		}

		public void Start()
		{
			lock (gate)
			{
				connection = Factory(host).CreateConnection();
				channel = connection.CreateModel();
				consumeChannel = connection.CreateModel();
				foreach (string q in new[] { LoginQueue, AdminQueue })
				{
					channel.QueueDeclare(q, false, false, false, null);
					channel.QueuePurge(q);
				}
				userQueue = channel.QueueDeclare("", false, true, true, null).QueueName;
				Consume(LoginQueue, OnLogin);
				Consume(AdminQueue, OnAdmin);
				Consume(userQueue, OnUserMessage);
			}
		}

		void Consume(string queue, Action<BasicDeliverEventArgs> handler)
		{
			EventingBasicConsumer consumer = new EventingBasicConsumer(consumeChannel);
			consumer.Received += (sender, e) =>
			{
				lock (gate)
				{
					if (disposed) return;
					try { handler(e); }
					catch (Exception ex) { Console.Error.WriteLine("[error] " + ex); }
				}
			};
			consumeChannel.BasicConsume(queue, true, consumer);
		}

		public void Dispose()
		{
			lock (gate)
			{
				if (disposed) return;
				disposed = true;
			}
			// Closed outside the lock: a delivery waiting for the lock must be able to finish.
			try { if (connection != null) connection.Close(); } catch (Exception) { }
		}

		// ---- messages ----

		static JObject Body(BasicDeliverEventArgs e)
		{
			try { return JObject.Parse(Encoding.UTF8.GetString(e.Body.Span)); }
			catch (Exception) { return new JObject(); }
		}

		void Answer(BasicDeliverEventArgs e, JObject reply)
		{
			IBasicProperties p = e.BasicProperties;
			if (p == null || !p.IsCorrelationIdPresent() || string.IsNullOrEmpty(p.ReplyTo)) return;
			IBasicProperties props = channel.CreateBasicProperties();
			props.Type = p.Type;
			props.CorrelationId = p.CorrelationId;
			props.ContentType = "application/json";
			channel.BasicPublish("", p.ReplyTo, props, Encoding.UTF8.GetBytes(reply.ToString(Formatting.None)));
		}

		void Push(User user, string code, JObject body)
		{
			if (user.Inbox == null) return;
			IBasicProperties props = channel.CreateBasicProperties();
			props.Type = code;
			props.ContentType = "application/json";
			channel.BasicPublish("", user.Inbox, props, Encoding.UTF8.GetBytes(body.ToString(Formatting.None)));
		}

		static JObject Ok() { return new JObject { ["success"] = true }; }
		static JObject Fail(string code) { return new JObject { ["success"] = false, ["error"] = code }; }

		static T Get<T>(JObject j, string key, T fallback)
		{
			JToken t = j[key];
			if (t == null || t.Type == JTokenType.Null) return fallback;
			try { return t.Value<T>(); } catch (Exception) { return fallback; }
		}

		void OnLogin(BasicDeliverEventArgs e)
		{
			JObject req = Body(e);
			string code = e.BasicProperties.Type, name = Get<string>(req, "userName", "").Trim(), password = Get<string>(req, "password", "");
			User user;
			JObject reply;
			if (code == "1000")
			{
				if (name.Length == 0 || password.Length == 0) reply = Fail("PRAM001");
				else if (users.ContainsKey(name)) reply = Fail("PRAM015");
				else
				{
					user = new User { userName = name, password = password, firstName = Get<string>(req, "firstName", ""), lastName = Get<string>(req, "lastName", "") };
					users[name] = user;
					reply = LoggedIn(user, e);
				}
			}
			else if (code == "1001")
			{
				reply = users.TryGetValue(name, out user) && user.password == password ? LoggedIn(user, e) : Fail("AUTH001");
			}
			else reply = Fail("GNRL001");
			Answer(e, reply);
		}

		JObject LoggedIn(User user, BasicDeliverEventArgs e)
		{
			if (user.Exchange == null)
			{
				user.Exchange = "gameserver." + Guid.NewGuid().ToString("N");
				channel.ExchangeDeclare(user.Exchange, ExchangeType.Fanout, false, false, null);
				channel.QueueBind(userQueue, user.Exchange, "", null);
				byExchange[user.Exchange] = user;
			}
			if (!string.IsNullOrEmpty(e.BasicProperties.ReplyTo)) user.Inbox = e.BasicProperties.ReplyTo;
			JObject reply = Ok();
			reply["exchange"] = user.Exchange;
			reply["gameState"] = GameState(user);
			return reply;
		}

		void OnUserMessage(BasicDeliverEventArgs e)
		{
			User user;
			JObject reply = byExchange.TryGetValue(e.Exchange, out user) ? Handle(user, e.BasicProperties.Type, Body(e)) : Fail("AUTH003");
			Answer(e, reply);
		}

		JObject Handle(User user, string code, JObject req)
		{
			Game game;
			switch (code)
			{
				case "1002":
					user.lat = Get(req, "latitude", user.lat);
					user.lon = Get(req, "longitude", user.lon);
					return Ok();
				case "1005":
					if (Get<string>(req, "password", null) != user.password) return Fail("AUTH002");
					string newPassword = Get<string>(req, "newPassword", "");
					if (newPassword.Length == 0) return Fail("PRAM001");
					user.password = newPassword;
					return Ok();
				case "1006":
					user.privacy = Get(req, "privacy", user.privacy);
					return Ok();
				case "1008":
					string fb = Get<string>(req, "fbEmail", "");
					if (fb.Length == 0) return Fail("PRAM001");
					foreach (User other in users.Values.Where(u => u.fbEmail == fb)) other.fbEmail = null;
					user.fbEmail = fb;
					return Ok();
				case "1009":
					JObject profile = Ok();
					profile["userProfile"] = new JObject
					{
						["firstName"] = user.firstName, ["lastName"] = user.lastName, ["userName"] = user.userName,
						["customFields"] = new JObject { ["fbEmail"] = user.fbEmail ?? "" }
					};
					return profile;
				case "1010":
					JObject time = Ok();
					time["time"] = Now();
					return time;
				case "1011":
					if ((game = FindGame(Get<string>(req, "gameID", null))) == null) return Fail("GAM001");
					int zombies = game.Players.Values.Count(p => p.role.Contains("Zombie") && !p.role.Contains("Slayer"));
					JObject count = Ok();
					count["humans"] = game.Players.Count - zombies + game.Bots;
					count["zombies"] = zombies;
					return count;
				case "1013":
					JArray asked = req["fbIds"] as JArray ?? new JArray();
					JObject friends = Ok();
					friends["fbIds"] = new JArray(asked.Select(t => t.ToString()).Where(id => users.Values.Any(u => u.fbEmail == id)).Distinct());
					return friends;
				case "1101":
					JObject state = Ok();
					state["gameState"] = GameState(user);
					return state;
				case "2000": return SafeHouse(user, req);
				case "3000": return CreateGame(user, req);
				case "11520": return Invite(user, req);
				case "30008": return AnswerInvitation(user, req);
				case "30017":
				case "30007":
					Player player;
					if ((game = FindGame(Get<string>(req, "gameID", null))) == null || !game.Players.TryGetValue(user.userName, out player)) return Fail("GAM001");
					Mission mission = player.offer ?? NewMission(user);
					if (code == "30017") player.offer = mission;
					else
					{
						player.offer = null;
						player.missionStarted = true;
						player.missionLat = mission.lat;
						player.missionLong = mission.lon;
					}
					JObject m = Ok();
					m["Objective"] = mission.objective;
					m["lat"] = mission.lat;
					m["lon"] = mission.lon;
					return m;
				default: return Fail("GNRL001");
			}
		}

		JObject SafeHouse(User user, JObject req)
		{
			string kind = Get<string>(req, "safeHouse", "");
			if (kind != "Home" && kind != "Away") return Fail("PRAM001");
			bool purchase = Get(req, "purchase", 0) == 1;
			if (user.safeHouses.ContainsKey(kind) && !purchase) return Fail("SAFEHOUSE001");
			if (purchase)
			{
				if (user.gold < 100) return Fail("GNRL004");
				user.gold -= 100;
			}
			user.safeHouses[kind] = new[] { Get(req, "lat", user.lat), Get(req, "long", user.lon) };
			return Ok();
		}

		JObject CreateGame(User user, JObject req)
		{
			if (games.Count(g => g.Players.ContainsKey(user.userName)) >= 6) return Fail("GAM011");
			Game game = new Game
			{
				id = Guid.NewGuid().ToString("N").Substring(0, 24),
				name = Get(req, "gameName", "Game"),
				type = Get(req, "gameType", 2),
				duration = Get(req, "gameDuration", 3),
				lat = Get(req, "latitude", user.lat),
				lon = Get(req, "longitude", user.lon),
				Bots = Math.Max(0, Get(req, "bots", 0))
			};
			if (game.type == 1 && games.Any(g => g.type == 1 && Km(g.lat, g.lon, game.lat, game.lon) < 5)) return Fail("GAM004");
			game.Players[user.userName] = new Player();
			games.Add(game);
			JObject reply = Ok();
			reply["game"] = GameFor(game, user);
			return reply;
		}

		JObject Invite(User user, JObject req)
		{
			string fb = Get<string>(req, "fbEmail", "");
			User invited = users.Values.FirstOrDefault(u => fb.Length > 0 && u.fbEmail == fb);
			if (invited == null) return Fail("USER001");
			Game game = FindGame(Get<string>(req, "gameID", null));
			if (game == null) return Fail("GAM001");
			Invitation inv = new Invitation
			{
				id = (nextInvitation++).ToString(), user = invited.userName, gameID = game.id, by = user.userName,
				name = string.IsNullOrEmpty(user.firstName) ? user.userName : user.firstName
			};
			invitations.Add(inv);
			Push(invited, "11526", new JObject { ["name"] = inv.name });
			return Ok();
		}

		JObject AnswerInvitation(User user, JObject req)
		{
			string id = Get<string>(req, "notificationId", null), gameId = Get<string>(req, "gameId", null);
			Invitation inv = invitations.FirstOrDefault(i => i.user == user.userName && i.id == id)
				?? invitations.FirstOrDefault(i => i.user == user.userName && i.gameID == gameId);
			if (inv == null) return Fail("NOTIF001");
			Game game = FindGame(inv.gameID);
			if (Get(req, "type", 0) == 1)
			{
				if (game == null) return Fail("GAM001");
				if (!game.Players.ContainsKey(user.userName))
				{
					if (games.Count(g => g.Players.ContainsKey(user.userName)) >= 6) return Fail("GAM011");
					game.Players[user.userName] = new Player();
				}
				invitations.Remove(inv);
			}
			else
			{
				invitations.Remove(inv);
				User inviter;
				if (users.TryGetValue(inv.by, out inviter))
					Push(inviter, "11527", new JObject { ["name"] = string.IsNullOrEmpty(user.firstName) ? user.userName : user.firstName, ["gameID"] = inv.gameID });
			}
			return Ok();
		}

		Mission NewMission(User user)
		{
			string[] tasks = { "Collect the medical supplies", "Rescue the survivor hiding", "Recover the lost radio", "Secure the water cache", "Fetch the fuel canister" };
			string[] directions = { "north", "north-east", "east", "south-east", "south", "south-west", "west", "north-west" };
			double bearing = random.NextDouble() * 2 * Math.PI, metres = 200 + random.Next(400);
			double lat = user.lat + metres * Math.Cos(bearing) / 111320.0;
			double lon = user.lon + metres * Math.Sin(bearing) / (111320.0 * Math.Cos(user.lat * Math.PI / 180));
			string direction = directions[(int)Math.Round(bearing / (Math.PI / 4)) % 8];
			return new Mission
			{
				objective = tasks[random.Next(tasks.Length)] + " " + (int)metres + " m " + direction + " of you.",
				lat = Math.Round(lat, 6), lon = Math.Round(lon, 6)
			};
		}

		// ---- views of the state ----

		JObject GameState(User user)
		{
			return new JObject
			{
				["gamesInProgress"] = new JArray(games.Where(g => g.Players.ContainsKey(user.userName)).Select(g => GameFor(g, user))),
				["notifications"] = new JArray(invitations.Where(i => i.user == user.userName).Select(i => new JObject
				{
					["notification_Id"] = i.id, ["name"] = i.name, ["gameID"] = i.gameID, ["notificationBy"] = i.by
				})),
				["wallet"] = new JObject { ["gold"] = user.gold },
				["stats"] = JObject.FromObject(user.stats)
			};
		}

		static JObject GameFor(Game g, User user)
		{
			Player p = g.Players[user.userName];
			return new JObject
			{
				["_id"] = g.id, ["gameName"] = g.name, ["gameType"] = g.type, ["gameDuration"] = g.duration, ["startTime"] = g.startTime,
				["userState"] = new JObject
				{
					["role"] = p.role, ["missionStarted"] = p.missionStarted, ["missionLat"] = p.missionLat,
					["missionLong"] = p.missionLong, ["safeHouseActivated"] = p.safeHouseActivated
				}
			};
		}

		Game FindGame(string id) { return games.FirstOrDefault(g => g.id == id); }

		static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }

		static double Km(double lat1, double lon1, double lat2, double lon2)
		{
			double r = Math.PI / 180, dLat = (lat2 - lat1) * r, dLon = (lon2 - lon1) * r;
			double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1 * r) * Math.Cos(lat2 * r) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
			return 6371 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
		}

		// ---- operator commands (admin queue) ----

		static readonly Dictionary<string, string> RoleAfter = new Dictionary<string, string>
		{
			["11509"] = "ZombieSlayer", ["11511"] = "Zombie", ["11512"] = "Zombie", ["11514"] = "KilledZombie", ["11517"] = "Zombie",
			["11518"] = "ZombieSlayer", ["11522"] = "HZombieSlayer", ["11523"] = "MZombieSlayer"
		};

		void OnAdmin(BasicDeliverEventArgs e)
		{
			string text = Encoding.UTF8.GetString(e.Body.Span).Trim();
			string[] words = text.Split(new[] { ' ' }, 2);
			string verb = words[0], rest = words.Length > 1 ? words[1].Trim() : "";
			User user;
			string result;
			try
			{
				if (verb == "start")
				{
					Game game = FindGame(rest);
					if (game == null) result = "no game " + rest;
					else
					{
						game.startTime = Now();
						foreach (KeyValuePair<string, Player> p in game.Players) p.Value.role = "Human";
						foreach (string name in game.Players.Keys)
							if (users.TryGetValue(name, out user))
								Push(user, "11506", new JObject { ["Role"] = "Human", ["gameObject"] = GameFor(game, user) });
						result = "game " + game.id + " started at " + game.startTime + ", 11506 pushed to " + game.Players.Count + " player(s)";
					}
				}
				else if (verb == "push" || verb == "set")
				{
					string[] parts = rest.Split(new[] { ' ' }, verb == "push" ? 3 : 2);
					if (parts.Length < (verb == "push" ? 3 : 2)) result = "usage: " + Program.Usage;
					else if (!users.TryGetValue(parts[0], out user)) result = "no user " + parts[0];
					else
					{
						JObject json = JObject.Parse(parts[parts.Length - 1]);
						result = verb == "push" ? PushEvent(user, parts[1], json) : Set(user, json);
					}
				}
				else result = "unknown command; " + Program.Usage;
			}
			catch (Exception ex) { result = "failed: " + ex.Message; }
			Console.WriteLine("[admin] " + text + " -> " + result);
		}

		string PushEvent(User user, string code, JObject json)
		{
			// Keep the server's view in line with what the event tells the player.
			Game game = FindGame(Get<string>(json, "game", null));
			Player p;
			string note = "";
			if (game != null && game.Players.TryGetValue(user.userName, out p))
			{
				string role;
				if (RoleAfter.TryGetValue(code, out role)) { p.role = role; note = ", role now " + role; }
				else if (code == "11520" || code == "11521") p.safeHouseActivated = code == "11520";
				else if (code == "11524" || code == "11525") p.missionStarted = false;
			}
			Push(user, code, json);
			return "pushed " + code + " to " + user.userName + (user.Inbox == null ? " (no inbox yet: dropped)" : "") + note;
		}

		string Set(User user, JObject json)
		{
			JObject wallet = json["wallet"] as JObject;
			if (wallet != null && wallet["gold"] != null) json["gold"] = wallet["gold"];
			json.Remove("wallet");
			json.Remove("userName");
			JsonConvert.PopulateObject(json.ToString(), user);
			return "set " + user.userName + ": gold " + user.gold + ", privacy " + user.privacy + ", stats " + JObject.FromObject(user.stats).ToString(Formatting.None);
		}

		// ---- state ----

		class User
		{
			public string userName, password, firstName, lastName, fbEmail;
			public int privacy = 1, gold = 150;
			public Stats stats = new Stats();
			[JsonIgnore] public double lat = DefaultLat, lon = DefaultLon;
			[JsonIgnore] public string Inbox, Exchange;
			[JsonIgnore] public Dictionary<string, double[]> safeHouses = new Dictionary<string, double[]>();
		}

#pragma warning disable CS0649 // filled by the operator's `set`
		class Stats
		{
			public long totalTimeSurvived;
			public int missionsCompleted, zombiesKilled, originalZombieKilled, winsAsHuman, humanInfected, zombieSlayersInfected, winsAsZombie;
		}
#pragma warning restore CS0649

		class Game
		{
			public string id, name;
			public int type, duration, Bots;
			public double lat, lon;
			public long startTime;
			public Dictionary<string, Player> Players = new Dictionary<string, Player>();
		}

		class Player
		{
			public string role = "Human";
			public bool missionStarted, safeHouseActivated;
			public double missionLat, missionLong;
			public Mission offer;
		}

		class Mission { public string objective; public double lat, lon; }

		class Invitation { public string id, user, name, gameID, by; }
	}
}
