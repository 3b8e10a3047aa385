// Stand-in for the Unity player: starts the game from the boot scene (and the game server stand-in with --with-server), runs frames and takes console commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using GameServer;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
    static TextWriter output;
    static readonly List<string> errors = new List<string>();

    // dotnet run --project stubs/Player -- [--with-server] [--seed file.json] [--commands file] [--data dir]
    public static int Main(string[] args)
    {
        bool withServer = false;
        string seed = null, commands = null, data = Path.Combine(Directory.GetCurrentDirectory(), ".player-data");
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--with-server") withServer = true;
            else if (args[i] == "--seed" && i + 1 < args.Length) seed = args[++i];
            else if (args[i] == "--commands" && i + 1 < args.Length) commands = args[++i];
            else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
            else { Console.Error.WriteLine("usage: Player [--with-server] [--seed file.json] [--commands file] [--data dir]"); return 2; }
        }
        output = Console.Out;
        GameServerHost server = null;
        if (withServer)
        {
            server = new GameServerHost(new Uri(PlatformDefine.GetServerUrl()).Port, seed);
            server.Start();
            output.WriteLine("GameServer listening on " + server.Url);
        }
        try
        {
            PlayerLoop.PersistentDataPath = Path.GetFullPath(data);
            PlayerLoop.Quiet = true;
            Application.logMessageReceived += (text, stack, type) => { if (type != LogType.Log && type != LogType.Warning) errors.Add(type + ": " + text); };
            Scenes.RegisterAll();
            Game(() => { PlayerLoop.LoadScene(Scenes.Boot); Settle(); });
            TextReader input = commands != null ? new StreamReader(commands) : Console.In;
            bool echo = commands != null || Console.IsInputRedirected;
            string line;
            while (!PlayerLoop.QuitRequested && (line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (echo) output.WriteLine("> " + line);
                if (line == "quit") break;
                Game(() => { Command(line); Settle(); });
            }
            if (PlayerLoop.QuitRequested) output.WriteLine("Application.Quit");
        }
        finally { server?.Dispose(); }
        return 0;
    }

    // Frames until idle, then a second of game time for what follows a reply (a yield, a short wait), and idle again.
    static void Settle()
    {
        PlayerLoop.WaitIdle();
        PlayerLoop.Frames(30);
        PlayerLoop.WaitIdle();
    }

    // Runs game code with the game's own console output held back, then prints the errors it logged.
    static void Game(Action a)
    {
        Console.SetOut(TextWriter.Null);
        try { a(); }
        catch (Exception e) { errors.Add(e.GetType().Name + ": " + e.Message); }
        finally { Console.SetOut(output); }
        foreach (string e in errors) output.WriteLine("! " + string.Join(" | ", e.Split('\n').Take(2).Select(s => s.Trim())));
        errors.Clear();
    }

    public static void Command(string line)
    {
        int sp = line.IndexOf(' ');
        string verb = sp < 0 ? line : line.Substring(0, sp), rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
        List<string> words = Split(rest);
        switch (verb)
        {
            case "show": Show(); break;
            case "call": Call(words[0], words[1], words.Skip(2).ToArray()); break;
            case "click": Click(Find(Unquote(rest))); break;
            case "drag": Drag(Find(words[0]), Find(words[1])); break;
            case "type":
                string text;
                GameObject go = FindPrefix(rest, out text);
                // A slider moves to the value (0..1) as a drag would (its onChange runs).
                UISlider slider = go.GetComponents<UISlider>().FirstOrDefault();
                if (slider != null) { slider.value = float.Parse(text, System.Globalization.CultureInfo.InvariantCulture); break; }
                UIInput input = go.GetComponent<UIInput>();
                input.value = text;
                input.Submit();
                break;
            case "key": PlayerLoop.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); PlayerLoop.Frames(2); break;
            case "gui": PlayerLoop.PressGuiButton(rest); PlayerLoop.Frames(1); break;
            case "wait": PlayerLoop.Frames(int.Parse(rest)); break;
            case "scene": Application.LoadLevel(rest); break;
            default: throw new ArgumentException("unknown command: " + verb + " (show, call, click, drag, type, key, gui, wait, scene, quit)");
        }
    }

    // NGUI's drag and drop: the dragged item hears the drag end over the surface, the surface hears the drop.
    static void Drag(GameObject item, GameObject surface)
    {
        UICamera.hoveredObject = surface;
        UICamera.Notify(item, "OnDragEnd", null);
        UICamera.Notify(surface, "OnDrop", item);
        UICamera.hoveredObject = null;
    }

    // The loaded level, the open popups, and the text of every active label and input.
    static void Show()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("level: " + Application.loadedLevelName);
        foreach (MonoBehaviour mb in Object.FindObjectsOfType<MonoBehaviour>())
        {
            string n = mb.GetType().Name;
            if (n.EndsWith("Popup") || n.EndsWith("MessageBox")) sb.AppendLine("popup " + PlayerLoop.Path(mb.gameObject) + " (" + n + ")");
        }
        // The object the guide highlights (its arrow points there), as `click` takes it.
        foreach (TutorialTemplate t in Object.FindObjectsOfType<TutorialTemplate>())
            if (GuideTarget(t) is GameObject g && g != null)
                sb.AppendLine("guide points at " + PlayerLoop.Path(g) + "#" + (1 + Enumerable.Range(0, g.transform.GetSiblingIndex()).Select(i => g.transform.parent.GetChild(i).gameObject).Count(s => s.name == g.name && s.activeInHierarchy)));
        foreach (UIInput i in Object.FindObjectsOfType<UIInput>()) sb.AppendLine("input " + PlayerLoop.Path(i.gameObject) + " = " + i.value);
        foreach (UILabel l in Object.FindObjectsOfType<UILabel>())
            if (!string.IsNullOrEmpty(l.text)) sb.AppendLine("label " + PlayerLoop.Path(l.gameObject) + " = " + l.text);
        output.Write(sb.ToString());
    }

    // A tap: NGUI's raycast misses an object the scene hides or whose collider is off (GetComponents: a placeholder would add the one asked for).
    public static void Click(GameObject target)
    {
        if (!target.activeInHierarchy) throw new ArgumentException(PlayerLoop.Path(target) + " is hidden: no touch reaches it");
        // An object without a collider of its own is hit through the first shown one under it (a child widget covering it, e.g. an answer option's button).
        if (target.GetComponents<Collider>().Length == 0) target = target.GetComponentsInChildren<Collider>().Select(c => c.gameObject).FirstOrDefault() ?? target;
        if (target.GetComponents<Collider>().Any(c => !c.enabled)) throw new ArgumentException("the collider of " + PlayerLoop.Path(target) + " is disabled: no touch reaches it");
        UICamera.Notify(target, "OnClick", null);
    }

    // The object a guide highlights (its private targetGO).
    public static GameObject GuideTarget(TutorialTemplate t) { return (GameObject)typeof(TutorialTemplate).GetField("targetGO", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(t); }

    // Invokes a public method the game's own code declares (on the component or its game base classes, none of the engine's, NGUI's or the SDKs')
    // on every active instance of the game's component named by its simple type name, as the scene's wiring would (private handlers run by `click`).
    static void Call(string typeName, string method, string[] args)
    {
        Assembly game = typeof(GameApplication).Assembly;
        Type type = game.GetTypes().FirstOrDefault(t => t.Name == typeName && typeof(Component).IsAssignableFrom(t));
        if (type == null) throw new ArgumentException("no component type " + typeName + " in the game's code");
        Object[] found = Object.FindObjectsOfType(type);
        if (found.Length == 0) throw new ArgumentException("no active " + typeName);
        MethodInfo m = null;
        for (Type k = type; k != null && k.Assembly == game && m == null; k = k.BaseType)
            m = k.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.DeclaredOnly)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
        if (m == null) throw new ArgumentException("no public method of the game's code " + typeName + "." + method + " taking " + args.Length + " argument(s)");
        ParameterInfo[] ps = m.GetParameters();
        object[] values = new object[args.Length];
        for (int i = 0; i < args.Length; i++) values[i] = Convert(args[i], ps[i].ParameterType);
        foreach (Object o in found)
        {
            object r;
            try { r = m.Invoke(m.IsStatic ? null : o, values); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); continue; }
            if (r is IEnumerator routine) ((MonoBehaviour)o).StartCoroutine(routine);
        }
    }

    static object Convert(string s, Type t)
    {
        if (t == typeof(string)) return s;
        if (t.IsEnum) return Enum.Parse(t, s, true);
        if (t == typeof(GameObject)) return Find(s);
        if (typeof(Component).IsAssignableFrom(t)) return Find(s).GetComponent(t);
        return System.Convert.ChangeType(s, t, System.Globalization.CultureInfo.InvariantCulture);
    }

    static GameObject Find(string path)
    {
        GameObject go = PlayerLoop.FindByPath(path);
        if (go == null) throw new ArgumentException("no object at " + path);
        return go;
    }

    // "type": the path is the shortest prefix of the line naming an object (paths may hold spaces), or a quoted first word.
    static GameObject FindPrefix(string rest, out string text)
    {
        if (rest.StartsWith("\""))
        {
            int end = rest.IndexOf('"', 1);
            text = rest.Substring(end + 1).Trim();
            return Find(rest.Substring(1, end - 1));
        }
        for (int i = rest.IndexOf(' '); i >= 0; i = rest.IndexOf(' ', i + 1))
        {
            GameObject go = PlayerLoop.FindByPath(rest.Substring(0, i));
            if (go != null) { text = rest.Substring(i + 1); return go; }
        }
        text = "";
        return Find(rest);
    }

    static string Unquote(string s) { return s.Length > 1 && s.StartsWith("\"") && s.EndsWith("\"") ? s.Substring(1, s.Length - 2) : s; }

    // Words split at spaces; "double quotes" keep spaces in one word.
    static List<string> Split(string s)
    {
        List<string> words = new List<string>();
        StringBuilder w = new StringBuilder();
        bool quoted = false, any = false;
        foreach (char c in s)
        {
            if (c == '"') { quoted = !quoted; any = true; }
            else if (c == ' ' && !quoted) { if (any) words.Add(w.ToString()); w.Clear(); any = false; }
            else { w.Append(c); any = true; }
        }
        if (any) words.Add(w.ToString());
        return words;
    }
}
