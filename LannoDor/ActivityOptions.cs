/*
 * Turns the activity display settings stored in the current profile into ActivityOption flag
 * values and back. Each event kind (quit, part, join, kick, topic, mode, nick, CTCP) reads a
 * '+'-separated string such as "Channel + Query" under its own key, with a fixed default, and
 * StrToOption folds that string into flags. OptionToStr writes flags in the same format.
 * Away-message hiding, its regex and ping hiding are read as plain values, either from a given
 * Profile or from the main form's profile.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Welsabex.Common;
using LannoDor.Settings;

namespace LannoDor
{
	public static class ActivityOptions
	{
		public const string HideAwayMessagesKey = "Activity.HideAway";
		public const string HideAwayRegexKey = "Activity.HideAwayRegex";
		public const string DefaultAwayRegex = "is away|is gone|is back|autoaway";

		public static bool BitCheck(ActivityOption x, ActivityOption bit)
		{
			return Util.BitCheck((int)x, (int)bit);
		}


		/// <summary>
		/// Matching ignores case, surrounding spaces and unknown words, and unknown words leave the
		/// result unchanged. For example, "Channel + Query" splits into "Channel " and " Query",
		/// which gives Hide | Channel | Query. An empty string yields Hide.
		/// </summary>
		public static ActivityOption StrToOption(string str)
		{
			string[] items = str.Split(new char[] { '+' }, StringSplitOptions.RemoveEmptyEntries);
			ActivityOption option = ActivityOption.Hide;

			foreach (string item in items)
			{
				string cur = item.ToLower().Trim();

				if (cur == "active")
					option |= ActivityOption.Active;
				else if (cur == "channel")
					option |= ActivityOption.Channel;
				else if (cur == "query")
					option |= ActivityOption.Query;
				else if (cur == "server")
					option |= ActivityOption.Server;
			}

			return option;
		}

		/// <summary>
		/// Output uses the same names and " + " separator that StrToOption parses, so a value
		/// round-trips; flags are listed in the fixed order Active, Channel, Query, Server.
		/// </summary>
		public static string OptionToStr(ActivityOption option)
		{
			if (option == ActivityOption.Hide)
				return "Hide";

			List<string> parts = new List<string>();

			if (BitCheck(option, ActivityOption.Active))
				parts.Add("Active");

			if (BitCheck(option, ActivityOption.Channel))
				parts.Add("Channel");

			if (BitCheck(option, ActivityOption.Query))
				parts.Add("Query");

			if (BitCheck(option, ActivityOption.Server))
				parts.Add("Server");

			return String.Join(" + ", parts.ToArray());
		}


		/// <summary>
		/// The key is prefixed with "Activity.Events.", so "Quit" reads "Activity.Events.Quit".
		/// When the profile has no such entry, def is used and parsed like a stored value.
		/// </summary>
		public static ActivityOption GetProfileOption(string key, string def)
		{
			string str = MainForm.Instance.Profile.GetString(String.Format("Activity.Events.{0}", key), def);
			return StrToOption(str);
		}


		public static ActivityOption GetQuitOption()
		{
			return GetProfileOption("Quit", "Channel + Query");
		}


		public static ActivityOption GetPartOption()
		{
			return GetProfileOption("Part", "Channel + Query");
		}


		public static ActivityOption GetJoinOption()
		{
			return GetProfileOption("Join", "Channel + Query");
		}


		public static ActivityOption GetKickOption()
		{
			return GetProfileOption("Kick", "Channel + Query");
		}


		public static ActivityOption GetTopicOption()
		{
			return GetProfileOption("Topic", "Channel");
		}


		public static ActivityOption GetModeOption()
		{
			return GetProfileOption("Mode", "Channel");
		}


		public static ActivityOption GetNickOption()
		{
			return GetProfileOption("Nick", "Channel + Query");
		}


		public static ActivityOption GetCtcpOption()
		{
			return GetProfileOption("Ctcp", "Server + Active");
		}


		public static bool GetHideAwayMessages()
		{
			return GetHideAwayMessages(MainForm.Instance.Profile);
		}


		public static bool GetHideAwayMessages(Profile profile)
		{
			return profile.GetBool(ActivityOptions.HideAwayMessagesKey, false);
		}


		public static string GetHideAwayRegex()
		{
			return GetHideAwayRegex(MainForm.Instance.Profile);
		}

		public static string GetHideAwayRegex(Profile profile)
		{
			return profile.GetString(ActivityOptions.HideAwayRegexKey, ActivityOptions.DefaultAwayRegex);
		}

		public static bool GetHidePing()
		{
			return GetHidePing(MainForm.Instance.Profile);
		}

		public static bool GetHidePing(Profile profile)
		{
			return profile.GetBool("Activity.HidePing", true);
		}
	}
}
