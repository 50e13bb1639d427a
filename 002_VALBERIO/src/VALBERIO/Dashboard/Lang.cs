using System.Collections.Generic;
using VALBERIO.Model;

namespace VALBERIO.Dashboard
{
	/// <summary>
	/// The texts shown to the user, by key, in the device's language. A key with no text is shown as
	/// it is; English is the only table, so other languages fall back to it.
	/// </summary>
	public static class Lang
	{
		private static string culture = "en-US";

		private static readonly Dictionary<string, string> english = new Dictionary<string, string>
		{
			{ "Text0001", "OK" },
			{ "Cancel", "Cancel" },
			{ "Warning", "Warning" },
			{ "Settings", "Settings" },
			{ "NoSettingHandler", ": this setting has no program." },
			{ "TypePassword", ": type the settings password." },
			{ "WrongPassord", ": wrong password." },
			{ "SDCancelWarn", ": shut the device down?" },
			{ "Panel_NullPageIndex", "The page has no index." },
			{ "BatteryCritical", "Battery critical: connect AC power." },
			{ "SdNotMounted", ": no storage card." },
			{ "NoUplinkLicense", "No DC uplink licence." },
			{ "NoFileSelected", "No file chosen." },
			{ "LookupNoMatch", ": not in the lookup file." },
			{ "calibrate", "Calibrate" },
			{ "taskmgr", "Task Manager" },
			{ "datetime", "Date/Time" },
			{ "powermgr", "Power" },
			{ "about", "About" },
			{ "configure", "Configure" },
			{ "shutdown", "Shut Down" },
			{ "exitapp", "Exit to OS" },
		};

		public static void Init(DeviceInfoXML deviceInfo)
		{
			if (deviceInfo != null && !string.IsNullOrEmpty(deviceInfo.Lang))
				culture = deviceInfo.Lang;
		}

		public static string Get(string key)
		{
			string text;
			if (key != null && english.TryGetValue(key, out text))
				return text;
			return key;
		}

		public static string GetCulture()
		{
			return culture;
		}
	}
}
