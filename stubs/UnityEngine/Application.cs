// Stand-in for UnityEngine.Application, RuntimePlatform and SystemLanguage (paths from GAME_DATA_DIR, genuine from GAME_GENUINE).
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine.StandIn;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity, dataPath and persistentDataPath name one directory that is created on demand,
	/// isPlaying is always true, OpenURL only logs, and platform never reports an editor.
	/// </summary>
	public static class Application
	{
		static string Dir()
		{
			string d = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
			if (string.IsNullOrEmpty(d)) d = Path.Combine(Path.GetTempPath(), "game-data");
			Directory.CreateDirectory(d);
			return d.Replace('\\', '/').TrimEnd('/');
		}

		public static string dataPath => Dir();
		public static string persistentDataPath => Dir();
		public static string identifier => System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name ?? "";
		public static int targetFrameRate { get; set; } = -1;
		public static bool isPlaying => true;
		public static bool genuineCheckAvailable => true;
		public static bool genuine
		{
			get
			{
				// Unity checks the build itself; here any value but "0" or "false", unset
				// included, counts as genuine.
				string g = Environment.GetEnvironmentVariable("GAME_GENUINE");
				return !(g == "0" || string.Equals(g, "false", StringComparison.OrdinalIgnoreCase));
			}
		}

		public static RuntimePlatform platform =>
			RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer :
			RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

		public static SystemLanguage systemLanguage
		{
			get
			{
				CultureInfo c = CultureInfo.CurrentUICulture;
				while (!c.IsNeutralCulture && c.Parent != c && !string.IsNullOrEmpty(c.Parent.Name)) c = c.Parent;
				return Enum.TryParse(c.EnglishName, out SystemLanguage l) ? l : SystemLanguage.Unknown;
			}
		}

		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
		public static void Quit() => Loop.quit = true;
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20, tvOS = 31
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}
}
