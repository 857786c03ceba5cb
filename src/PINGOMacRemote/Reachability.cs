/*
 * Reports whether the server at Settings.BaseUrl answers a read; any exception counts as
 * unreachable.
 */
using System.Net;
using WinRemote;

namespace PINGOMacRemote
{
	public class Reachability
	{
		public Reachability ()
		{
		}

		public static bool IsPingoReachable(){
			try {
				using (WebClient client = new WebClient ())
				using (client.OpenRead(Settings.BaseUrl))
				{
					return true;
				}
			} catch {
				return false;
			}
		}
	}
}
