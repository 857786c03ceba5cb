using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace WinRemote
{
	/// <summary>
	/// A session of the signed-in user, with the survey that was started in it last.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class Event : IWsType
	{
		[JsonProperty("id")]
		public string Id { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("token")]
		public string Token { get; set; }

		[JsonProperty("latest_survey")]
		public Survey LatestSurvey { get; set; }

		/// <summary>
		/// A fresh copy of this event from the server; this one is left as it is.
		/// </summary>
		public Event ReloadLatestSurvey()
		{
			return new WsHelper<Event>().GetObject("api/events/" + Token, new Hashtable());
		}

		public static List<Event> All()
		{
			return new WsHelper<Event>().GetList("api/events", new Hashtable());
		}
	}
}
