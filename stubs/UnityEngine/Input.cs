// Stand-in for Unity's Input, Screen, Application, Debug and Gizmos. The host feeds keys, the mouse and
// touches for one frame; Debug prints to standard output; Gizmos records what is drawn so the host can print it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None, A, X, Z }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum RuntimePlatform { OSXEditor, WindowsEditor, Android }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly List<Touch> touches = new List<Touch>();
		static bool mouse;

		public static Vector3 mousePosition { get; private set; }
		public static int touchCount => touches.Count;
		public static Touch GetTouch(int index) => touches[index];
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
		public static bool GetMouseButton(int button) => button == 0 && mouse;

		// Host side: a key pressed, or a touch and mouse press at a screen point, for the next frame.
		public static void PressKey(KeyCode key) => keys.Add(key);
		public static void Tap(Vector2 screenPosition)
		{
			touches.Add(new Touch { position = screenPosition, phase = TouchPhase.Began });
			mousePosition = screenPosition;
			mouse = true;
		}

		internal static void EndFrame()
		{
			keys.Clear();
			touches.Clear();
			mouse = false;
		}
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	public static class Application
	{
		public static bool isEditor;
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static string persistentDataPath = System.IO.Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "RunnerGame");
		public static void OpenURL(string url) => Debug.Log($"[Application] OpenURL {url}");
	}

	public static class Debug
	{
		public static bool isDebugBuild;
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine($"Error: {message}");
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static readonly List<string> drawn = new List<string>();
		public static void DrawLine(Vector3 from, Vector3 to) => drawn.Add($"line {from} -> {to} {color}");
		public static void DrawSphere(Vector3 center, float radius) => drawn.Add($"sphere {center} r={radius} {color}");
		public static void DrawWireSphere(Vector3 center, float radius) => drawn.Add($"wire sphere {center} r={radius} {color}");
	}
}
