// Stand-in for the game's server: runs the in-memory game server (no arguments), or sends one
// operator command to a running one through the broker's `admin` queue.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using RabbitMQ.Client;

namespace GameServer
{
	public static class Program
	{
		public const string Usage =
			"usage: GameServer                                 run the server on AMQP_HOST (default localhost)\n" +
			"       GameServer start <gameId>                  start a game: every player Human, push 11506\n" +
			"       GameServer push <userName> <code> <json>   push an event (1002, 11505-11528) to a user\n" +
			"       GameServer set <userName> <json>           merge into a user's record, e.g.\n" +
			"                                                  '{\"gold\":500}' '{\"stats\":{\"zombiesKilled\":3}}'\n" +
			"                                                  (also accepted: '{\"wallet\":{\"gold\":500}}')";

		public static int Main(string[] args)
		{
			string host = Environment.GetEnvironmentVariable("AMQP_HOST");
			if (string.IsNullOrEmpty(host)) host = "localhost";
			return args.Length == 0 ? RunServer(host) : SendCommand(host, args);
		}

		static int RunServer(string host)
		{
			using (Server server = new Server(host))
			{
				for (int attempt = 1; ; attempt++)
				{
					try { server.Start(); break; }
					catch (Exception e)
					{
						if (attempt >= 60) { Console.Error.WriteLine("cannot reach the broker on " + host + ": " + e.Message); return 1; }
						Thread.Sleep(1000);
					}
				}
				Console.WriteLine("server ready");
				ManualResetEventSlim done = new ManualResetEventSlim();
				Action<PosixSignalContext> stop = c => { c.Cancel = true; done.Set(); };
				using (PosixSignalRegistration term = PosixSignalRegistration.Create(PosixSignal.SIGTERM, stop))
				using (PosixSignalRegistration intr = PosixSignalRegistration.Create(PosixSignal.SIGINT, stop))
				{
					// Stdin closing ends the server, except when stdin is /dev/null (started in the background).
					if (!StdinIsDevNull())
					{
						Thread reader = new Thread(() =>
						{
							try { while (Console.In.ReadLine() != null) { } } catch (Exception) { }
							done.Set();
						});
						reader.IsBackground = true;
						reader.Start();
					}
					done.Wait();
				}
			}
			return 0;
		}

		static bool StdinIsDevNull()
		{
			try { return new FileInfo("/proc/self/fd/0").LinkTarget == "/dev/null"; }
			catch (Exception) { return false; }
		}

		static int SendCommand(string host, string[] args)
		{
			string verb = args[0];
			int jsonAt = verb == "push" ? 3 : verb == "set" ? 2 : -1;
			bool ok = verb == "start" ? args.Length == 2 : jsonAt > 0 && args.Length > jsonAt;
			if (ok && jsonAt > 0)
			{
				string json = string.Join(" ", args, jsonAt, args.Length - jsonAt);
				try { JObject.Parse(json); }
				catch (Exception e) { Console.Error.WriteLine("not a JSON object: " + e.Message); ok = false; }
			}
			if (!ok) { Console.Error.WriteLine(Usage); return 2; }
			string text = string.Join(" ", args);
			try
			{
				using (IConnection connection = Server.Factory(host).CreateConnection())
				using (IModel channel = connection.CreateModel())
				{
					channel.QueueDeclare("admin", false, false, false, null);
					channel.BasicPublish("", "admin", null, Encoding.UTF8.GetBytes(text));
				}
			}
			catch (Exception e) { Console.Error.WriteLine("cannot reach the broker on " + host + ": " + e.Message); return 1; }
			Console.WriteLine("sent: " + text);
			return 0;
		}
	}
}
