// The start: plays Unity's part. Loads a scene, then runs frames and reads commands from standard input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Each Engine.Step advances the game by this fixed step of about 0.0333 seconds, so 30 steps
    /// make one simulated second; "wait" converts seconds to steps with it.
    /// </summary>
    const float Frame = 1f / 30f;

    public static int Main(string[] args)
    {
        // Scenes are registered before the first load so that the first argument can name a scene,
        // and "Menu" is used when there is none; one step then lets that scene run its first frame
        // before any command is read.
        Scenes.Register();
        Engine.LoadSceneNow(args.Length > 0 ? args[0] : "Menu");
        Engine.Step(Frame);
        string line;
        // The loop ends at the end of input, on a "quit" line, or once the game sets
        // Application.QuitRequested; blank lines and lines starting with "#" are skipped.
        while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (line == "quit") break;
            // A failing command, such as a bad number or a path that finds nothing, prints its
            // message after "! ", and the next line is still read.
            try { Run(line); }
            catch (Exception e) { Console.WriteLine("! " + e.Message); }
        }
        return 0;
    }

    static void Run(string line)
    {
        // w[0] always exists because empty lines never reach here; rest is the whole line after
        // the command word, so click, show and gui can take names that contain spaces.
        string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        string rest = line.Substring(w[0].Length).Trim();
        switch (w[0])
        {
            case "frames": Frames(int.Parse(w[1])); break;
            // The 1e-3 keeps rounding error just above a whole number from adding a frame: "wait
            // 0.1" becomes 0.1 / 0.0333 = 3.0000…, then 2.999…, and the ceiling gives 3 frames,
            // not 4.
            case "wait": Frames((int)Math.Ceiling(Num(w[1]) / Frame - 1e-3)); break;
            case "click":
                // After click, key, a pressed button, type, send and gui, one frame runs so the
                // effect shows before the next command; axis, a held button and move only change
                // state.
                if (!Engine.Click(Find(rest).gameObject)) Console.WriteLine("! nothing to click on " + rest);
                Frames(1);
                break;
            case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); Frames(1); break;
            // The axis name is every word between the command and the last word, so "axis Mouse X
            // 0.5" sets "Mouse X" to 0.5.
            case "axis": Engine.SetAxis(string.Join(" ", w.Skip(1).Take(w.Length - 2)), Num(w[w.Length - 1])); break;
            case "button":
                // "button Fire on" holds Fire until "button Fire off"; "button Fire" alone presses
                // it for one frame.
                if (w.Length > 2) Engine.HoldButton(w[1], w[2] == "on");
                else { Engine.PressButton(w[1]); Frames(1); }
                break;
            case "type":
                // The path is a single word and the typed text is everything after it, so the text
                // may contain spaces but the path may not.
                if (!Engine.TypeText(Find(w[1]).gameObject, rest.Substring(w[1].Length).Trim())) Console.WriteLine("! no InputField at " + w[1]);
                Frames(1);
                break;
            // The words after the method name are joined back into one string, and Send decides
            // whether to split them again.
            case "send": Send(Find(w[1]), w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null); Frames(1); break;
            case "move": Find(w[1]).position = new Vector3(Num(w[2]), Num(w[3]), Num(w[4])); break;
            // Without a path, every active root and its active children are printed.
            case "show": Show(w.Length > 1 ? Find(rest) : null); break;
            case "prefs": foreach (var p in PlayerPrefs.Dump()) Console.WriteLine(p.Key + " = " + p.Value); break;
            case "gui":
                if (!Engine.PressGui(rest)) Console.WriteLine("! no GUI button " + rest);
                Frames(1);
                break;
            case "scene": UnityEngine.SceneManagement.SceneManager.LoadScene(w[1]); Frames(1); break;
            default: Console.WriteLine("! unknown command " + w[0]); break;
        }
    }

    static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
    /// <summary>
    /// The loop stops early if the game asks to quit partway through a long wait.
    /// </summary>
    static void Frames(int n) { for (int i = 0; i < n && !Application.QuitRequested; i++) Engine.Step(Frame); }

    /// An object by its hierarchy path from a root ("Canvas/Menu/Play"); active objects first.
    static Transform Find(string path)
    {
        // The string is split at the first slash only: the first part must equal a root's name
        // exactly, and the rest goes to Transform.Find as a path relative to that root.
        string[] parts = path.Split(new[] { '/' }, 2);
        // Roots that share a name are all tried, inactive ones after active ones, and the first
        // one with a match is returned; if none matches, the ArgumentException is printed by Main.
        var roots = Engine.Roots.Where(g => g.name == parts[0]).OrderBy(g => g.activeSelf ? 0 : 1);
        foreach (GameObject r in roots)
        {
            Transform t = parts.Length == 1 ? r.transform : r.transform.Find(parts[1]);
            if (t != null) return t;
        }
        throw new ArgumentException("no object at " + path);
    }

    static void Send(Transform t, string method, string arg)
    {
        bool sent = false;
        // Every MonoBehaviour on the object that has a matching public method receives the call,
        // so one command can invoke several components.
        foreach (MonoBehaviour mb in t.GetComponents<MonoBehaviour>())
        {
            // One argument takes the whole rest of the line; a method of more parameters takes a word each.
            var ms = mb.GetType().GetMethods().Where(x => x.Name == method).ToArray();
            string[] words = arg == null ? new string[0] : arg.Split(' ');
            // For example, "send Car Move 1 2 3" with only Move(float, float, float) falls back to
            // three words, while a Move(Vector3) overload would win and receive the whole "1 2 3".
            var m = ms.FirstOrDefault(x => x.GetParameters().Length == (arg == null ? 0 : 1)) ?? ms.FirstOrDefault(x => x.GetParameters().Length == words.Length);
            if (m == null) continue;
            var ps = m.GetParameters();
            // A method with no parameters gets null arguments; conversion errors are thrown here,
            // outside the try, so they reach Main rather than the game log.
            object[] a = ps.Length == 0 ? null : ps.Length == 1 ? new[] { Convert(arg, ps[0].ParameterType) } : words.Select((w, i) => Convert(w, ps[i].ParameterType)).ToArray();
            try { m.Invoke(mb, a); }
            catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException); }
            sent = true;
        }
        if (!sent) Console.WriteLine("! no public " + method + " on " + t.name);
    }
    static object Convert(string s, Type t)
    {
        if (t == typeof(string)) return s;
        // "null" stands for null only for reference types; for a value type it is passed on to the
        // parsers below.
        if (s == "null" && !t.IsValueType) return null;
        if (t.IsEnum) return Enum.Parse(t, s);
        // Spaces and commas both separate the numbers, so "1,2,3" and "1 2 3" give the same
        // vector; fewer than three numbers throws.
        if (t == typeof(Vector3)) { float[] v = s.Split(' ', ',').Where(x => x != "").Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray(); return new Vector3(v[0], v[1], v[2]); }
        if (t == typeof(bool)) return bool.Parse(s);
        // A Unity object argument is given by hierarchy path; the found Transform, its GameObject,
        // or its component of the parameter's type is passed.
        if (typeof(UnityEngine.Object).IsAssignableFrom(t)) { Transform o = Find(s); return t == typeof(GameObject) ? (object)o.gameObject : t == typeof(Transform) ? o : o.GetComponent(t); }
        return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    }

    static void Show(Transform t)
    {
        if (t != null) { Show(t, 0); return; }
        foreach (GameObject g in Engine.Roots.Where(g => g.activeSelf)) Show(g.transform, 0);
    }
    static void Show(Transform t, int depth)
    {
        // An inactive object is skipped together with all of its children.
        if (!t.gameObject.activeSelf) return;
        Console.WriteLine(new string(' ', depth * 2) + t.name + Describe(t));
        foreach (string g in Engine.Gui(t.gameObject)) Console.WriteLine(new string(' ', depth * 2 + 2) + "GUI " + g);
        foreach (Transform c in t) Show(c, depth + 1);
    }
    static string Describe(Transform t)
    {
        string s = "";
        // The world position is shown only for non-UI objects that are away from the origin.
        if (!(t is RectTransform) && t.position != Vector3.zero) s += " @" + t.position;
        foreach (Component c in t.GetComponents<Component>())
        {
            if (c is Behaviour b && !b.enabled) continue;
            // Each component adds at most one tag, chosen by the first case that matches: an Image
            // at fill 0.5 prints " fill 0.5", and only a fully filled yellow Image prints " lit".
            if (c is Text x) s += " \"" + x.text + "\"";
            else if (c is InputField f) s += " [" + f.text + "]";
            else if (c is Slider sl) s += " =" + sl.value.ToString("0.##", CultureInfo.InvariantCulture);
            else if (c is Toggle tg) s += tg.isOn ? " [x]" : " [ ]";
            else if (c is Image i && i.fillAmount < 1f) s += " fill " + i.fillAmount.ToString("0.##", CultureInfo.InvariantCulture);
            else if (c is Image lit && lit.color == Color.yellow) s += " lit";
            else if (c is Button bt) s += bt.interactable ? " (button)" : " (button, off)";
            else if (c is MiniMapMark) s += " at " + ((RectTransform)t).anchoredPosition;
            else if (c is MiniMapSpriteController) s += " pivot " + ((RectTransform)t).pivot.ToString("F3") + " roll " + t.eulerAngles.z.ToString("0.#", CultureInfo.InvariantCulture);
        }
        return s;
    }
}
