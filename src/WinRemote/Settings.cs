using System.Collections;
using System.Collections.Generic;

namespace WinRemote
{
	/// <summary>
	/// The app's shared state: server addresses, the signed-in user's token, the chosen session and the
	/// user's questions.
	/// </summary>
	public static class Settings
	{
		public const string DEFAULT_BASE_URL = "http://localhost:3000";
		public const string FALLBACK_SOCKET_URL = "ws://localhost:3000/faye";

		public static string BaseUrl { get; set; }
		public static string BaseSocketUrl { get; set; }
		public static string DefaultSocketUrl { get; set; }
		public static string AuthToken { get; set; }
		public static Event Session { get; set; }
		public static List<Question> AllQuestionList { get; set; }

		public static string SignUpUrl {
			get { return BaseUrl + "/users/sign_up"; }
		}

		/// <summary>
		/// Loads the signed-in user's questions; needs AuthToken.
		/// </summary>
		public static void BuildLists()
		{
			AllQuestionList = new WsHelper<Question>().GetList("api/questions", new Hashtable());
		}
	}
}
