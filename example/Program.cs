// The example program: it plays the Unity player's part for the game's scripts. It registers the
// four scenes, loads Main, then reads commands from standard input, one a line, running frames
// between them, and prints what a player would see or hear.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// This text is printed at start and returned for an unknown command or for a command whose
    /// arguments fail to parse.
    /// </summary>
    const string Help = "commands: wait S | click NAME | down|up|enter|exit NAME | press X Y | move X Y | release | " +
        "touch2 [X Y|up] | scroll D | key escape | show NAME | tree [NAME] | prefs | scene | quit";

    /// <summary>
    /// Each option that takes a value advances i past it. An option given last gets the empty
    /// string as its value. An unknown option prints the usage line and ends the program with exit
    /// code 2.
    /// </summary>
    static int Main(string[] args)
    {
        Host.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        for (int i = 0; i < args.Length; i++)
        {
            string value = i + 1 < args.Length ? args[i + 1] : "";
            switch (args[i])
            {
                case "--prefs": Host.PrefsPath = value; i++; break;
                case "--resources": Host.ResourcesPath = value; i++; break;
                case "--platform": Host.Platform = Enum.Parse<RuntimePlatform>(value, true); i++; break;
                case "--language": Host.Language = Enum.Parse<SystemLanguage>(value, true); i++; break;
                // --online takes no value, so i is not advanced.
                case "--online": Host.Online = true; break;
                case "--player": Host.PlayerName = value; i++; break;
                case "--screen":
                    string[] wh = value.Split('x');
                    // "800x600" gives width 800 and height 600. A value without an x throws on
                    // wh[1], and nothing in Main catches it.
                    Host.ScreenWidth = int.Parse(wh[0]); Host.ScreenHeight = int.Parse(wh[1]); i++;
                    break;
                default:
                    Console.Error.WriteLine("settings: --prefs FILE --resources DIR --platform P --language L --online --player NAME --screen WxH");
                    return 2;
            }
        }
        // The cloud file sits beside the prefs file. For example, "save" becomes "save.cloud".
        Host.CloudPath = Host.PrefsPath + ".cloud";
        // Output is set before the scenes are registered and Main is loaded, so messages from
        // building the first scene already reach the console. Register must come before
        // LoadScene("Main").
        Host.Output = Console.WriteLine;
        Scenes.Register();
        Host.Reset();
        SceneManager.LoadScene("Main");
        Host.Frame();
        Console.WriteLine(Help);

        string line;
        // The loop ends on the quit command or at the end of standard input. Both give exit code
        // 0.
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string output = Run(line);
            if (output.Length > 0) Console.WriteLine(output);
        }
        return 0;
    }

    /// <summary>
    /// Invariant culture makes "1.5" parse the same under any system locale.
    /// </summary>
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    // Runs one command line, less a # comment, and returns what it prints (the stand-ins' events go to Host.Output).
    public static string Run(string line)
    {
        // Everything after the first # is dropped. "click StartButton # go" becomes ["click",
        // "StartButton"], and a line that is blank or only a comment returns nothing.
        string[] w = line.Split('#')[0].Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return "";
        // A missing word (IndexOutOfRangeException), a bad number or an unknown enum name returns
        // the help text. Any other exception propagates.
        try { return Run(w); }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) { return Help; }
    }

    static string Run(string[] w)
    {
        // The name is every word after the command, joined by single spaces, so names that contain
        // spaces still match.
        string arg = string.Join(" ", w.Skip(1));
        string output = "";
        switch (w[0])
        {
            // wait returns here and skips the single Frame that input commands get at the end.
            case "wait": Host.Run(F(w[1])); return "";
            case "click": output = Click(arg); break;
            case "down": case "up": case "enter": case "exit": output = Pointer(w[0], arg); break;
            case "press": Input.Press(F(w[1]), F(w[2])); break;
            case "move": Glide(F(w[1]), F(w[2])); break;
            // release runs one frame here and another after the switch, two in all.
            case "release": Input.Release(); Host.Frame(); break;
            case "touch2":
                // The second finger is pointer 1. "up" lifts it, and a held finger moves to the
                // given point. Otherwise it presses at the given point, or 200 to the right of the
                // first pointer: a first finger at (400, 300) puts it at (600, 300).
                if (arg == "up") Input.Release(1);
                else if (Input.IsPressed(1)) Input.Move(F(w[1]), F(w[2]), 1);
                else if (w.Length > 2) Input.Press(F(w[1]), F(w[2]), 1);
                else Input.Press(Input.mousePosition.x + 200, Input.mousePosition.y, 1);
                break;
            case "scroll": Input.Scroll(F(w[1])); break;
            // Any key command presses escape, whatever follows it.
            case "key": Input.PressEscape(); break;
            case "show": return Find(arg, out string missing) is GameObject shown ? Describe(shown) : missing;
            case "tree": return Tree(arg);
            case "prefs": return string.Join("\n", PlayerPrefs.All().Select(kv => $"{kv.Key} = {kv.Value}"));
            case "scene": return SceneManager.GetActiveScene().name;
            case "quit": Host.QuitRequested = true; return "";
            default: return Help;
        }
        // Each input command ends with one frame, so scripts react before the next line is read.
        Host.Frame();
        return output;
    }

    // A finger sweeps to (x, y) over a few frames, at most 30 pixels a frame, as a real one would.
    static void Glide(float x, float y)
    {
        Vector2 from = Input.mousePosition, to = new Vector2(x, y);
        // From (0, 0) to (90, 0) the distance is 90, giving 3 steps. The loop moves to 30 and 60
        // with a frame each, then the last Move goes to 90, and Run's frame follows. A distance of
        // 0 still gives 1 step, with no intermediate move.
        int steps = Math.Max(1, (int)Math.Ceiling(Vector2.Distance(from, to) / 30));
        for (int i = 1; i < steps; i++)
        {
            Vector2 p = from + (to - from) * ((float)i / steps);
            Input.Move(p.x, p.y);
            Host.Frame();
        }
        Input.Move(x, y);
    }

    static GameObject Find(string name, out string missing)
    {
        GameObject go = Host.Find(name);
        missing = go == null ? $"no object {name}" : "";
        return go;
    }

    /// <summary>
    /// Checks run in order, and the first failure is returned: the object exists, it has a Button,
    /// it is active with nonzero scale, it is interactable, it lies within the screen bounds, and
    /// nothing else is on top. Only then is the click sent.
    /// </summary>
    static string Click(string name)
    {
        GameObject go = Find(name, out string missing);
        if (go == null) return missing;
        Button b = go.GetComponent<Button>();
        if (b == null) return $"{name} is not a button";
        if (!go.activeInHierarchy || go.transform.lossyScale.x == 0 || go.transform.lossyScale.y == 0) return $"{name} is not shown";
        if (!b.isActiveAndEnabled || !b.interactable) return $"{name} does not respond";
        Vector2 at = ScreenPos(go);
        if (at.x < 0 || at.y < 0 || at.x > Screen.width || at.y > Screen.height) return $"{name} is off the screen";
        if (Cover(go) is GameObject cover && cover != go) return $"{name} is covered by {cover.name}";
        // The click goes straight to the Button's OnPointerClick at the computed position. It is
        // not routed through a raycast.
        b.OnPointerClick(new PointerEventData(EventSystem.current) { position = at });
        return "";
    }

    // What a tap at the middle of go would reach first: the topmost UI object there that takes taps.
    static GameObject Cover(GameObject go)
    {
        var hits = new System.Collections.Generic.List<RaycastResult>();
        // Without a current EventSystem, no raycast runs, hits stays empty, and Cover returns
        // null.
        EventSystem.current?.RaycastAll(new PointerEventData(EventSystem.current) { position = ScreenPos(go) }, hits);
        if (hits.Count == 0) return null;
        for (Transform t = hits[0].gameObject.transform; t != null; t = t.parent)
            if (t.GetComponent<IPointerClickHandler>() != null || t.gameObject == go) return t.gameObject;
        return hits[0].gameObject;
    }

    static string Pointer(string kind, string name)
    {
        GameObject go = Find(name, out string missing);
        if (go == null) return missing;
        var data = new PointerEventData(EventSystem.current) { position = ScreenPos(go) };
        // Every component on the object itself gets the event, but its parents do not. An
        // exception from one component goes to Host.Error, and the remaining components still get
        // the event.
        foreach (Component c in go.GetComponents<Component>())
        {
            try
            {
                if (kind == "down" && c is IPointerDownHandler d) d.OnPointerDown(data);
                if (kind == "up" && c is IPointerUpHandler u) u.OnPointerUp(data);
                if (kind == "enter" && c is IPointerEnterHandler en) en.OnPointerEnter(data);
                if (kind == "exit" && c is IPointerExitHandler ex) ex.OnPointerExit(data);
            }
            catch (Exception e) { Host.Error(e); }
        }
        return "";
    }

    // Where the object is on the screen: UI objects live in screen space, the rest goes through the camera.
    public static Vector2 ScreenPos(GameObject go)
    {
        // A RectTransform's position is taken as the screen position directly. Any object is
        // treated that way when there is no main camera.
        if (go.transform is RectTransform || Camera.main == null) return go.transform.position;
        return Camera.main.WorldToScreenPoint(go.transform.position);
    }

    /// <summary>
    /// Text is preferred over TextMesh, and Image over SpriteRenderer. The colour comes from the
    /// image, else the text, else the sprite renderer. Example: "Coin (hidden) sprite=Coin
    /// alpha=0.5 at (320, 180)".
    /// </summary>
    public static string Describe(GameObject go)
    {
        string s = go.name + (go.activeInHierarchy ? "" : " (hidden)");
        Text text = go.GetComponent<Text>();
        TextMesh mesh = go.GetComponent<TextMesh>();
        Image img = go.GetComponent<Image>();
        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
        string t = text != null ? text.text : mesh?.text;
        // Newlines are escaped so each object stays on one output line.
        if (!string.IsNullOrEmpty(t)) s += " \"" + t.Replace("\n", "\\n") + "\"";
        Sprite sprite = img != null ? img.sprite : sr?.sprite;
        if (sprite != null && (img == null || img.enabled)) s += " sprite=" + sprite.name;
        if (img != null && !img.enabled) s += " (image off)";
        Color? color = img != null ? img.color : text != null ? text.color : sr?.color;
        if (color.HasValue && color.Value.a < 0.999f) s += $" alpha={color.Value.a:0.##}";
        if (img != null && img.type == Image.Type.Filled) s += $" fill={img.fillAmount:0.##}";
        Vector3 scale = go.transform.localScale;
        // Only the x scale is printed, even when y differs.
        if (scale != Vector3.one) s += $" scale={scale.x:0.##}";
        Button b = go.GetComponent<Button>();
        if (b != null && !b.interactable) s += " (not interactable)";
        Toggle toggle = go.GetComponent<Toggle>();
        if (toggle != null) s += toggle.isOn ? " on" : " off";
        Vector2 p = ScreenPos(go);
        return s + $" at ({p.x:0}, {p.y:0})";
    }

    static string Tree(string name)
    {
        if (name.Length > 0 && Host.Find(name) == null) return $"no object {name}";
        // With no name, the output covers every root object in hierarchy order. With a name, it
        // covers only that object's subtree.
        var roots = name.Length == 0 ? Host.HierarchyOrder().Where(g => g.transform.parent == null).ToList() : new() { Host.Find(name) };
        var lines = new System.Collections.Generic.List<string>();
        foreach (GameObject root in roots) Tree(root.transform, 0, lines);
        return string.Join("\n", lines);
    }

    static void Tree(Transform t, int depth, System.Collections.Generic.List<string> lines)
    {
        // An inactive object hides its whole subtree. So "(hidden)" can appear only on a named
        // root that is active itself but sits under an inactive parent.
        if (!t.gameObject.activeSelf) return;
        lines.Add(new string(' ', depth * 2) + Describe(t.gameObject));
        for (int i = 0; i < t.childCount; i++) Tree(t.GetChild(i), depth + 1, lines);
    }
}
