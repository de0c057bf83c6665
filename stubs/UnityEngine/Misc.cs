// Stand-in for the Unity engine (services): Application, Time, Screen, Input, Debug, PlayerPrefs, JsonUtility, Resources, WWW, attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
	public enum SystemLanguage { English = 10, Russian = 30 }

	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube }

	public class Application
	{
		/// <summary>
		/// A fixed string in this stub; Unity returns the version set in the project's player
		/// settings.
		/// </summary>
		public static string version => "1.61";
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>
		/// Only Russian or English can come out here, chosen from the current UI culture; Unity
		/// reports the device's language from a much longer list.
		/// </summary>
		public static SystemLanguage systemLanguage => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English;
		public static int targetFrameRate { get; set; } = -1;

		public static void LoadLevel(int index) => EngineHost.Load(index, null);
		public static void LoadLevel(string name) => EngineHost.Load(-1, name);
		public static void OpenURL(string url)
		{
			EngineHost.LastOpenedURL = url;
			Debug.Log("OpenURL " + url);
		}
		/// <summary>
		/// In this stub the process keeps running: prefs are written and QuitRequested is set for
		/// the host to read, where a Unity player would shut down.
		/// </summary>
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			foreach (MonoBehaviour mb in EngineHost.Behaviours())
				Msg.Call(mb, "OnApplicationQuit");
			PlayerPrefs.Write();
			EngineHost.QuitRequested = true;
		}
	}

	public class Time
	{
		public static float time => (float)EngineHost.now;
		public static float deltaTime => EngineHost.FrameTime;
		public static float fixedDeltaTime => EngineHost.FrameTime;
		public static int frameCount { get; internal set; }
	}

	public class Screen
	{
		/// <summary>
		/// Fixed sizes in this stub; Unity returns the current screen or window size in pixels.
		/// </summary>
		public static int width => 1280;
		public static int height => 720;
	}

	public class QualitySettings
	{
		internal static int level;
		public static int GetQualityLevel() => level;
		public static void SetQualityLevel(int index) => level = index;
	}

	// The phone has no keyboard, mouse or axes: its touch controls (TouchController) are the player's input.
	public class Input
	{
		public static Vector3 mousePosition => Vector3.zero;
		public static float GetAxis(string axisName) => 0f;
		public static bool GetMouseButton(int button) => false;
		public static bool GetMouseButtonDown(int button) => false;
		public static bool GetMouseButtonUp(int button) => false;
	}

	public class Debug
	{
		public static void Log(object message) => Write(message);
		/// <summary>
		/// Errors go to the same log as plain messages here, with no type mark or stack trace,
		/// unlike Unity, which tags each entry with its log type.
		/// </summary>
		public static void LogError(object message) => Write(message);
		public static void DrawRay(Vector3 start, Vector3 dir) { }

		static void Write(object message)
		{
			string text = message?.ToString() ?? "Null";
			lock (EngineHost.Log)
				EngineHost.Log.Add(text);
			Console.WriteLine(text);
		}
	}

	// Kept in memory; read from the data folder when the host names one, written there on Application.Quit.
	public class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

		class Saved
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		static string SavedFile => EngineHost.DataFolder == null ? null : Path.Combine(EngineHost.DataFolder, "PlayerPrefs.json");

		internal static void Load()
		{
			prefs.Clear();
			if (SavedFile == null || !File.Exists(SavedFile))
				return;
			Saved saved = JsonSerializer.Deserialize<Saved>(File.ReadAllText(SavedFile));
			foreach (var p in saved.Ints) prefs[p.Key] = p.Value;
			foreach (var p in saved.Floats) prefs[p.Key] = p.Value;
			foreach (var p in saved.Strings) prefs[p.Key] = p.Value;
		}

		internal static void Write()
		{
			if (SavedFile == null)
				return;
			var saved = new Saved();
			foreach (var p in prefs)
				if (p.Value is int i) saved.Ints[p.Key] = i;
				else if (p.Value is float f) saved.Floats[p.Key] = f;
				else saved.Strings[p.Key] = (string)p.Value;
			Directory.CreateDirectory(EngineHost.DataFolder);
			File.WriteAllText(SavedFile, JsonSerializer.Serialize(saved));
		}

		public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) => prefs[key] = value;
		public static void SetFloat(string key, float value) => prefs[key] = value;
		public static void SetString(string key, string value) => prefs[key] = value;
		public static bool HasKey(string key) => prefs.ContainsKey(key);
		public static void DeleteKey(string key) => prefs.Remove(key);
		public static void DeleteAll() => prefs.Clear();
	}

	public static class JsonUtility
	{
		// Unity's rules: public fields only (no properties, no [NonSerialized]); missing keys keep the field defaults.
		static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			IncludeFields = true,
			TypeInfoResolver = new DefaultJsonTypeInfoResolver
			{
				Modifiers =
				{
					ti =>
					{
						if (ti.Kind == JsonTypeInfoKind.Object)
							for (int i = ti.Properties.Count - 1; i >= 0; i--)
								if (!(ti.Properties[i].AttributeProvider is FieldInfo f) || f.IsDefined(typeof(NonSerializedAttribute), false))
									ti.Properties.RemoveAt(i);
					}
				}
			}
		};

		public static string ToJson(object obj) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options);
		public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
	}

	public class Resources
	{
		internal static readonly List<(string path, Object asset)> assets = new List<(string, Object)>();

		public static T Load<T>(string path) where T : Object => Find<T>(path, false).FirstOrDefault();
		public static T[] LoadAll<T>(string path) where T : Object => Find<T>(path, true).ToArray();

		static IEnumerable<T> Find<T>(string path, bool folder) where T : Object => assets
			.Where(a => a.path == path || folder && (path == "" || a.path.StartsWith(path.TrimEnd('/') + "/")))
			.Select(a => a.asset is T t ? t : a.asset is GameObject g && typeof(Component).IsAssignableFrom(typeof(T)) ? g.GetComponent<T>() : null)
			.Where(t => t != null);
	}

	// No address is reached: the request ends on the next frame with empty text and a blank texture, or with an error while the network is off.
	public class WWW : IDisposable
	{
		readonly bool offline = !EngineHost.NetworkOn;
		readonly int doneFrame = Time.frameCount + 1;

		public WWW(string url) { }
		internal bool isDone => Time.frameCount >= doneFrame;
		public string error => isDone && offline ? "Could not resolve host" : null;
		public string text => "";
		public Texture2D texture => new Texture2D(8, 8);
		public void Dispose() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class HideInInspector : Attribute { }

	public abstract class PropertyAttribute : Attribute { }

	public class SpaceAttribute : PropertyAttribute
	{
		public SpaceAttribute(float height) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type type;
		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}
}
