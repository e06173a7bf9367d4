// Stand-in for the Facebook SDK's access token of the signed-in account.
using System.Collections.Generic;

namespace Facebook.Unity
{
	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; set; }

		public AccessToken(string userId, IEnumerable<string> permissions)
		{
			UserId = userId;
			Permissions = permissions;
		}

		public string UserId { get; private set; }
		public IEnumerable<string> Permissions { get; private set; }
	}
}
