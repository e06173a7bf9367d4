// Stand-in for the game engine: Debug, PlayerPrefs (in memory), Application, Screen, Time, Input
// with the device's location, assets (Sprite, AudioClip) and AudioSource, SerializeField.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	public static class Debug
	{
		/// <summary>
		/// Messages go to the process's standard error stream, not to a Unity console or log file.
		/// </summary>
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("[warning] " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("[error] " + message); }
		public static void LogException(Exception exception) { Console.Error.WriteLine("[exception] " + exception); }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in this dictionary, so nothing persists between runs, unlike Unity,
		/// which saves PlayerPrefs to disk.
		/// </summary>
		private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		private static T Get<T>(string key, T defaultValue)
		{
			lock (values)
			{
				object v;
				return values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
			}
		}

		private static void Put(string key, object value)
		{
			lock (values)
				values[key] = value;
		}

		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static void SetString(string key, string value) { Put(key, value); }
		public static void SetInt(string key, int value) { Put(key, value); }
		public static void DeleteKey(string key) { lock (values) values.Remove(key); }
		public static void DeleteAll() { lock (values) values.Clear(); }
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; } = -1;

		// Takes effect at the end of the frame.
		public static void LoadLevel(int index)
		{
			if (index < 0 || index >= SceneManagement.SceneManager.sceneCountInBuildSettings)
				Debug.LogError("Scene " + index + " couldn't be loaded: it is not in the scene list.");
			else
				Player.RequestLoad(index);
		}

		public static void LoadLevel(string name)
		{
			int index = SceneManagement.SceneManager.IndexOf(name);
			if (index < 0)
				Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not in the scene list.");
			else
				Player.RequestLoad(index);
		}

		/// <summary>
		/// Quit and OpenURL only print a line, whereas Unity closes the player and opens the
		/// address in the browser.
		/// </summary>
		public static void Quit() => Console.WriteLine("[quit]");

		public static void OpenURL(string url) => Console.WriteLine("[url] " + url);
	}

	public static class Screen
	{
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Time
	{
		internal static double now;

		public static float time => (float)now;
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Input
	{
		public static LocationService location { get; } = new LocationService();
	}

	public enum LocationServiceStatus
	{
		Stopped,
		Initializing,
		Running,
		Failed
	}

	public struct LocationInfo
	{
		public float latitude;
		public float longitude;
	}

	// The device's location: set by the host or a test (enabled or not, a position, a failure, or
	// the seconds it takes to start).
	public class LocationService
	{
		private LocationInfo data;
		private LocationServiceStatus state;
		private DateTime readyAt;

		public bool isEnabledByUser { get; set; }
		public bool fails;
		public float startSeconds;
		public LocationServiceStatus status => state == LocationServiceStatus.Initializing && DateTime.UtcNow >= readyAt ? LocationServiceStatus.Running : state;

		public LocationInfo lastData => data;

		public LocationService()
		{
			Reset();
		}

		public void SetPosition(float latitude, float longitude)
		{
			data.latitude = latitude;
			data.longitude = longitude;
		}

		public void Start()
		{
			state = fails || !isEnabledByUser ? LocationServiceStatus.Failed : startSeconds > 0 ? LocationServiceStatus.Initializing : LocationServiceStatus.Running;
			readyAt = DateTime.UtcNow.AddSeconds(startSeconds);
		}

		internal void Reset()
		{
			isEnabledByUser = true;
			fails = false;
			startSeconds = 0;
			state = LocationServiceStatus.Stopped;
			data = new LocationInfo();
			SetPosition(31.4754f, 74.3431f);
		}
	}

	// Assets are blank placeholders with just a name.
	public class Sprite : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		/// <summary>
		/// Nothing is played: a clip that is not null only has its name printed.
		/// </summary>
		public void PlayOneShot(AudioClip clip)
		{
			if (clip == null)
				Debug.LogError("PlayOneShot was called with a null AudioClip.");
			else
				Console.WriteLine("[sound] " + clip.name);
		}
	}
}
