/*
 * Models a survey duration in seconds: it formats the seconds for display and snaps requested
 * times to the allowed choices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WinRemote
{
	internal class Duration : IWsType
	{
		public string Id { get; set; }

		public string Name { get; set; }

		private static int[] _durationSeconds;

		/// <summary>
		/// Loaded on first read by calling Startsettings.get() when its DURATION_CHOICES is null;
		/// the derived array is then cached until the setter replaces it.
		/// </summary>
		public static int[] DurationSeconds {
			get {
				if (Startsettings.DURATION_CHOICES == null)
					Startsettings.get();
				if (_durationSeconds == null) {
					_durationSeconds = Startsettings.DURATION_CHOICES.Select(d => d.sec).ToArray();
				}
				return _durationSeconds;
			}

			set {
				_durationSeconds = value;
			}
		}

		public int sec {
			get;
			set;
		}

		public Duration(int sec)
		{
			this.sec = sec;
		}

		public override string ToString()
		{

			return ConvertSeconds(sec);
		}
		public static List<Duration> toList(JArray ja)
		{
			List<Duration> Durationlist = new List<Duration>();
			// Each array element is cast to int, so any element that is not a number throws.
			foreach (JValue jt in ja)
				Durationlist.Add(new Duration((int)jt));
			return Durationlist;
		}

		/// <summary>
		/// Converts the seconds.
		/// </summary>
		/// <returns>The seconds.</returns>
		/// <param name="sec">Seconds to convert</param>
		public static string ConvertSeconds(int sec)
		{
			string toReturn_min;
			string toReturn_sec = "";
			// For example, 125 gives "2" and "05 min", so the result is "2:05 min"; 45 goes to the
			// else branch and gives "45s".
			if (sec >= 60) {
				toReturn_min = (sec / 60).ToString();
				if (sec % 60 < 10)
					toReturn_sec = "0" + (sec % 60) + " min";
				else
					toReturn_sec = (sec % 60) + " min";
			} else {
				return sec + "s";
			}
			return toReturn_min + ":" + toReturn_sec;

		}

		/// <summary>
		/// For example, with choices 30, 60 and 120 and sec 100, the distances are 70, 40 and 20,
		/// so 120 wins; on a tie the earlier index is kept because the comparison is strict.
		/// </summary>
		public static int GetClosestDuration(int sec)
		{

			var curIndex = 0;

			// find closest duration option
			for (int i = 1; i < DurationSeconds.Length; i++) {
				if (Math.Abs(DurationSeconds[i] - sec) < Math.Abs(DurationSeconds[curIndex] - sec)) {
					curIndex = i;
				}
			}
			// if less than smallest
			if (sec < DurationSeconds.Min())
				return DurationSeconds[0];

			return DurationSeconds[curIndex];

		}
	}
}
