// Stand-in for the Unity engine (uGUI): UnityEvent, UIBehaviour and the UnityEngine.UI widgets the game uses.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		[System.NonSerialized] List<UnityAction> calls = new List<UnityAction>();

		List<UnityAction> Calls => calls ?? (calls = new List<UnityAction>());
		public void AddListener(UnityAction call) => Calls.Add(call);
		public void RemoveAllListeners() => Calls.Clear();
		public void Invoke()
		{
			foreach (UnityAction call in Calls.ToArray())
				call();
		}
	}
}

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
	}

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

	public class InputField : Selectable
	{
		public string text { get; set; } = "";
	}

	public class Dropdown : Selectable
	{
		[System.Serializable]
		public class OptionData
		{
			public OptionData() { }
			public OptionData(string text) { this.text = text; }
			public string text { get; set; }
		}

		int current;

		public Text captionText { get; set; }
		public List<OptionData> options { get; set; } = new List<OptionData>();
		public int value { get { return current; } set { current = Mathf.Clamp(value, 0, options.Count - 1 < 0 ? 0 : options.Count - 1); } }
		public void ClearOptions()
		{
			options.Clear();
			current = 0;
		}
		public void AddOptions(List<OptionData> options) => this.options.AddRange(options);
		public void AddOptions(List<string> options) => this.options.AddRange(options.Select(t => new OptionData(t)));
		public void RefreshShownValue()
		{
			if (captionText)
				captionText.text = current < options.Count ? options[current].text : "";
		}
	}
}
