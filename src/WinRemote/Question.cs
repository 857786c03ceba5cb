using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace WinRemote
{
	/// <summary>
	/// A question the signed-in user prepared, which can be started as a survey in a session.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class Question : IWsType
	{
		[JsonProperty("id")]
		public string Id { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("tags")]
		public List<string> Tags { get; set; }

		public override string ToString()
		{
			return Name;
		}

		public void StartInEvent(string eventToken, string duration)
		{
			new WsHelper<Survey>().Post("api/events/" + eventToken + "/surveys",
				new Hashtable { { "question_id", Id }, { "duration", duration } });
		}

		public static List<Question> Find_by_Tag(string tag)
		{
			return Settings.AllQuestionList.Where(q => q.Tags.Contains(tag)).ToList();
		}
	}
}
