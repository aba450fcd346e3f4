// Stand-in for the Unity engine's Application, Screen, SystemInfo, Debug, Handheld, Network and GUI
// (UnityEngine) on an Android device: folders come from settings, logging goes to the console.
using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, PS3 = 9, XBOX360 = 10, Android = 11, NaCl = 12, LinuxPlayer = 13,
		FlashPlayer = 15, MetroPlayerX86 = 18, MetroPlayerX64 = 19, MetroPlayerARM = 20, WP8Player = 21, BlackBerryPlayer = 22
	}

	public sealed class Application
	{
		static string sPersistent, sStreaming, sData;

		// Sets the persistent and streaming folders (tests point them at a temporary folder).
		public static void SetPaths(string persistent, string streaming)
		{
			sPersistent = Path.GetFullPath(persistent);
			sStreaming = Path.GetFullPath(streaming);
			Directory.CreateDirectory(sPersistent);
			Directory.CreateDirectory(sStreaming);
			PlayerPrefs.ClearCache();
		}
		static string Folder(ref string field, string variable, string fallback)
		{
			if (field == null)
			{
				string v = Environment.GetEnvironmentVariable(variable);
				field = Path.GetFullPath(string.IsNullOrEmpty(v) ? Path.Combine(Directory.GetCurrentDirectory(), fallback) : v);
			}
			Directory.CreateDirectory(field);
			return field;
		}
		public static string persistentDataPath { get { return Folder(ref sPersistent, "GAME_DATA_PATH", "run/persistent"); } }
		public static string streamingAssetsPath { get { return Folder(ref sStreaming, "GAME_STREAMING_PATH", "run/streaming"); } }
		public static string dataPath { get { return Folder(ref sData, "GAME_APP_DATA_PATH", "run/app"); } }
		public static string absoluteURL { get { return ""; } }
		public static bool isPlaying { get { return true; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int loadedLevel { get; internal set; }
		// Loads a level at the end of the frame: objects not kept by DontDestroyOnLoad are destroyed and
		// Player.LevelBuilder builds the level's objects.
		public static void LoadLevel(int index) { Scene.sPendingLevel = index; }
		public static void LoadLevel(string name) { LoadLevel(int.TryParse(name, out int i) ? i : 0); }
		public static void Quit() { Debug.Log("Application.Quit"); Player.QuitRequested = true; }
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
	}

	public sealed class Screen
	{
		public static int width { get { return 640; } }
		public static int height { get { return 1136; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public sealed class SystemInfo
	{
		public static string operatingSystem { get { return "Android OS (" + RuntimeInformation.OSDescription + ")"; } }
	}

	public sealed class Debug
	{
		static void Write(string level, object message) { Console.Out.WriteLine("[" + level + "] " + (message ?? "Null")); }
		public static void Log(object message) { Write("Log", message); }
		public static void Log(object message, Object context) { Write("Log", message); }
		public static void LogWarning(object message) { Write("Warning", message); }
		public static void LogWarning(object message, Object context) { Write("Warning", message); }
		public static void LogError(object message) { Write("Error", message); }
		public static void LogError(object message, Object context) { Write("Error", message); }
		public static void LogException(Exception exception) { Write("Exception", exception); }
		public static void LogException(Exception exception, Object context) { Write("Exception", exception); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }
	public enum FullScreenMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }

	public sealed class Handheld
	{
		// There is no video output; the movie ends at once.
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Debug.Log("Handheld.PlayFullScreenMovie: " + path);
			return true;
		}
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { return PlayFullScreenMovie(path, bgColor, controlMode, FullScreenMovieScalingMode.AspectFit); }
		public static bool PlayFullScreenMovie(string path, Color bgColor) { return PlayFullScreenMovie(path, bgColor, FullScreenMovieControlMode.Full); }
		public static bool PlayFullScreenMovie(string path) { return PlayFullScreenMovie(path, Color.black); }
	}

	public struct NetworkPlayer
	{
		readonly string mIp;
		internal NetworkPlayer(string ip) { mIp = ip; }
		public string ipAddress { get { return mIp ?? "127.0.0.1"; } }
	}

	public sealed class Network
	{
		// This machine's first up, non-loopback IPv4 address.
		public static NetworkPlayer player
		{
			get
			{
				try
				{
					foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
					{
						if (ni.OperationalStatus != OperationalStatus.Up || ni.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;
						var addr = ni.GetIPProperties().UnicastAddresses.FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork);
						if (addr != null) return new NetworkPlayer(addr.Address.ToString());
					}
				}
				catch (Exception) { }
				return new NetworkPlayer("127.0.0.1");
			}
		}
	}

	public class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static void Label(Rect position, string text) { }
		public static bool Button(Rect position, string text) { return false; }
	}
}
