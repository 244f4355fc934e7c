// Stand-in for the game's web servers (track, version, ads, best times, ratings, licence), which
// cannot be had here: this file holds the state of the dynamic endpoints, kept in memory for the
// life of one GameServer instance. GameState keeps the best (lowest) time sent per track for
// GetTime.php and every rating sent per track for SetRating.php / GetRating.php /
// GetRating2.php. It also checks the request hashes the game builds with Md5.Md5Sum (lower-case
// hex MD5 of the UTF-8 text) and formats the numbers the way UnityScript's parseFloat reads them.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace StandInServer
{
	public sealed class GameState
	{
		// Salts as the game spells them: GameGUI.UpdateTrackTime, GameGUI.GetRating and
		// GameGUI.SetRating use the first, GUISettingss.GetRating uses the second.
		public const string TimeAndRatingSalt = "HASH_SALT_PLACEHOLDER";
		public const string Rating2Salt = "YOUR_RATING_SALT";

		private readonly object gate = new object();
		private readonly Dictionary<string, float> bestTimes = new Dictionary<string, float>(StringComparer.Ordinal);
		private readonly Dictionary<string, List<int>> ratings = new Dictionary<string, List<int>>(StringComparer.Ordinal);

		/// <summary>Lower-case hex MD5 of the UTF-8 bytes of text, as the game's Md5.Md5Sum.</summary>
		public static string Md5Hex(string text)
		{
			byte[] digest = MD5.HashData(Encoding.UTF8.GetBytes(text ?? string.Empty));
			return Convert.ToHexString(digest).ToLowerInvariant();
		}

		/// <summary>True when hash is the MD5 of value + salt (hex digits compared without regard to case).</summary>
		public static bool HashMatches(string value, string salt, string hash)
		{
			if (value == null || hash == null) return false;
			return string.Equals(Md5Hex(value + salt), hash.Trim(), StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Reads a time as the game writes it (float.ToString, so '.' or ',' as decimal mark).
		/// Only finite, non-negative numbers count.
		/// </summary>
		public static bool TryParseTime(string text, out float seconds)
		{
			seconds = 0f;
			if (string.IsNullOrWhiteSpace(text)) return false;
			string t = text.Trim();
			if (!float.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
			{
				if (t.IndexOf('.') >= 0 || !float.TryParse(t.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
					return false;
			}
			return !float.IsNaN(seconds) && !float.IsInfinity(seconds) && seconds >= 0f;
		}

		/// <summary>Plain decimal text with '.', at most two decimals (no exponent, no thousands separator).</summary>
		public static string FormatNumber(double value)
		{
			string s = value.ToString("0.##", CultureInfo.InvariantCulture);
			return s == "-0" ? "0" : s;
		}

		/// <summary>
		/// A time as the shortest text that reads back to the same float, e.g. "12.5" or "73.28125",
		/// in plain decimal form.
		/// </summary>
		public static string FormatTime(float seconds)
		{
			string s = seconds.ToString("R", CultureInfo.InvariantCulture);
			if (s.IndexOf('E') >= 0 || s.IndexOf('e') >= 0)
				s = ((double)seconds).ToString("0.##########", CultureInfo.InvariantCulture);
			return s;
		}

		/// <summary>Records a time for a track and returns the best (lowest) time now known for it.</summary>
		public float SubmitTime(string track, float seconds)
		{
			lock (gate)
			{
				float best;
				if (!bestTimes.TryGetValue(track, out best) || seconds < best)
				{
					best = seconds;
					bestTimes[track] = best;
				}
				return best;
			}
		}

		/// <summary>Best time known for a track, or null.</summary>
		public float? GetBestTime(string track)
		{
			lock (gate)
			{
				float best;
				return bestTimes.TryGetValue(track, out best) ? best : (float?)null;
			}
		}

		/// <summary>Adds a rating (1 to 5) for a track.</summary>
		public void AddRating(string track, int rating)
		{
			lock (gate)
			{
				List<int> list;
				if (!ratings.TryGetValue(track, out list))
				{
					list = new List<int>();
					ratings[track] = list;
				}
				list.Add(rating);
			}
		}

		/// <summary>Average rating and number of ratings for a track (0 and 0 when none).</summary>
		public void GetRating(string track, out double average, out int count)
		{
			lock (gate)
			{
				List<int> list;
				average = 0;
				count = 0;
				if (!ratings.TryGetValue(track, out list) || list.Count == 0) return;
				long sum = 0;
				foreach (int r in list) sum += r;
				count = list.Count;
				average = (double)sum / count;
			}
		}
	}
}
