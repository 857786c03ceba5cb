using System.Collections;
using Newtonsoft.Json;

namespace WinRemote
{
	/// <summary>
	/// One vote in a session. Durations go to the server in whole seconds.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class Survey : IWsType
	{
		[JsonProperty("id")]
		public string Id { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }

		public void Stop()
		{
			Act("stop", new Hashtable());
		}

		/// <summary>
		/// Runs this survey again for the given seconds.
		/// </summary>
		public void Continue(double seconds)
		{
			Act("continue", new Hashtable { { "duration", (int)seconds } });
		}

		/// <summary>
		/// Starts a new survey with the same settings, which becomes the event's latest.
		/// </summary>
		public void Repeat(double seconds)
		{
			Act("repeat", new Hashtable { { "duration", (int)seconds } });
		}

		void Act(string action, Hashtable parameters)
		{
			new WsHelper<Survey>().Post("api/surveys/" + Id + "/" + action, parameters);
		}

		public static Survey PostSurvey(string eventToken, string type, string duration, string option)
		{
			return new WsHelper<Survey>().Post("api/events/" + eventToken + "/surveys",
				new Hashtable { { "type", type }, { "duration", duration }, { "option", option } });
		}
	}
}
