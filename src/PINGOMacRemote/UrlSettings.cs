using System;
using System.Collections;
using WinRemote;

namespace PINGOMacRemote
{
	class UrlSettings : IWsType
	{
		public string BaseUrl  {get; set;}
		public string BaseSocketUrl  {get; set;}

		public string Name { get; set; }
		public string Id { get; set; }

		public UrlSettings ( string baseUrl, string baseSocketUrl)
		{
			BaseUrl = baseUrl;
			BaseSocketUrl = baseSocketUrl;
		}

		public static string GetSocketFromServer(){
			var helper = new WsHelper<UrlSettings>();
			var hash = new Hashtable();
			return helper.Get("socket-url.txt", hash);
		}

		/// <summary>
		/// Sets Settings.BaseUrl and Settings.BaseSocketUrl in order: built-in defaults, then the
		/// socket address from the server if it can be reached, then non-empty stored values, which
		/// win.
		/// </summary>
		public static void SetUrls(){
			
			// Initially set base url variables
			Settings.BaseUrl = Settings.DEFAULT_BASE_URL;
			Settings.BaseSocketUrl = Settings.FALLBACK_SOCKET_URL;

			// If PINGO server reachable, try to fetch socket url
			Console.WriteLine ("Before 1st reachibility");
			if (Reachability.IsPingoReachable ()) {
				Console.WriteLine ("After 1st reachibility");
				// The fetched text is trimmed, so a trailing newline in socket-url.txt does not
				// end up in the address.
				Settings.BaseSocketUrl = GetSocketFromServer ().Trim();
			}

			// Store default socket url for preferences
			Settings.DefaultSocketUrl = Settings.BaseSocketUrl;

			// Overwrite base urls with sqlite values, if not empty
			var baseUrlSqlite = DBController.RetrieveBaseUrl();
			var baseSocketUrlSqlite = DBController.RetrieveBaseSocketUrl();

			if (!"".Equals(baseUrlSqlite)) {
				Settings.BaseUrl = baseUrlSqlite;
			}

			if (!"".Equals(baseSocketUrlSqlite)) {
				Settings.BaseSocketUrl = baseSocketUrlSqlite;
			}
		}
	}



}
