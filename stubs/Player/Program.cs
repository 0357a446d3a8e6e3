// Stand-in for the Unity player: builds what the scenes hold (scenes are not written as files),
// runs the frames and reads commands, one a line, from standard input (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MyCore;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Runs the scenes as a text-driven player. Boot hooks sceneLoaded so that each scene's objects are
/// built in code. Main steps frames through loading, then passes each input line to Command.
/// Command finds objects by slash-joined paths, where Name[n] picks among active siblings of the
/// same name, sends pointer, value or key input, and then steps one frame. Show prints the active
/// UI tree and the music that is playing.
/// </summary>
public static class Player
{
    /// <summary>Hooks the scene builders; the first scene is "Loading".</summary>
    public static void Boot()
    {
        SceneManager.sceneLoaded += (scene, mode) => BuildScene(scene.name);
        SceneManager.Load("Loading");
    }

    static void BuildScene(string name)
    {
        if (name == "Loading")
        {
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            var loading = new GameObject("UiLoading");
            loading.transform.SetParent(canvas.transform);
            loading.AddComponent<Slider>();
            loading.AddComponent<UiLoading>();
        }
        else if (name == "StartScene")
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            var scenery = new GameObject("风景");
            foreach (var child in new[] { "草原", "海边", "夜晚" })
            {
                var go = new GameObject(child);
                go.transform.SetParent(scenery.transform);
                go.SetActive(child == "草原");
            }
            new GameObject("GameStart").AddComponent<GameStart>();
        }
    }

    // ---- paths: names joined by '/', Name[n] for the n-th active sibling of that name ----
    static string Segment(Transform t)
    {
        if (t.parent == null) return t.name;
        var same = t.parent.Cast<Transform>().Where(c => c.gameObject.activeSelf && c.name == t.name).ToList();
        return same.Count > 1 ? $"{t.name}[{same.IndexOf(t)}]" : t.name;
    }
    static List<string> Segments(Transform t)
    {
        var list = new List<string>();
        for (; t != null; t = t.parent) list.Insert(0, Segment(t));
        return list;
    }
    static bool SegmentFits(string want, string have) =>
        want == have || want == have + "[0]" || (!want.Contains('[') && have.StartsWith(want + "[") && have.EndsWith("[0]"));

    public static GameObject Find(string path)
    {
        var want = path.Split('/');
        foreach (var go in AllActive())
        {
            var have = Segments(go.transform);
            if (have.Count < want.Length) continue;
            int offset = have.Count - want.Length;
            if (want.Select((w, i) => SegmentFits(w, have[offset + i])).All(x => x)) return go;
        }
        throw new ArgumentException("no active object " + path);
    }
    static IEnumerable<GameObject> AllActive()
    {
        foreach (var root in Engine.Roots) foreach (var go in Tree(root)) yield return go;
    }
    static IEnumerable<GameObject> Tree(GameObject go)
    {
        if (!go.activeInHierarchy) yield break;
        yield return go;
        foreach (Transform child in go.transform)
            foreach (var g in Tree(child.gameObject)) yield return g;
    }

    /// <summary>The active objects under the canvases (or under path): path, text, values; and the music.</summary>
    public static string Show(string path = null)
    {
        var lines = new List<string>();
        var roots = path == null ? AllActive().Where(g => g.GetComponent<Canvas>() != null && (g.transform.parent == null || g.transform.parent.GetComponentInParent<Canvas>() == null))
                                 : new[] { Find(path) };
        foreach (var root in roots)
            foreach (var go in Tree(root))
            {
                string line = string.Join("/", Segments(go.transform));
                var text = go.GetComponent<TextMeshProUGUI>();
                if (text != null && !string.IsNullOrEmpty(text.text)) line += " \"" + text.text.Replace("\n", "\\n") + "\"";
                var input = go.GetComponent<TMP_InputField>();
                if (input != null) line += " input \"" + input.text + "\"";
                var slider = go.GetComponent<Slider>();
                if (slider != null) line += " slider " + slider.value.ToString("0.##", CultureInfo.InvariantCulture);
                var toggle = go.GetComponent<Toggle>();
                if (toggle != null) line += toggle.isOn ? " on" : " off";
                var dropdown = go.GetComponent<TMP_Dropdown>();
                if (dropdown != null && dropdown.options.Count > dropdown.value && dropdown.value >= 0)
                    line += " choice " + dropdown.value + " \"" + dropdown.options[dropdown.value].text + "\"";
                var image = go.GetComponent<Image>();
                if (image != null && image.sprite != null) line += " image " + image.sprite.name;
                lines.Add(line);
            }
        foreach (var source in AllActive().SelectMany(g => g.GetComponents<AudioSource>()))
            if (source.isPlaying && source.clip != null) lines.Add("music: " + source.clip.name);
        return string.Join("\n", lines);
    }

    /// <summary>Runs one command line; false for quit.</summary>
    public static bool Command(string line)
    {
        var words = line.Trim().Split(' ', 2);
        string verb = words[0], rest = words.Length > 1 ? words[1].Trim() : "";
        string Last(out string head)
        {
            int space = rest.LastIndexOf(' ');
            head = space < 0 ? rest : rest.Substring(0, space);
            return space < 0 ? "" : rest.Substring(space + 1);
        }
        float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);
        string target, arg;
        switch (verb)
        {
            case "": case "#": return true;
            case "show": Console.WriteLine(Show(rest.Length > 0 ? rest : null)); return true;
            case "click": PointerInput.Click(Find(rest)); break;
            case "hold":
                arg = Last(out target);
                var held = Find(target);
                PointerInput.Down(held);
                Engine.Run(Number(arg));
                PointerInput.Up(held);
                break;
            case "drag": arg = Last(out target); PointerInput.Drag(Find(target), () => Find(arg)); break;
            case "type":
                int space = rest.IndexOf(' ');
                target = space < 0 ? rest : rest.Substring(0, space);
                Find(target).GetComponent<TMP_InputField>().text = space < 0 ? "" : rest.Substring(space + 1);
                break;
            case "choose": arg = Last(out target); Find(target).GetComponent<TMP_Dropdown>().value = int.Parse(arg); break;
            case "slide": arg = Last(out target); Find(target).GetComponent<Slider>().value = Number(arg); break;
            case "toggle": arg = Last(out target); Find(target).GetComponent<Toggle>().isOn = arg == "on"; break;
            case "key": Input.PressKey(Enum.Parse<KeyCode>(rest)); break;
            case "wait": Engine.Run(Number(rest)); return true;
            case "quit": return false;
            default: Console.WriteLine("unknown command: " + verb); return true;
        }
        Engine.Step();
        return true;
    }

    static int Main()
    {
        bool quit = false;
        // Unity's player exits on Application.Quit; here the quitting event only sets a flag, and
        // that flag is checked before each command line is read.
        Application.quitting += () => quit = true;
        Boot();
        // Loading: the slider rises until StartScene is active.
        float last = -1;
        // Unity's player waits for loading however long it takes; here loading gets at most 600
        // frames before the commands are read.
        for (int frame = 0; frame < 600 && SceneManager.GetActiveScene().name != "StartScene"; frame++)
        {
            Engine.Step();
            var slider = GameObject.Find("UiLoading")?.GetComponent<Slider>();
            if (slider != null && slider.value != last) Console.WriteLine("Loading " + (last = slider.value).ToString("0.##", CultureInfo.InvariantCulture));
        }
        Engine.Step();
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            try
            {
                if (!Command(line)) break;
            }
            catch (Exception e)
            {
                Console.WriteLine("exception: " + e);
            }
        }
        if (quit) Console.WriteLine("player ended (Application.Quit)");
        return 0;
    }
}
