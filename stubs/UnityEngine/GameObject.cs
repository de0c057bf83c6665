// Stand-in for the Unity engine (game objects): GameObject, Component, Behaviour, MonoBehaviour, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool active = true, keep, asset;
		Transform tr;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			tr = new Transform { go = this };
			comps.Add(tr);
			EngineHost.objects.Add(this);
			foreach (Type t in components)
				Add(t);
		}

		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Transform transform => tr;
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (tr.parent == null || tr.parent.go.activeInHierarchy);
		internal bool IsScene => !tr.root.go.asset;

		public void SetActive(bool value)
		{
			// Only Awake is sent here, and only on first activation; Unity also sends OnEnable
			// when an object turns active and OnDisable when it turns inactive, and this stub
			// sends neither.
			active = value;
			if (value)
				AwakeTree();
		}

		internal void AwakeTree()
		{
			if (destroyed || !activeInHierarchy || !IsScene)
				return;
			foreach (Component c in comps.ToArray())
				if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed)
				{
					mb.awoken = true;
					Msg.Call(mb, "Awake");
				}
			foreach (Transform child in tr.children.ToArray())
				child.go.AwakeTree();
		}

		public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
		public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
		public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}
		internal void Collect<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			list.AddRange(comps.OfType<T>());
			foreach (Transform child in tr.children)
				child.go.Collect(list, includeInactive);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = tr; t != null; t = t.parent)
				if (t.go.activeInHierarchy && t.go.GetComponent<T>() is T c)
					return c;
			return default(T);
		}

		public T AddComponent<T>() where T : Component => (T)Add(typeof(T));
		internal Component Add(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(tr is RectTransform))
					tr = tr.ReplaceWith(new RectTransform { go = this });
				return tr;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!comps.Any(rc.type.IsInstanceOfType))
					Add(rc.type);
			if (typeof(EventSystems.UIBehaviour).IsAssignableFrom(type))
				Add(typeof(RectTransform));
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			AwakeTree();
			return c;
		}

		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (Component c in comps.ToArray())
					if (c is MonoBehaviour && !c.destroyed)
						received |= Msg.Call(c, methodName, value, true);
			if (!received)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// A tag that was never defined just finds nothing in this stub, unlike Unity, which throws
		/// for an undefined tag.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => EngineHost.Live().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public string tag => go.tag;
		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
		public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
	}

	public class Behaviour : Component
	{
		bool on = true;

		/// <summary>
		/// Setting this only flips the flag in this stub; Unity also sends OnEnable or OnDisable to
		/// the behaviour while its object is active.
		/// </summary>
		public bool enabled { get { return on; } set { on = value; } }
		public bool isActiveAndEnabled => on && !destroyed && go.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public void Invoke(string methodName, float time) => EngineHost.invokes.Add(new Invocation { owner = this, method = methodName, due = EngineHost.now + time, repeat = -1 });
		public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineHost.invokes.Add(new Invocation { owner = this, method = methodName, due = EngineHost.now + time, repeat = repeatRate });

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Msg.Find(GetType(), methodName, false);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine((IEnumerator)m.Invoke(this, null));
		}
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = this };
			co.stack.Push(routine);
			EngineHost.coroutines.Add(co);
			co.Step();
			return co;
		}
	}

	internal class Invocation
	{
		internal MonoBehaviour owner;
		internal string method;
		internal double due, repeat;
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done, endOfFrame;
		internal double until;
		internal int frame = -1;
		internal Coroutine waitFor;
		internal WWW request;

		internal bool Ready(bool atEnd)
		{
			if (done || !owner || !owner.go.activeInHierarchy)
				return done = true;
			return (atEnd ? endOfFrame : !endOfFrame && frame != Time.frameCount) && EngineHost.now >= until - 1e-4 && (waitFor == null || waitFor.done) && (request == null || request.isDone);
		}

		internal void Step()
		{
			frame = Time.frameCount;
			endOfFrame = false;
			waitFor = null;
			request = null;
			until = 0;
			while (stack.Count > 0)
			{
				IEnumerator e = stack.Peek();
				bool moved;
				try
				{
					moved = e.MoveNext();
				}
				catch (Exception ex)
				{
					Debug.LogError(ex);
					break;
				}
				if (!moved)
				{
					stack.Pop();
					continue;
				}
				switch (e.Current)
				{
					case IEnumerator inner:
						stack.Push(inner);
						continue;
					case WaitForSeconds w:
						until = EngineHost.now + w.seconds;
						return;
					case WaitForEndOfFrame _:
						endOfFrame = true;
						return;
					case Coroutine c:
						waitFor = c;
						return;
					case WWW w:
						request = w;
						return;
					default:
						return;
				}
			}
			done = true;
		}
	}
}
