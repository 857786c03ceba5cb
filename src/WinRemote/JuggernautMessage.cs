using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WinRemote
{
	/// <summary>
	/// OptIn means only the JsonProperty members are written or read.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class JuggernautMessage
	{
		[JsonProperty("channel")]
		public string Channel { get; set; }

		[JsonProperty("type")]
		public string Type { get; set; }

		[JsonProperty("data")]
		public PingoRemoteEvent Data { get; set; }

		public string ToJsonString()
		{
			return JsonConvert.SerializeObject(this);
		}

		public static JuggernautMessage Deserialize(string jsonString)
		{
			return JsonConvert.DeserializeObject<JuggernautMessage>(jsonString);
		}

		/// <summary>
		/// Json.NET calls ShouldSerialize methods by naming convention, so Data is left out of the
		/// JSON when it is null.
		/// </summary>
		public bool ShouldSerializeData()
		{
			return (Data != null);
		}

		/// <summary>
		/// Likewise leaves out "type" when Type is null, so a message can carry only a channel.
		/// </summary>
		public bool ShouldSerializeType()
		{
			return (Type != null);
		}
	}
}
