// The player's fingers and eyes: each command line acts on the running scene as a tap on a shown UI button
// or a touch zone, typing into a field, picking a dropdown option, the driving stick, an on-screen (IMGUI)
// button, or a look at the screen. `call`, `save` and `load` are the host's script calls, not the player's.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Run takes one command line and most branches end in Step, so the engine advances before the next
/// command is read. A player-visible refusal comes back as an indented line ending in a newline,
/// and a successful command returns an empty string. A malformed command, or a name with no object
/// behind it, throws ArgumentException instead.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Appended to the exception that Run throws for a verb it doesn't know.
    /// </summary>
    public const string Help = "tap <button|zone> | press|release <zone> | type <field> <text> | select <dropdown> <index> | stick <x> <y> | aim <dx> | "
        + "click <button text> [n] | frames <n> | wait <seconds> | screen | network on|off | call <object> <method> [args] | "
        + "save <object> <Cube|Capsule|Cylinder> <file> | load <file> | quit";

    // What other scripts and animation events call, and no button or game code does: the host may call these.
    static readonly string[] ScriptCalls =
    {
        "wepAddMan.setAddWep", "CameraEventsSender.FireZombie", "CameraEventsSender.FireOtherWeapoons", "CameraEventsSender.FireGrenade",
        "CameraEventsSender.FireShotguns", "CameraEventsSender.FireSniperDE", "CameraEventsSender.KnifeHatchetKatana",
        "CameraEventsSender.Build", "CameraEventsSender.StartSelectionBuilder", "CameraEventsSender.EndSelectionBuilder",
        "roomManager.RepairOrSpawnCar", "Lobby.setDefault", "PFab.ClearCashe",
    };

    /// <summary>
    /// Splitting drops empty entries, so extra spaces between words don't shift the arguments; w[0]
    /// is always the verb.
    /// </summary>
    public static string Run(string line)
    {
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Everything after the second word is rejoined with single spaces, so "type RoomName my
        // room" types "my room".
        string rest = w.Length > 2 ? string.Join(" ", w.Skip(2)) : string.Empty;
        switch (w[0])
        {
            case "tap":
                // A number or a ZoneType name is taken as a touch zone and gets a press, one frame
                // and a release. Any other word is an object name, and that object's Button is
                // clicked.
                return IsZone(w[1]) ? Touch(w[0], w[1]) : Tap(Find(w[1]));
            case "press":
            case "release":
                return Touch(w[0], w[1]);
            case "type":
                InputField field = Find(w[1]).GetComponent<InputField>();
                // Usable returns a reason when the field can't be used, and the text is only typed
                // when it returns null.
                return Usable(field) ?? Type(field, rest);
            case "select":
                Dropdown dropdown = Find(w[1]).GetComponent<Dropdown>();
                return Usable(dropdown) ?? Select(dropdown, int.Parse(w[2]));
            case "stick":
                // One frame is run so the car reads the stick before the next command.
                TouchController.Instance.GetStick(0).HostMove(new Vector2(F(w[1]), F(w[2])));
                return Step(1);
            case "aim":
                // Only a horizontal delta is set; y stays 0.
                TouchController.Instance.GetZone(4).HostSetDelta(new Vector2(F(w[1]), 0));
                return Step(1);
            case "click":
                // Substring(6) drops "click " from the trimmed line, so the label keeps its
                // spacing as written, unlike rest.
                string text = line.Trim().Substring(6), last = w[w.Length - 1];
                // The whole text is tried as a label first. "click PLAY 2" presses a button
                // labelled "PLAY 2" if one exists; otherwise it falls through and tries "PLAY"
                // with 2.
                if (EngineHost.PressButton(text))
                    return Step(2);
                // With fewer than three words there is no trailing number that could be split off
                // the label.
                if (w.Length < 3 || !int.TryParse(last, out int nth))
                    return "  no button \"" + text + "\" on the screen\n";
                // Cuts the last word and the spaces before it: "PLAY 2" becomes "PLAY".
                text = text.Substring(0, text.Length - last.Length).TrimEnd();
                return EngineHost.PressButton(text, nth) ? Step(2) : "  no button \"" + text + "\" " + nth + " on the screen\n";
            case "frames":
                return Step(int.Parse(w[1]));
            case "wait":
                // Seconds become frames, rounded up. With a FrameTime of 0.02, "wait 0.05" runs 3
                // frames (2.5 rounded up).
                return Step(Mathf.CeilToInt(F(w[1]) / EngineHost.FrameTime));
            case "screen":
                return Screen();
            case "network":
                // Any word other than "on" turns the network off.
                EngineHost.NetworkOn = w[1] == "on";
                return Step(1);
            case "call":
                Call(Find(w[1]), w[2], w.Skip(3).ToArray());
                return Step(1);
            case "save":
                // The shape is parsed as a PrimitiveType name, case-sensitively; w[3] is the file
                // name.
                BinarySaver.Save(new ObjectSaver(Find(w[1]), (PrimitiveType)Enum.Parse(typeof(PrimitiveType), w[2])), w[3]);
                return Step(1);
            case "load":
                ObjectSaver saved = (ObjectSaver)BinarySaver.Load(w[1]);
                // A null load is reported as text rather than thrown.
                return saved == null ? "  nothing saved in " + w[1] + "\n"
                    : "  " + saved.objectName + " " + saved.GetObjectType() + " " + saved.GetColor() + " " + saved.GetPosition() + "\n";
            case "quit":
                Application.Quit();
                // Returns without stepping any frames.
                return string.Empty;
        }
        // Reached by any verb that no case matches.
        throw new ArgumentException("unknown command; " + Help);
    }

    static float F(string s)
    {
        // The invariant culture makes "0.5" parse with a dot whatever the machine's locale.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static string Step(int frames)
    {
        // The empty string means success; only refusals carry text back.
        EngineHost.RunFrames(frames);
        return string.Empty;
    }

    /// <summary>An object by name; "a/2/b" is a's second child, then that one's child named b. A copy made at run
    /// time ("name(Clone)") answers to its prefab's name.</summary>
    public static GameObject Find(string name)
    {
        string[] path = name.Split('/');
        // A run-time copy named "Shop(Clone)" also matches "Shop".
        GameObject[] all = EngineHost.SceneObjects().Where(g => g.name == path[0] || g.name == path[0] + "(Clone)").ToArray();
        // An active match is preferred, but an inactive one is still returned. Usable can then
        // report a hidden control as not on the screen instead of failing to find it.
        GameObject found = all.FirstOrDefault(g => g.activeInHierarchy) ?? all.FirstOrDefault();
        if (found == null)
        {
            throw new ArgumentException("no object named " + path[0]);
        }
        foreach (string part in path.Skip(1))
        {
            int n;
            Transform t = found.transform;
            // A numeric part is a 1-based child index, so "2" gives GetChild(1). A 0, or a number
            // past childCount, yields null and throws. Non-numeric parts are looked up by child
            // name.
            Transform child = !int.TryParse(part, out n) ? t.Find(part) : n >= 1 && n <= t.childCount ? t.GetChild(n - 1) : null;
            found = child != null ? child.gameObject : throw new ArgumentException(found.name + " has no child " + part);
        }
        return found;
    }

    /// <summary>Why the player can't use the control now, or null.</summary>
    static string Usable(Selectable control)
    {
        // A null control means the object has no component of the requested kind. That throws,
        // whereas an unusable control only returns a reason.
        if (control == null)
        {
            throw new ArgumentException("that is no control of that kind");
        }
        if (!control.gameObject.activeInHierarchy)
        {
            return "  " + control.name + " is not on the screen\n";
        }
        // Root objects are walked in draw order up to and including the control. The first active
        // full-screen image after it counts as a cover. The control's parents come before it, so
        // they are never seen as covers. A control absent from the walk skips everything and finds
        // no cover.
        GameObject cover = EngineHost.SceneObjects().Where(g => g.transform.parent == null).SelectMany(Drawn)
            .SkipWhile(g => g != control.gameObject).Skip(1).FirstOrDefault(g => g.activeInHierarchy && FullScreenImage(g));
        if (cover != null)
        {
            return "  " + control.name + " is covered by " + cover.name + "\n";
        }
        // Reports a control that is on screen and uncovered but not interactable.
        return control.interactable ? null : "  " + control.name + " can't be used now\n";
    }

    /// <summary>An object and its children in the order the canvas draws them, each before its children. A full-screen
    /// image (a RawImage stretched over the canvas) drawn after a control, so not its parent, takes the touches meant for it.</summary>
    static IEnumerable<GameObject> Drawn(GameObject g)
    {
        // A depth-first walk that lists each object before its children, with children in index
        // order.
        return new[] { g }.Concat(Enumerable.Range(0, g.transform.childCount).SelectMany(i => Drawn(g.transform.GetChild(i).gameObject)));
    }

    static bool FullScreenImage(GameObject g)
    {
        RectTransform r = g.GetComponent<RectTransform>();
        // Only the anchors are compared: min (0,0) and max (1,1). Offsets are not checked.
        return g.GetComponent<RawImage>() != null && r.anchorMin.x == 0 && r.anchorMin.y == 0 && r.anchorMax.x == 1 && r.anchorMax.y == 1;
    }

    static string Tap(GameObject target)
    {
        // An object without a Button passes null to Usable, which throws.
        Button button = target.GetComponent<Button>();
        string why = Usable(button);
        if (why != null)
        {
            return why;
        }
        // onClick is invoked directly rather than through the event system. The cover check in
        // Usable is the only thing that stands in for an image blocking the touch.
        button.onClick.Invoke();
        return Step(1);
    }

    static string Type(InputField field, string text)
    {
        field.text = text;
        // onEndEdit is invoked with the same text, so listeners wired to the end of editing run as
        // if the player had finished typing.
        field.onEndEdit.Invoke(text);
        return Step(1);
    }

    static string Select(Dropdown dropdown, int index)
    {
        // Unity UI's Dropdown raises onValueChanged only when the value actually changes.
        // Selecting the current index again calls no listener.
        dropdown.value = index;
        return Step(1);
    }

    static bool IsZone(string zone)
    {
        int id;
        // Any integer counts as a zone id, whether or not such a zone exists.
        return int.TryParse(zone, out id) || Enum.IsDefined(typeof(ZoneType), zone);
    }

    static string Touch(string how, string zone)
    {
        int id;
        TouchZone z = int.TryParse(zone, out id) ? TouchController.Instance.GetZone(id)
            : TouchController.Instance.GetZone((ZoneType)Enum.Parse(typeof(ZoneType), zone));
        // "press" only presses, "release" only releases, and "tap" presses, runs a frame, then
        // releases.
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
        return Step(1);
    }

    /// <summary>A script's call of a public method that no button and none of the game's code reaches.</summary>
    static void Call(GameObject target, string method, string[] args)
    {
        // Components are searched in the order GetComponents gives them. The first public method
        // with the matching name and argument count wins, and overloads of the same count are not
        // told apart by type.
        foreach (MonoBehaviour c in target.GetComponents<MonoBehaviour>())
        {
            MethodInfo m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (m == null)
            {
                continue;
            }
            // Checked once a method is found, so a public method missing from ScriptCalls throws
            // rather than trying the next component.
            if (!ScriptCalls.Contains(m.DeclaringType.Name + "." + method))
            {
                throw new ArgumentException(m.DeclaringType.Name + "." + method + " is the player's or the game's to call, not a script's");
            }
            ParameterInfo[] ps = m.GetParameters();
            // Each string argument is converted to its parameter's type in order.
            m.Invoke(c, ps.Select((p, i) => Convert(args[i], p.ParameterType)).ToArray());
            return;
        }
        throw new ArgumentException(target.name + " has no public method " + method + " taking " + args.Length + " arguments");
    }

    static object Convert(string arg, Type type)
    {
        // A Component parameter is given as an object name; the call gets that object's component
        // of the parameter's type.
        if (typeof(Component).IsAssignableFrom(type))
        {
            return Find(arg).GetComponent(type);
        }
        if (type == typeof(Ray))
        {
            // A Ray is given as an object name and runs from that object's position along its
            // forward axis.
            Transform t = Find(arg).transform;
            return new Ray(t.position, t.forward);
        }
        // Everything else goes through ChangeType with the invariant culture, so "5" becomes an
        // int and "true" a bool.
        return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
    }

    /// <summary>Active UI texts (object: text), buttons, dropdowns, input fields, what IMGUI drew in the last frame, then in
    /// battle what the main camera shows (the selected-block marker, the occluded objects) and the hands.</summary>
    public static string Screen()
    {
        StringBuilder sb = new StringBuilder();
        // Lines follow the order of SceneObjects, and inactive objects are skipped.
        foreach (GameObject g in EngineHost.SceneObjects().Where(g => g.activeInHierarchy))
        {
            Text t = g.GetComponent<Text>();
            if (t != null && !string.IsNullOrEmpty(t.text))
            {
                sb.AppendLine("  " + g.name + ": " + t.text);
            }
            Button b = g.GetComponent<Button>();
            if (b != null)
            {
                // Buttons appear by object name; their label shows separately as the child's text
                // line.
                sb.AppendLine("  (" + g.name + (b.interactable ? ")" : ", can't be used now)"));
            }
            Dropdown d = g.GetComponent<Dropdown>();
            if (d != null && d.options.Count > 0)
            {
                // Shows the chosen option and then all options, e.g. "NumPlayers <2> of 2|3|4|5".
                // A dropdown with no options is skipped.
                sb.AppendLine("  " + g.name + " <" + d.options[d.value].text + "> of " + string.Join("|", d.options.Select(o => o.text)));
            }
            InputField f = g.GetComponent<InputField>();
            if (f != null)
            {
                sb.AppendLine("  " + g.name + " [" + f.text + "]");
            }
        }
        // IMGUI texts come from the last frame, so they reflect the state after the previous Step.
        foreach (string s in EngineHost.DrawnTexts)
        {
            sb.AppendLine("  gui: " + s);
        }
        SelectedBlockInst marker = SelectedBlockInst.Instance;
        if (marker != null)
        {
            // The marker's Renderer being enabled is what counts as a block being selected.
            sb.AppendLine("  view: " + (marker.GetComponent<Renderer>().enabled ? "selected block at " + marker.transform.position : "no selected block"));
        }
        foreach (GameObject g in EngineHost.SceneObjects().Where(g => g.activeInHierarchy))
        {
            OCObject occluded = g.GetComponent<OCObject>();
            if (occluded != null)
            {
                // An occluded object is reported shown or hidden by whether its mr renderer is
                // enabled.
                sb.AppendLine("  view: " + g.name + (occluded.mr.enabled ? " shown" : " hidden"));
            }
            handsAnim hands = g.GetComponent<handsAnim>();
            if (hands != null)
            {
                // Printed with the invariant culture so the decimal point doesn't depend on
                // locale.
                sb.AppendLine("  hands: InputMagnitude " + hands.anim.GetFloat("InputMagnitude").ToString(CultureInfo.InvariantCulture));
            }
        }
        return sb.ToString();
    }
}
