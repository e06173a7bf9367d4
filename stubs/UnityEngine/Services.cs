// Stand-in for the game engine: the scene list (SceneManager, set by the host) and the ads
// service (Advertisement.Show prints and reports Finished on the next frame).
using System;
using System.IO;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		private static string[] files = new string[0];

		// The build's scene files in order; a scene's name is its file name without extension.
		public static void SetScenes(params string[] sceneFiles) => files = (string[])sceneFiles.Clone();

		public static int sceneCountInBuildSettings => files.Length;

		internal static string NameOf(int index)
			=> index >= 0 && index < files.Length ? Path.GetFileNameWithoutExtension(files[index]) : string.Empty;

		internal static int IndexOf(string name)
		{
			for (int i = 0; i < files.Length; i++)
				if (NameOf(i) == name || files[i] == name)
					return i;
			return -1;
		}

		internal static string FileOf(int index)
		{
			string file = files[index];
			if (!Path.IsPathRooted(file) && File.Exists(Path.Combine(AppContext.BaseDirectory, file)))
				return Path.Combine(AppContext.BaseDirectory, file);
			return file;
		}
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static void Show(string placementId, ShowOptions showOptions)
		{
			Console.WriteLine("[ad] " + placementId);
			Action<ShowResult> callback = showOptions == null ? null : showOptions.resultCallback;
			if (callback != null)
				Player.Context.Post(_ => callback(ShowResult.Finished), null);
		}
	}
}
