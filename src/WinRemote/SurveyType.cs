/*
 * Survey type whose Name is an alias for its type field, with a display name chosen by culture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace WinRemote
{
	internal class SurveyType : IWsType
	{
		public string Id { get; set; }

		public string Name {
			get {
				return type;
			}
			set {
				type = value;
			}
		}

		public string Name_de { get; set; }

		public string Name_en { get; set; }

		public string type { get; set; }

		public List<TypeOption> options { get; set; }

		/// <summary>
		/// Picks the German name for any culture name containing "de", such as "de-DE", and the
		/// English name for all others.
		/// </summary>
		public override string ToString()
		{
			if (System.Globalization.CultureInfo.CurrentCulture.Name.Contains("de"))
				return Name_de;
			return Name_en;
		}



	}
}
