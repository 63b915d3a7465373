// Stand-in for the Unity engine: time, screen, input, logging, saved preferences, the social
// (sign-in and leaderboard) service and the attributes that the scripts carry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float timeScale = 1f;
	}

	/// <summary>
	/// Set by the host.
	/// </summary>
	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	/// <summary>
	/// The host presses and releases the mouse for one frame.
	/// </summary>
	public static class Input
	{
		private static bool down, up;

		public static Vector3 mousePosition;

		public static void Press(Vector3 position) { down = true; mousePosition = position; }

		public static void Release(Vector3 position) { up = true; mousePosition = position; }

		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }

		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

		internal static void EndFrame() { down = up = false; }
	}

	public static class Debug
	{
		public static void LogError(object message) { Console.Error.WriteLine(message); }
	}

	/// <summary>
	/// No-op: the editor draws gizmos.
	/// </summary>
	public static class Gizmos
	{
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	/// <summary>
	/// Kept in a file beside the program, so entries outlive a restart as on a device.
	/// </summary>
	public static class PlayerPrefs
	{
		public static string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
		private static Dictionary<string, string> entries;

		private static Dictionary<string, string> Entries
		{
			get
			{
				return entries ??= File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
			}
		}

		public static bool HasKey(string key) { return Entries.ContainsKey(key); }

		public static string GetString(string key, string defaultValue = "")
		{
			return Entries.TryGetValue(key, out string value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Entries[key] = value;
			Save();
		}

		public static void DeleteAll()
		{
			Entries.Clear();
			Save();
		}

		public static void Save() { File.WriteAllText(path, JsonSerializer.Serialize(Entries)); }
	}

	/// <summary>
	/// Stand-in for the sign-in and leaderboard service: keeps the reported scores per board and
	/// prints the boards when shown.
	/// </summary>
	public static class Social
	{
		public static Dictionary<string, List<long>> reported = new Dictionary<string, List<long>>();

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!reported.ContainsKey(board)) reported[board] = new List<long>();
			reported[board].Add(score);
			callback(true);
		}

		public static void ShowLeaderboardUI()
		{
			Console.WriteLine("leaderboard:" + (reported.Count == 0 ? " no scores" : ""));
			foreach (var board in reported)
			{
				Console.WriteLine("  " + board.Key + ": " + string.Join(", ", board.Value.OrderByDescending(s => s)));
			}
		}
	}

	public class SerializeField : Attribute { }

	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

	public class ExecuteInEditMode : Attribute { }

	public class SelectionBase : Attribute { }

	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
