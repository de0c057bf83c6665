// The host's part of the project's assets: builds in code what the two scenes and the prefabs hold in
// the editor (objects, names, inspector values, event wiring), registers the prefabs as Resources and the levels.
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    // Assets shared by both levels (set by BattleAssets.Build and MenuAssets.Build).
    public static NetworkCar[] Cars;
    public static GameObject ClassPrefab, Zombie, Bot;
    public static wepItem[] Guns;
    public static skinItem[] CustomSkinsAllWep;
    public static rankItem[] Ranks;
    public static GUISkin Skin;

    public static void Register()
    {
        Skin = new GUISkin();
        Ranks = new[]
        {
            new rankItem { rankName = "Private", abbreviation = "PVT", xp = 0, icon = Blank() },
            new rankItem { rankName = "Corporal", abbreviation = "CPL", xp = 100, icon = Blank() },
            new rankItem { rankName = "Sergeant", abbreviation = "SGT", xp = 300, icon = Blank() },
            new rankItem { rankName = "Lieutenant", abbreviation = "LT", xp = 1000, icon = Blank() },
            new rankItem { rankName = "Captain", abbreviation = "CPT", xp = 3000, icon = Blank() },
        };
        BattleAssets.Build();
        MenuAssets.Build();
        EngineHost.RegisterLevel(0, "Lobby", LobbyScene.Build);
        EngineHost.RegisterLevel(1, "Assault", AssaultScene.Build);
    }

    /// <summary>Missing art: a blank texture.</summary>
    public static Texture2D Blank()
    {
        return new Texture2D(8, 8);
    }

    /// <summary>Missing sound: a silent clip with a name.</summary>
    public static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    /// <summary>A scene object (or a child of a prefab when the parent is one).</summary>
    public static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        GameObject g = new GameObject(name);
        if (parent != null)
        {
            g.transform.SetParent(parent.transform, false);
        }
        g.SetActive(active);
        return g;
    }

    public static T Add<T>(string name, GameObject parent = null) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    public static Text Text(string name, GameObject parent, string text = "")
    {
        Text t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>A UI button with its label as a child Text; its OnClick calls onClick.</summary>
    public static GameObject Button(string name, GameObject parent, string label = "", UnityAction onClick = null)
    {
        GameObject b = Obj(name, parent);
        OnClick(b, onClick);
        Text(name + "Label", b, label);
        return b;
    }

    /// <summary>Makes the object a button whose OnClick calls the method, as the inspector wires it.</summary>
    public static Button OnClick(GameObject g, UnityAction onClick)
    {
        Button b = g.GetComponent<Button>() ?? g.AddComponent<Button>();
        if (onClick != null)
        {
            UnityEventTools.AddPersistentListener(b.onClick, onClick);
        }
        return b;
    }

    public static RawImage Image(string name, GameObject parent)
    {
        RawImage r = Add<RawImage>(name, parent);
        r.texture = Blank();
        return r;
    }

    /// <summary>An input field whose end of editing calls onEndEdit.</summary>
    public static InputField Input(string name, GameObject parent, UnityAction onEndEdit = null)
    {
        InputField f = Add<InputField>(name, parent);
        if (onEndEdit != null)
        {
            UnityEventTools.AddVoidPersistentListener(f.onEndEdit, onEndEdit);
        }
        return f;
    }

    /// <summary>A dropdown whose new value calls onValueChanged.</summary>
    public static Dropdown Dropdown(string name, GameObject parent, UnityAction onValueChanged, params string[] options)
    {
        Dropdown d = Add<Dropdown>(name, parent);
        UnityEventTools.AddVoidPersistentListener(d.onValueChanged, onValueChanged);
        foreach (string o in options)
        {
            d.options.Add(new Dropdown.OptionData { text = o });
        }
        return d;
    }

    /// <summary>The touch controls of both levels: zones 1-13 (4 aim, 5 pause, 10 fire, 11 add ammo,
    /// 12 and 13 repair for cash or crystals) and the driving stick 0.</summary>
    public static TouchController Touch()
    {
        GameObject root = Obj("TouchController");
        for (int id = 1; id <= 13; id++)
        {
            Add<TouchZone>("Zone" + id, root).id = id;
        }
        Add<TouchStick>("Stick0", root).id = 0;
        return root.AddComponent<TouchController>();
    }
}
