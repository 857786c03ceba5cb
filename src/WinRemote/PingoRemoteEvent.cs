/*
 * Event payload carried in the data field of a JuggernautMessage; it can be built by Json.NET or
 * parsed by hand from a raw string.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WinRemote
{
	[JsonObject(MemberSerialization.OptIn)]
	public class PingoRemoteEvent
	{
		[JsonProperty("type")]
		public string Type { get; set; }

		[JsonProperty("payload")]
		public string Payload { get; set; }

		[JsonProperty("iteration")]
		public int Iteration { get; set; }

		[JsonProperty("timestamp")]
		public string Timestamp { get; set; }

		public string ToJsonString()
		{
			return JsonConvert.SerializeObject(this);
		}

		public static PingoRemoteEvent Deserialize(string jsonString)
		{
			return JsonConvert.DeserializeObject<PingoRemoteEvent>(jsonString);
		}

		/// <summary>
		/// Splits on commas and tests each piece in order, so a piece containing "type" never
		/// reaches the payload check, and Timestamp is never set. For example,
		/// {"type":"start","payload":5,"iteration":2} gives Type "start" (second-to-last
		/// quote-split part), Payload "5" (text after the last colon), and Iteration 2 (after the
		/// colon, cut at "}").
		/// </summary>
		public static PingoRemoteEvent FromMsg(object data)
		{
			PingoRemoteEvent toReturn = new PingoRemoteEvent();
			string[] input = (data as string).Split(',');
			for (int i = 0; i < input.Length; i++) {
				string[] temp;
				if (input[i].Contains("type")) {

					temp = input[i].Split('"');
					toReturn.Type = temp[temp.Length - 2];
				} else if (input[i].Contains("payload")) {
					temp = input[i].Split(':');
					toReturn.Payload = temp[temp.Length - 1];
				} else if (input[i].Contains("iteration")) {
					temp = input[i].Split(':');
					string[] temp2 = temp[temp.Length - 1].Split('}');
					toReturn.Iteration = Convert.ToInt32(temp2[0]);
				}
			}
			return toReturn;


		}
	}
}
