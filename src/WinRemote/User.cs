using System.Collections;
using System.Net;
using Newtonsoft.Json.Linq;
using RestSharp;

namespace WinRemote
{
	internal static class User
	{
		/// <summary>
		/// Returns the auth token, "invalid" when the server refuses the pair (401), or
		/// "connection_issue" when there is no answer or any other status.
		/// </summary>
		public static string Authenticate(string email, string password)
		{
			try {
				var response = new WsHelper<IWsType>().Execute("api/login", Method.POST,
					new Hashtable { { "email", email }, { "password", password } });
				if (response.StatusCode == HttpStatusCode.Unauthorized)
					return "invalid";
				if (response.StatusCode != HttpStatusCode.OK)
					return "connection_issue";
				return (string)JObject.Parse(response.Content)["auth_token"];
			} catch {
				return "connection_issue";
			}
		}

		/// <summary>
		/// False when the server refuses the token or cannot be reached.
		/// </summary>
		public static bool IsTokenValid(string token)
		{
			try {
				var response = new WsHelper<IWsType>().Execute("api/check_token", Method.GET,
					new Hashtable { { "auth_token", token } });
				return response.StatusCode == HttpStatusCode.OK;
			} catch {
				return false;
			}
		}

		public static void Logout()
		{
			DBController.StoreAuthToken(null);
			Settings.AuthToken = null;
		}
	}
}
