// Stand-in for the Unity engine (uGUI): UnityEvent, UIBehaviour and the UnityEngine.UI widgets the game uses. A scene
// wires their events (a button's onClick, an input field's onEndEdit, a dropdown's onValueChanged) to the scripts.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	// A listener the inspector set: a method of an object of the scene or prefab. A copy of a prefab calls the
	// method on its own copy of the target.
	[Serializable]
	class PersistentCall
	{
		public Object target;
		public MethodInfo method;
	}

	public abstract class UnityEventBase
	{
		List<PersistentCall> persistent = new List<PersistentCall>();

		internal void AddPersistent(UnityAction call)
		{
			if (!(call.Target is Object target))
				throw new ArgumentException("A persistent listener needs a method of a UnityEngine.Object.");
			persistent.Add(new PersistentCall { target = target, method = call.Method });
		}

		// Unity logs an exception thrown by a listener and goes on with the others.
		protected static void Run(Action call)
		{
			try
			{
				call();
			}
			catch (Exception e)
			{
				Debug.LogError(e is TargetInvocationException t ? t.InnerException : e);
			}
		}

		protected void InvokePersistent()
		{
			foreach (PersistentCall call in persistent.ToArray())
				if (call.target)
					Run(() => call.method.Invoke(call.target, null));
		}
	}

	public class UnityEvent : UnityEventBase
	{
		[NonSerialized] List<UnityAction> calls = new List<UnityAction>();

		List<UnityAction> Calls => calls ?? (calls = new List<UnityAction>());
		public void AddListener(UnityAction call) => Calls.Add(call);
		public void Invoke()
		{
			InvokePersistent();
			foreach (UnityAction call in Calls.ToArray())
				Run(() => call());
		}
	}

	// The scenes wire these events to methods without an argument (void listeners).
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void Invoke(T0 arg0) => InvokePersistent();
	}
}

namespace UnityEditor.Events
{
	// Stand-in for the editor's UnityEventTools: what the inspector does when a scene or prefab wires an event.
	public static class UnityEventTools
	{
		public static void AddPersistentListener(UnityEngine.Events.UnityEvent unityEvent, UnityEngine.Events.UnityAction call) => unityEvent.AddPersistent(call);
		public static void AddVoidPersistentListener(UnityEngine.Events.UnityEventBase unityEvent, UnityEngine.Events.UnityAction call) => unityEvent.AddPersistent(call);
	}
}

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour { }

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
		[System.Serializable]
		public class ButtonClickedEvent : Events.UnityEvent { }

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	// Setting text from a script sends nothing; the player's end of editing sends onEndEdit.
	public class InputField : Selectable
	{
		[System.Serializable]
		public class SubmitEvent : Events.UnityEvent<string> { }

		public string text { get; set; } = "";
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
	}

	public class Dropdown : Selectable
	{
		[System.Serializable]
		public class OptionData
		{
			public string text { get; set; }
		}

		[System.Serializable]
		public class DropdownEvent : Events.UnityEvent<int> { }

		int current;

		public List<OptionData> options { get; set; } = new List<OptionData>();
		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

		// As Unity's: a new value, from the player or a script, is clamped to the options and sent to onValueChanged.
		public int value
		{
			get { return current; }
			set
			{
				if (value == current || options.Count == 0)
					return;
				current = Mathf.Clamp(value, 0, options.Count - 1);
				onValueChanged.Invoke(current);
			}
		}

		// The caption shows options[value]; the screen reads it from there.
		public void RefreshShownValue() { }
	}
}
