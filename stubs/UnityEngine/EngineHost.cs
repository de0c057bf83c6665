// Stand-in for the Unity engine (player loop): the host API that runs frames, loads levels, registers assets, names the
// device's data folder, switches its network and resets the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<(Object obj, double due)> pendingDestroys = new List<(Object, double)>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<int, (string name, Action build)> levels = new Dictionary<int, (string, Action)>();
		static (int index, string name)? pendingLevel;
		internal static double now;
		internal static bool inFrame;

		static List<Action> later = new List<Action>();
		static string dataFolder;
		static bool network = true;

		public static event Action Resetting;
		internal static event Action NetworkLost;
		public static float FrameTime { get; set; } = 0.02f;
		public static List<string> DrawnTexts { get; private set; } = new List<string>();
		public static List<string> Log { get; } = new List<string>();
		public static bool QuitRequested { get; set; }
		public static string LastOpenedURL { get; set; }

		// The folder that keeps PlayerPrefs (written on Application.Quit) and the services' data between runs; null keeps nothing.
		public static string DataFolder
		{
			get { return dataFolder; }
			set
			{
				dataFolder = value;
				PlayerPrefs.Load();
			}
		}

		// The device's network: off, WWW requests and the services fail, and a live connection drops.
		public static bool NetworkOn
		{
			get { return network; }
			set
			{
				bool lost = network && !value;
				network = value;
				if (lost)
					NetworkLost?.Invoke();
			}
		}

		// What a device or service answers comes on a later frame.
		internal static void Later(Action answer) => later.Add(answer);

		internal static GameObject[] Live() => objects.Where(g => g.IsScene).ToArray();
		public static IEnumerable<GameObject> SceneObjects() => Live();
		internal static MonoBehaviour[] Behaviours() => Live().Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<MonoBehaviour>()).Where(b => b.awoken).ToArray();

		public static void Reset()
		{
			inFrame = false;
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null)
					Object.DestroyNow(go);
			objects.Clear();
			pendingDestroys.Clear();
			invokes.Clear();
			coroutines.Clear();
			levels.Clear();
			later.Clear();
			pendingLevel = null;
			dataFolder = null;
			network = true;
			Resources.assets.Clear();
			PlayerPrefs.prefs.Clear();
			now = 0;
			Time.frameCount = 0;
			FrameTime = 0.02f;
			GUI.drawing = new List<string>();
			GUI.buttons = new List<string>();
			GUI.pressed.Clear();
			GUI.color = Color.white;
			GUI.skin = new GUISkin();
			DrawnTexts = new List<string>();
			QuitRequested = false;
			LastOpenedURL = null;
			Application.loadedLevel = 0;
			Application.loadedLevelName = "";
			Application.targetFrameRate = -1;
			QualitySettings.level = 0;
			AudioListener.volume = 1f;
			Physics.Reset();
			lock (Log)
				Log.Clear();
			Resetting?.Invoke();
		}

		public static void RegisterLevel(int index, string name, Action build) => levels[index] = (name, build);
		public static void RegisterResource(string path, Object asset) => Resources.assets.Add((path, asset));

		public static GameObject CreatePrefab(string name)
		{
			var go = new GameObject(name);
			go.asset = true;
			return go;
		}

		// A press of the nth IMGUI button with that text drawn in the last frame, taken by the next frame; false if no such button is drawn.
		public static bool PressButton(string text, int nth = 1)
		{
			if (nth < 1 || GUI.buttons.Count(b => b == text) < nth)
				return false;
			GUI.pressed.Add((text, nth));
			return true;
		}

		internal static void Load(int index, string name)
		{
			if (inFrame)
			{
				pendingLevel = (index, name);
				return;
			}
			var level = levels.FirstOrDefault(p => name == null ? p.Key == index : p.Value.name == name);
			if (level.Value.build == null)
			{
				Debug.LogError("Level '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in Live())
				if (go.transform.parent == null && !go.keep)
					Object.DestroyNow(go);
			Application.loadedLevel = level.Key;
			Application.loadedLevelName = level.Value.name;
			level.Value.build();
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.started && mb.enabled && !mb.destroyed && mb.go.activeInHierarchy)
					Msg.Call(mb, message);
		}

		// Each frame: Start, FixedUpdate, physics, the answers, Update, coroutines and invokes, LateUpdate, OnGUI, end of frame.
		public static void RunFrames(int count)
		{
			for (int f = 0; f < count; f++)
			{
				inFrame = true;
				Time.frameCount++;
				now += FrameTime;
				// Answers asked for before this frame; those asked for during it come on the next.
				List<Action> answers = later;
				later = new List<Action>();
				foreach (MonoBehaviour mb in Behaviours())
					if (!mb.started && mb.enabled && !mb.destroyed && mb.go.activeInHierarchy)
					{
						mb.started = true;
						Msg.Call(mb, "Start");
					}
				Each("FixedUpdate");
				Physics.Step(FrameTime);
				foreach (Action answer in answers)
					try
					{
						answer();
					}
					catch (Exception ex)
					{
						Debug.LogError(ex);
					}
				Each("Update");
				foreach (Coroutine co in coroutines.ToArray())
					if (co.Ready(false))
						co.Step();
				foreach (Invocation i in invokes.ToArray())
				{
					if (!invokes.Contains(i) || i.due > now + 1e-4)
						continue;
					if (i.repeat < 0 || !i.owner)
						invokes.Remove(i);
					else
						i.due += i.repeat;
					if (i.owner && !Msg.Call(i.owner, i.method))
						Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
				}
				Each("LateUpdate");
				GUI.drawing = new List<string>();
				GUI.buttons = new List<string>();
				Each("OnGUI");
				GUI.pressed.Clear();
				DrawnTexts = GUI.drawing;
				foreach (Coroutine co in coroutines.ToArray())
					if (co.Ready(true))
						co.Step();
				coroutines.RemoveAll(c => c.done);
				var due = pendingDestroys.Where(p => p.due <= now + 1e-4).ToList();
				pendingDestroys.RemoveAll(p => p.due <= now + 1e-4);
				foreach (var p in due)
					Object.DestroyNow(p.obj);
				inFrame = false;
				if (pendingLevel.HasValue)
				{
					var l = pendingLevel.Value;
					pendingLevel = null;
					Load(l.index, l.name);
				}
			}
		}
	}
}
