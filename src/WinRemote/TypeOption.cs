using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace WinRemote
{
	class TypeOption
	{
		public string Name { get; set; }

		public string name_de { get; set; }

		public string name_en { get; set; }
		/// <summary>
		/// Creates a List of TypeOptions from a JArray.
		/// </summary>
		/// <returns>The list.</returns>
		/// <param name="json">Input Jason Array</param>
		public static List<TypeOption> ToList(JArray json, JArray json_de, JArray json_en)
		{
			List<TypeOption> toReturn = new List<TypeOption>();
			// An empty first German name means no localized names exist, so each raw value serves
			// as all three names. Otherwise json_de and json_en are read by index and must be at
			// least as long as json. An empty json_de throws here.
			if (json_de[0].ToString().Equals("")) ///no names has been set for this type
			{
				//take default names will be given
				foreach (JValue jv in json)
					toReturn.Add(new TypeOption(jv, jv, jv));
			} else {
				for (int i = 0; i < json.Count; i++)
					toReturn.Add(new TypeOption((JValue)json[i], (JValue)json_de[i], (JValue)json_en[i]));
			}
			return toReturn;
		}

		public TypeOption(JValue jv, JValue jv_de, JValue jv_en)
		{
			Name = jv.ToString();
			name_de = jv_de.ToString();
			name_en = jv_en.ToString();
		}

		public override string ToString()
		{
			if (System.Globalization.CultureInfo.CurrentCulture.Name.Contains("de"))
				return name_de;
			return name_en;
		}
	}
}
