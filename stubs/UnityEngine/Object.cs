// Stand-in for the Unity engine (objects): UnityEngine.Object with fake null, Instantiate (hierarchy clone), Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal int id = NewId();
		internal static int NewId() => ++nextId;
		internal bool destroyed;
		string objName = "";

		public string name
		{
			get { return this is Component c && c.go != null ? c.go.name : objName; }
			set { if (this is Component c && c.go != null) c.go.name = value; else objName = value; }
		}

		static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static implicit operator bool(Object exists) => !Dead(exists);
		public static bool operator ==(Object x, Object y) => Dead(x) ? Dead(y) : !Dead(y) && ReferenceEquals(x, y);
		public static bool operator !=(Object x, Object y) => !(x == y);
		public override bool Equals(object other) => other is Object o ? this == o : other == null && Dead(this);
		public override int GetHashCode() => id;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static T Instantiate<T>(T original) where T : Object => Clone(original, null, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, position, rotation, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, null, null, parent);

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (Dead(obj))
				return;
			// Outside a frame, a Destroy with no delay takes effect at once here. Unity always
			// defers destruction to the end of the current frame's update. Inside a frame, or with
			// a delay, the destroy is queued.
			if (!EngineHost.inFrame && t <= 0f)
				DestroyNow(obj);
			else
				EngineHost.pendingDestroys.Add((obj, EngineHost.now + t));
		}
		public static void DestroyImmediate(Object obj) => DestroyNow(obj);
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.go;
			if (go != null)
				go.transform.root.go.keep = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var list = new List<T>();
			foreach (GameObject go in EngineHost.Live())
			{
				if (!go.activeInHierarchy)
					continue;
				if (go is T g)
					list.Add(g);
				list.AddRange(go.comps.OfType<T>());
			}
			return list.ToArray();
		}

		internal static void DestroyNow(Object obj)
		{
			if (Dead(obj))
				return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray())
					DestroyNow(child.go);
				foreach (Component c in go.comps.ToArray())
					if (!(c is Transform))
						DestroyNow(c);
				go.transform.SetParentRaw(null);
				go.transform.destroyed = true;
				EngineHost.objects.Remove(go);
			}
			else if (obj is Component c)
			{
				if (c is Transform)
				{
					Debug.LogError("Can't destroy Transform component of '" + c.name + "'.");
					return;
				}
				if (c is MonoBehaviour mb && mb.awoken)
					Msg.Call(mb, "OnDestroy");
				c.go.comps.Remove(c);
			}
			obj.destroyed = true;
		}

		static T Clone<T>(T original, Vector3? position, Quaternion? rotation, Transform parent) where T : Object
		{
			if (Dead(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.go;
			if (src == null)
				return (T)Copy(original, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = Shell(src, map);
			root.name = src.name + "(Clone)";
			foreach (var pair in map.ToArray())
				if (pair.Key is Component from && !(from is Transform))
					CopyFields(from, pair.Value, from.GetType(), map);
			Transform t = root.transform;
			if (parent != null)
				t.SetParent(parent, false);
			if (position.HasValue)
				t.position = position.Value;
			if (rotation.HasValue)
				t.rotation = rotation.Value;
			root.AwakeTree();
			return (T)map[original];
		}

		static GameObject Shell(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			go.active = src.active;
			map[src] = go;
			Transform st = src.transform;
			// Only anchoredPosition of a RectTransform is carried over, so the copy keeps the
			// default anchorMin and anchorMax. Unity's Instantiate copies all of the
			// RectTransform's layout values.
			if (st is RectTransform srt)
				((RectTransform)go.Add(typeof(RectTransform))).anchoredPosition = srt.anchoredPosition;
			Transform t = go.transform;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			map[st] = t;
			foreach (Component c in src.comps)
				if (!(c is Transform))
				{
					var n = (Component)Activator.CreateInstance(c.GetType(), true);
					n.go = go;
					go.comps.Add(n);
					map[c] = n;
				}
			foreach (Transform child in st.children)
				Shell(child.go, map).transform.SetParentRaw(t);
			return go;
		}

		static readonly Type[] engineOwned = { typeof(Object), typeof(Component), typeof(MonoBehaviour) };

		static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
		{
			for (; type != null; type = type.BaseType)
				if (Array.IndexOf(engineOwned, type) < 0)
					foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsDefined(typeof(NonSerializedAttribute), false))
							f.SetValue(to, Remap(f.GetValue(from), map));
		}

		static object Remap(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType)
				return v;
			if (map.TryGetValue(v, out object done))
				return done;
			if (v is Object)
				return v;
			Type t = v.GetType();
			if (v is Array a)
			{
				if (a.Rank != 1)
					return a.Clone();
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = n;
				for (int i = 0; i < a.Length; i++)
					n.SetValue(Remap(a.GetValue(i), map), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(t);
				map[v] = n;
				foreach (object e in (IList)v)
					n.Add(Remap(e, map));
				return n;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t))
				return Copy(v, map);
			return v;
		}

		static object Copy(object v, Dictionary<object, object> map)
		{
			object n = RuntimeHelpers.GetUninitializedObject(v.GetType());
			map[v] = n;
			CopyFields(v, n, v.GetType(), map);
			if (n is Object o)
			{
				o.objName = ((Object)v).objName;
				o.id = NewId();
			}
			return n;
		}
	}

	internal static class Msg
	{
		static readonly Dictionary<(Type, string, bool), MethodInfo> cache = new Dictionary<(Type, string, bool), MethodInfo>();

		internal static MethodInfo Find(Type type, string name, bool withArg)
		{
			if (cache.TryGetValue((type, name, withArg), out MethodInfo found))
				return found;
			MethodInfo best = null;
			for (Type t = type; t != null && best == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					int n = m.GetParameters().Length;
					if (m.Name == name && n <= 1 && !m.IsGenericMethodDefinition && (best == null || n == (withArg ? 1 : 0)))
						best = m;
				}
			return cache[(type, name, withArg)] = best;
		}

		// Calls target.name(arg) by reflection, as Unity sends its messages; exceptions are logged. Returns false if there is no such method.
		internal static bool Call(object target, string name, object arg = null, bool withArg = false)
		{
			MethodInfo m = Find(target.GetType(), name, withArg);
			if (m == null)
				return false;
			try
			{
				object r = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (r is IEnumerator e && target is MonoBehaviour mb)
					mb.StartCoroutine(e);
			}
			catch (Exception ex)
			{
				Debug.LogError(ex is TargetInvocationException t ? t.InnerException : ex);
			}
			return true;
		}
	}
}
