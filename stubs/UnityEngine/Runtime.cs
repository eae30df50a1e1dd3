// Plain stand-in for the Unity engine (UnityEngine): Time, Input, Application, Debug, SystemInfo.
using System;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale = 1;

		internal static void Advance(float seconds)
		{
			frameCount++;
			deltaTime = seconds * timeScale;
			time += deltaTime;
			unscaledTime += seconds;
		}

		internal static void Reset()
		{
			deltaTime = time = unscaledTime = 0;
			frameCount = 0;
			timeScale = 1;
		}
	}

	public enum KeyCode { None, Escape, Space, Return, UpArrow, DownArrow, RightArrow, LeftArrow, RightControl, LeftControl }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static bool GetKey(KeyCode key) { return Engine.keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
		public static int touchCount { get { return Engine.touches.Length; } }
		public static Touch GetTouch(int index) { return Engine.touches[index]; }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static string persistentDataPath { get { return Engine.PersistentDataPath; } }
		/// <summary>
		/// This gives the app's base directory, not Unity's game data folder.
		/// </summary>
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/'); } }
		public static NetworkReachability internetReachability { get { return Engine.Reachability; } }

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void LoadLevel(string name) { Engine.RequestLevel(name); }

		/// <summary>
		/// This only prints the URL to the console. Unity opens it with the system's handler.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

		public static void Quit() { Engine.Quit(); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return Environment.MachineName.ToLowerInvariant(); } }
	}
}
