// Stand-in for the Unity engine (UnityEngine): the small engine types and services the scripts use.
using System;
using System.IO;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}

	/// <summary>There is no sound device here: Play has nothing to play on.</summary>
	public class AudioSource : MonoBehaviour
	{
		public float volume = 1f;

		public void Play() { }
	}

	public static class Debug
	{
		/// <summary>To standard error, so that standard output stays the screen.</summary>
		public static void Log(object message) { Console.Error.WriteLine(message); }
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) { return Math.Max(min, Math.Min(max, value)); }
	}

	/// <summary>A 640 x 960 portrait phone; a test may turn it.</summary>
	public static class Screen
	{
		public static int width = 640;
		public static int height = 960;
	}

	public static class Application
	{
		/// <summary>Set by Quit; host/ ends the program when it sees it.</summary>
		public static bool quitting { get; private set; }

		/// <summary>A folder under the user's local application data (XDG_DATA_HOME moves it).</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "FinancialCalculator");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void OpenURL(string url) { Console.WriteLine("open URL: " + url); }

		public static void Quit() { quitting = true; }
	}

	/// <summary>The app store's genuineness check: this build is never the store's, so it is not genuine.</summary>
	public static class iPhoneUtils
	{
		public static bool isApplicationGenuineAvailable { get { return true; } }

		public static bool isApplicationGenuine { get { return false; } }
	}
}
