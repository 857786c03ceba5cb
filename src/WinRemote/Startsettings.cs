/*
 * Fetches the server's quick-start settings with one GET of api/startsettings and parses the JSON
 * into the static type list and duration choices, so get must run before either list is read.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace WinRemote
{
	/// <summary>
	/// The question types and duration choices that the server offers for a quick start.
	/// </summary>
	internal static class Startsettings
	{
		public static List<SurveyType> TypeList { get; set; }

		public static List<Duration> DURATION_CHOICES { get; set; }

		public static void get()
		{
			var json = JObject.Parse(new WsHelper<SurveyType>().Get("api/startsettings", new Hashtable()));
			// Each question type becomes a SurveyType; if the question_types key is missing,
			// Select receives null and throws.
			TypeList = json["question_types"].Select(t => new SurveyType {
				type = (string)t["type"],
				Name_de = (string)t["name_de"],
				Name_en = (string)t["name_en"],
				options = TypeOption.ToList((JArray)t["options"], (JArray)t["options_de"], (JArray)t["options_en"])
			}).ToList();
			DURATION_CHOICES = Duration.toList((JArray)json["duration_choices"]);
		}
	}
}
