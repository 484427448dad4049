// Stand-in for the engine's device and platform classes (UnityEngine): the console takes the log and
// the vibration, the example feeds the keys and the tilt, and Application.Quit ends the example.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine("log: " + message); }
		public static void LogWarning(object message) { Console.WriteLine("warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("error: " + message); }
	}

	public enum ScreenOrientation { Portrait, LandscapeLeft }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int sleepTimeout;
		public static ScreenOrientation orientation;
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		/// <summary>Set by Quit; the example ends.</summary>
		public static bool quit;

		public static void Quit() { quit = true; }
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		/// <summary>The device's tilt, as the example sets it.</summary>
		public static Vector3 acceleration;

		/// <summary>The key reads as down during the next frame.</summary>
		public static void PressKey(KeyCode key) { keysDown.Add(key); }

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
	}

	public static class Handheld
	{
		public static void Vibrate() { Console.WriteLine("(the phone vibrates)"); }
	}

	public static class Random
	{
		private static readonly System.Random _random = new System.Random();

		/// <summary>The upper bound is excluded.</summary>
		public static int Range(int min, int max) { return _random.Next(min, max); }
	}
}
