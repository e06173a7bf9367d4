// Stand-in for the Facebook SDK (sign-in and friends), a sign-in service that is not rebuilt: the
// signed-in account and its friends come from the environment, FB_USER_ID and FB_FRIENDS as
// id:Name,id:Name. Callbacks come on the next frame, through the caller's SynchronizationContext.
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}

	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(InitDelegate onInitComplete)
		{
			IsInitialized = true;
			Later(() => onInitComplete());
		}

		/// <summary>
		/// Empty here; the Facebook SDK's ActivateApp logs an app activation event.
		/// </summary>
		public static void ActivateApp()
		{
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			string userId = Environment.GetEnvironmentVariable("FB_USER_ID");
			if (!string.IsNullOrEmpty(userId))
				AccessToken.CurrentAccessToken = new AccessToken(userId, new List<string>(permissions));
			Later(() => callback(new Result(AccessToken.CurrentAccessToken == null ? "Login cancelled" : null, null)));
		}

		/// <summary>
		/// Ignores query and method and answers with the signed-in id and FB_FRIENDS, whereas the
		/// SDK sends the query to the Graph API.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			if (!IsLoggedIn)
			{
				Later(() => callback(new Result("Nobody is logged in", null)));
				return;
			}
			List<object> friends = new List<object>();
			foreach (string entry in (Environment.GetEnvironmentVariable("FB_FRIENDS") ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] idAndName = entry.Split(':', 2);
				friends.Add(new Dictionary<string, object> { { "id", idAndName[0].Trim() }, { "name", idAndName.Length > 1 ? idAndName[1].Trim() : string.Empty } });
			}
			Dictionary<string, object> result = new Dictionary<string, object>
			{
				{ "id", AccessToken.CurrentAccessToken.UserId },
				{ "friends", new Dictionary<string, object> { { "data", friends } } }
			};
			Later(() => callback(new Result(null, result)));
		}

		private static void Later(Action action)
		{
			SynchronizationContext context = SynchronizationContext.Current;
			if (context != null)
				context.Post(state => action(), null);
			else
				action();
		}

		private class Result : ILoginResult, IGraphResult
		{
			public Result(string error, IDictionary<string, object> resultDictionary)
			{
				Error = error;
				ResultDictionary = resultDictionary;
				RawResult = resultDictionary == null ? null : JsonSerializer.Serialize(resultDictionary);
			}

			public string Error { get; private set; }
			public IDictionary<string, object> ResultDictionary { get; private set; }
			public string RawResult { get; private set; }
			public AccessToken AccessToken { get { return AccessToken.CurrentAccessToken; } }
		}
	}
}
