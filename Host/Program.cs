// The start: does the engine's part of starting the game. It registers the scenes, loads scene 0,
// runs frames in real time and reads a player's commands, one a line, from standard input.
using System;
using System.Collections.Concurrent;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
	public static class Program
	{
		/// <summary>
		/// Each name's position is its scene index: AppScenes Map (1) loads MapNav_2D_Demo.
		/// </summary>
		public static readonly string[] Scenes = { "Main", "MapNav_2D_Demo", "Dashboard" };

		/// <summary>
		/// lastFrame starts at 0, so the first delta is the time since the class was first used,
		/// capped at 0.1 s.
		/// </summary>
		private static readonly Stopwatch Clock = Stopwatch.StartNew();
		private static double lastFrame;

		public static int Main(string[] args)
		{
			Boot();
			// Hands lines from the reader thread to this one, which alone runs frames and
			// commands.
			BlockingCollection<string> input = new BlockingCollection<string>();
			new Thread(() =>
			{
				string line;
				while ((line = Console.ReadLine()) != null)
					input.Add(line);
				// End of input becomes quit, so closing standard input ends the host with code 0;
				// IsBackground keeps the reader from holding the process open.
				input.Add("quit");
			}) { IsBackground = true }.Start();

			while (true)
			{
				RunFrame();
				string command;
				while (input.TryTake(out command))
				{
					// A failing command, such as one with a bad number, is logged and the loop
					// goes on; only quit returns.
					try
					{
						if (!Run(command))
							return 0;
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
				Thread.Sleep(15);
			}
		}

		/// <summary>Registers the scenes in build order and loads scene 0.</summary>
		public static void Boot()
		{
			string[] files = new string[Scenes.Length];
			for (int i = 0; i < Scenes.Length; i++)
				files[i] = Path.Combine(AppContext.BaseDirectory, "Scenes", Scenes[i] + ".scene");
			SceneManager.SetScenes(files);
			Application.LoadLevel(0);
		}

		/// <summary>Runs one frame with the real time passed since the last one.</summary>
		public static void RunFrame()
		{
			double now = Clock.Elapsed.TotalSeconds;
			// After a 2 s stall, the frame still gets 0.1 s, so game time lags real time instead
			// of jumping.
			Player.Frame((float)Math.Min(now - lastFrame, 0.1));
			lastFrame = now;
		}

		/// <summary>Runs one command; false on quit.</summary>
		public static bool Run(string command)
		{
			// At most two parts: "type Name  hello" gives "type" and "Name  hello", and the rest
			// is trimmed below.
			string[] words = command.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return true;
			string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
			switch (words[0])
			{
				case "quit":
					return false;
				case "show":
					Console.Write(ScreenTree.Show());
					break;
				case "wait":
					// Runs frames itself for the given seconds, such as "0.5" in invariant
					// culture; commands queued meanwhile wait until it ends.
					double until = Clock.Elapsed.TotalSeconds + double.Parse(rest, CultureInfo.InvariantCulture);
					while (Clock.Elapsed.TotalSeconds < until)
					{
						RunFrame();
						Thread.Sleep(15);
					}
					break;
				case "location":
					SetLocation(rest);
					break;
				case "click":
					ScreenTree.Find<UnityEngine.UI.Button>(rest, b => b.onClick.Invoke());
					break;
				case "type":
					string[] nameAndText = rest.Split(' ', 2);
					string text = nameAndText.Length > 1 ? nameAndText[1] : string.Empty;
					// Tries an InputField without complaint, then a Text, which complains if
					// missing; the text keeps its spaces.
					if (!ScreenTree.Find<UnityEngine.UI.InputField>(nameAndText[0], f => f.text = text, false))
						ScreenTree.Find<UnityEngine.UI.Text>(nameAndText[0], t => t.text = text);
					break;
				case "toggle":
					string[] nameAndState = rest.Split(' ');
					// Only a last word of "on" turns it on: "toggle Sound" alone turns Sound off.
					ScreenTree.Find<UnityEngine.UI.Toggle>(nameAndState[0], t => t.isOn = nameAndState[nameAndState.Length - 1] == "on");
					break;
				case "slide":
					string[] nameAndValue = rest.Split(' ');
					ScreenTree.Find<UnityEngine.UI.Slider>(nameAndValue[0], s => s.value = float.Parse(nameAndValue[nameAndValue.Length - 1], CultureInfo.InvariantCulture));
					break;
				default:
					Console.WriteLine("unknown command: " + command);
					break;
			}
			return true;
		}

		private static void SetLocation(string where)
		{
			if (where == "off")
			{
				Input.location.isEnabledByUser = false;
				return;
			}
			Input.location.isEnabledByUser = true;
			Input.location.fails = where == "fail";
			// Coordinates clear an earlier fail; fewer than two numbers throw, which Main logs.
			if (where != "fail")
			{
				string[] latAndLon = where.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				Input.location.SetPosition(float.Parse(latAndLon[0], CultureInfo.InvariantCulture), float.Parse(latAndLon[1], CultureInfo.InvariantCulture));
			}
		}
	}
}
