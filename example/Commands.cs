// The player's fingers and eyes: each command line acts on the running scene as a tap on a UI
// button (its OnClick calls a public method), typing, a touch zone or stick, or a look at the screen.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
    public const string Help = "call <object> <method> [args] | type <object> <text> | select <object> <index> | "
        + "press|release|tap <zone> | stick <x> <y> | aim <dx> | click <button text> | frames <n> | wait <seconds> | screen | save <object> <Cube|Capsule|Cylinder> <file> | load <file> | quit";

    public static string Run(string line)
    {
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string rest = w.Length > 2 ? string.Join(" ", w.Skip(2)) : string.Empty;
        switch (w[0])
        {
            case "call":
                Call(Find(w[1]), w[2], w.Skip(3).ToArray());
                return Step(1);
            case "type":
                Find(w[1]).GetComponent<InputField>().text = rest;
                return Step(1);
            case "select":
                Find(w[1]).GetComponent<Dropdown>().value = int.Parse(w[2]);
                return Step(1);
            case "press":
            case "release":
            case "tap":
                Touch(w[0], w[1]);
                return Step(1);
            case "stick":
                TouchController.Instance.GetStick(0).HostMove(new Vector2(F(w[1]), F(w[2])));
                return Step(1);
            case "aim":
                TouchController.Instance.GetZone(4).HostSetDelta(new Vector2(F(w[1]), 0));
                return Step(1);
            case "click":
                EngineHost.PressButton(line.Trim().Substring(6));
                return Step(2);
            case "frames":
                return Step(int.Parse(w[1]));
            case "wait":
                return Step(Mathf.CeilToInt(F(w[1]) / EngineHost.FrameTime));
            case "screen":
                return Screen();
            case "save":
                BinarySaver.Save(new ObjectSaver(Find(w[1]), (PrimitiveType)Enum.Parse(typeof(PrimitiveType), w[2])), w[3]);
                return Step(1);
            case "load":
                ObjectSaver saved = (ObjectSaver)BinarySaver.Load(w[1]);
                return saved == null ? "  nothing saved in " + w[1] + "\n"
                    : "  " + saved.objectName + " " + saved.GetObjectType() + " " + saved.GetColor() + " " + saved.GetPosition() + "\n";
            case "quit":
                Application.Quit();
                return string.Empty;
        }
        throw new ArgumentException("unknown command; " + Help);
    }

    static float F(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static string Step(int frames)
    {
        EngineHost.RunFrames(frames);
        return string.Empty;
    }

    public static GameObject Find(string name)
    {
        // "parent/n": the n-th child of parent; a copy made at run time ("name(Clone)") answers to its prefab's name.
        string[] path = name.Split('/');
        if (path.Length > 1)
        {
            Transform parent = Find(path[0]).transform;
            int n = int.Parse(path[1]);
            return n >= 1 && n <= parent.childCount ? parent.GetChild(n - 1).gameObject : throw new ArgumentException(path[0] + " has no child " + n);
        }
        GameObject[] all = EngineHost.SceneObjects().Where(g => g.name == name || g.name == name + "(Clone)").ToArray();
        GameObject found = all.FirstOrDefault(g => g.activeInHierarchy) ?? all.FirstOrDefault();
        if (found == null)
        {
            throw new ArgumentException("no object named " + name);
        }
        return found;
    }

    static void Touch(string how, string zone)
    {
        int id;
        TouchZone z = int.TryParse(zone, out id) ? TouchController.Instance.GetZone(id)
            : TouchController.Instance.GetZone((ZoneType)Enum.Parse(typeof(ZoneType), zone));
        if (how != "release")
        {
            z.HostPress();
        }
        if (how == "tap")
        {
            EngineHost.RunFrames(1);
        }
        if (how != "press")
        {
            z.HostRelease();
        }
    }

    /// <summary>What a UI button's OnClick does: calls a public method of a component of the object.</summary>
    public static object Call(GameObject target, string method, params string[] args)
    {
        foreach (Component c in target.GetComponents<Component>())
        {
            MethodInfo m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Count(p => !p.IsOptional) <= args.Length && x.GetParameters().Length >= args.Length);
            if (m == null)
            {
                continue;
            }
            ParameterInfo[] ps = m.GetParameters();
            object[] values = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                values[i] = i < args.Length ? Convert(args[i], ps[i].ParameterType) : ps[i].DefaultValue;
            }
            object result = m.Invoke(c, values);
            if (result is System.Collections.IEnumerator routine)
            {
                ((MonoBehaviour)c).StartCoroutine(routine);
            }
            return result;
        }
        throw new ArgumentException(target.name + " has no public method " + method + " taking " + args.Length + " arguments");
    }

    static object Convert(string arg, Type type)
    {
        if (arg == "null")
        {
            return null;
        }
        if (type.IsEnum)
        {
            return Enum.Parse(type, arg);
        }
        if (typeof(GameObject).IsAssignableFrom(type))
        {
            return Find(arg);
        }
        if (typeof(Component).IsAssignableFrom(type))
        {
            return Find(arg).GetComponent(type);
        }
        if (type == typeof(Ray))
        {
            Transform t = Find(arg).transform;
            return new Ray(t.position, t.forward);
        }
        return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
    }

    /// <summary>Active UI texts (object: text), dropdowns, input fields, then what IMGUI drew in the last frame.</summary>
    public static string Screen()
    {
        StringBuilder sb = new StringBuilder();
        foreach (GameObject g in EngineHost.SceneObjects().Where(g => g.activeInHierarchy))
        {
            Text t = g.GetComponent<Text>();
            if (t != null && !string.IsNullOrEmpty(t.text))
            {
                sb.AppendLine("  " + g.name + ": " + t.text);
            }
            Dropdown d = g.GetComponent<Dropdown>();
            if (d != null && d.options.Count > 0)
            {
                sb.AppendLine("  " + g.name + " <" + d.options[d.value].text + "> of " + string.Join("|", d.options.Select(o => o.text)));
            }
            InputField f = g.GetComponent<InputField>();
            if (f != null)
            {
                sb.AppendLine("  " + g.name + " [" + f.text + "]");
            }
        }
        foreach (string s in EngineHost.DrawnTexts)
        {
            sb.AppendLine("  gui: " + s);
        }
        return sb.ToString();
    }
}
