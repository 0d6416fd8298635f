using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's part: starts a scene, knows every scene's builder and runs input commands
/// (wait, press, hold, scene, set, show). Every line goes out through EngineHost.Output.
/// </summary>
public static class Host
{
    private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    /// <summary>
    /// Clears the engine, sets the save folder and the layers, registers the scenes and loads scene.
    /// </summary>
    public static void Start(string scene, string saveFolder)
    {
        EngineHost.Reset();
        EngineHost.SaveFolder = saveFolder;
        Kit.RegisterLayers();
        EngineHost.SceneBuilder = BuildScene;
        EngineHost.LoadSceneNow(scene);
    }

    /// <summary>
    /// Builds the named scene's objects; false when no scene has that name.
    /// </summary>
    public static bool BuildScene(string name)
    {
        switch (name)
        {
            case "Splash":
                MenuScenes.Splash();
                return true;
            case "StartScene":
                MenuScenes.StartScene();
                return true;
            case "Kickstarter_Scene":
                MenuScenes.Kickstarter();
                return true;
            case "Home":
                HomeScene.Build();
                return true;
        }
        Match level = Regex.Match(name, @"^Level(\d+)_(\d+)$");
        if (level.Success)
        {
            LevelScene.Build(int.Parse(level.Groups[1].Value), int.Parse(level.Groups[2].Value));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Runs the script's commands, one a line, until its end or until the game quits.
    /// </summary>
    public static void Run(TextReader script)
    {
        string line;
        while (!EngineHost.QuitRequested && (line = script.ReadLine()) != null)
        {
            Execute(line);
        }
    }

    /// <summary>
    /// Runs one command line; `#` starts a comment, blank lines do nothing.
    /// </summary>
    public static void Execute(string line)
    {
        int hash = line.IndexOf('#');
        if (hash >= 0)
        {
            line = line.Substring(0, hash);
        }
        line = line.Trim();
        if (line.Length == 0)
        {
            return;
        }
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        try
        {
            switch (command)
            {
                case "wait":
                    EngineHost.Frames(int.Parse(rest, Inv));
                    break;
                case "press":
                    Hold(rest, 1, 1f);
                    break;
                case "hold":
                    HoldCommand(rest);
                    break;
                case "scene":
                    EngineHost.LoadSceneNow(rest);
                    break;
                case "set":
                    Set(rest);
                    break;
                case "show":
                    Show(rest);
                    break;
                default:
                    Error("unknown command: " + line);
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException)
        {
            Error("bad value in: " + line);
        }
    }

    /// <summary>
    /// Sets the Rewired action of player 0 to value for frames frames, then to 0 for one more.
    /// With 0 frames the action stays held while the next commands run, e.g. Run under a walk.
    /// </summary>
    public static void Hold(string action, int frames, float value)
    {
        if (action.Length == 0)
        {
            Error("no action given");
            return;
        }
        Rewired.Player player = Rewired.ReInput.players.GetPlayer(0);
        player.SetAction(action, value);
        if (frames == 0)
        {
            return;
        }
        EngineHost.Frames(frames);
        player.SetAction(action, 0f);
        EngineHost.Frame();
    }

    /// <summary>
    /// `hold ACTION N [VALUE]`: the action name may hold spaces ("Move Horizontal").
    /// </summary>
    private static void HoldCommand(string rest)
    {
        List<string> words = new List<string>(rest.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        float value = 1f;
        float number;
        if (words.Count >= 3 && float.TryParse(words[words.Count - 1], NumberStyles.Float, Inv, out number)
            && int.TryParse(words[words.Count - 2], NumberStyles.Integer, Inv, out _))
        {
            value = number;
            words.RemoveAt(words.Count - 1);
        }
        if (words.Count < 2)
        {
            Error("usage: hold ACTION N [VALUE]");
            return;
        }
        int frames = int.Parse(words[words.Count - 1], Inv);
        words.RemoveAt(words.Count - 1);
        Hold(string.Join(" ", words), frames, value);
    }

    /// <summary>
    /// `set OBJECT.Component.member VALUE`, as the Inspector would.
    /// </summary>
    private static void Set(string rest)
    {
        Match m = Regex.Match(rest, @"^(.+?)\.(\w+)\.(\w+)\s+(.*)$");
        if (!m.Success)
        {
            Error("usage: set OBJECT.Component.member VALUE");
            return;
        }
        GameObject go = FindObject(m.Groups[1].Value);
        if (go == null)
        {
            Error("no object " + m.Groups[1].Value);
            return;
        }
        string componentName = m.Groups[2].Value;
        object target = componentName == "transform" || componentName == "Transform" ? go.transform : FindComponent(go, componentName);
        if (target == null)
        {
            Error(go.name + " has no component " + componentName);
            return;
        }
        string member = m.Groups[3].Value;
        string text = m.Groups[4].Value.Trim();
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            FieldInfo field = type.GetField(member, flags);
            if (field != null)
            {
                object value = Parse(text, field.FieldType);
                if (value != null)
                {
                    field.SetValue(target, value);
                }
                return;
            }
            PropertyInfo property = type.GetProperty(member, flags);
            if (property != null && property.CanWrite)
            {
                object value = Parse(text, property.PropertyType);
                if (value != null)
                {
                    property.SetValue(target, value);
                }
                return;
            }
        }
        Error(target.GetType().Name + " has no member " + member);
    }

    /// <summary>
    /// Reads text as a value of type (bool, int, float, string, enum, "x,y" vectors, "r,g,b[,a]"
    /// colours); prints an error and gives null when it cannot.
    /// </summary>
    private static object Parse(string text, Type type)
    {
        if (type == typeof(string))
        {
            return text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"' ? text.Substring(1, text.Length - 2) : text;
        }
        if (type == typeof(bool))
        {
            return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
        }
        if (type == typeof(int))
        {
            return int.Parse(text, Inv);
        }
        if (type == typeof(float))
        {
            return float.Parse(text, Inv);
        }
        if (type.IsEnum)
        {
            return Enum.Parse(type, text, true);
        }
        string[] parts = text.Split(',');
        float[] n = new float[4];
        for (int i = 0; i < parts.Length && i < 4; i++)
        {
            n[i] = float.Parse(parts[i].Trim(), Inv);
        }
        if (type == typeof(Vector2))
        {
            return new Vector2(n[0], n[1]);
        }
        if (type == typeof(Vector3))
        {
            return new Vector3(n[0], n[1], n[2]);
        }
        if (type == typeof(Color))
        {
            return new Color(n[0], n[1], n[2], parts.Length > 3 ? n[3] : 1f);
        }
        Error("cannot set a value of type " + type.Name);
        return null;
    }

    /// <summary>
    /// `show [OBJECT]`: prints the object, or every active object when no name is given.
    /// </summary>
    public static void Show(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            foreach (GameObject go in AllObjects())
            {
                if (go.activeInHierarchy)
                {
                    EngineHost.Output(Describe(go));
                }
            }
            return;
        }
        GameObject found = FindObject(name);
        if (found == null)
        {
            Error("no object " + name);
            return;
        }
        EngineHost.Output(Describe(found));
    }

    /// <summary>
    /// One line: name, active state, world position (and anchored position, scale when not 1,
    /// z rotation when not 0), then the visible state of each component.
    /// </summary>
    public static string Describe(GameObject go)
    {
        StringBuilder s = new StringBuilder();
        Transform t = go.transform;
        s.Append(go.name).Append(" active=").Append(go.activeInHierarchy).Append(" pos=").Append(V(t.position));
        RectTransform rect = t as RectTransform;
        if (rect != null)
        {
            s.Append(" anchored=").Append(V(rect.anchoredPosition));
        }
        if (t.localScale != Vector3.one)
        {
            s.Append(" scale=").Append(V(t.localScale));
        }
        if (t.eulerAngles.z != 0f)
        {
            s.Append(" rot=").Append(F(t.eulerAngles.z));
        }
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c is Transform)
            {
                continue;
            }
            s.Append(" | ").Append(c.GetType().Name);
            if (c is Text text)
            {
                s.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append("\" color=").Append(C(text.color)).Append(" font=").Append(N(text.font));
            }
            else if (c is Image image)
            {
                s.Append(" sprite=").Append(N(image.sprite)).Append(" fill=").Append(F(image.fillAmount)).Append(" color=").Append(C(image.color));
            }
            else if (c is SpriteRenderer sr)
            {
                s.Append(" sprite=").Append(N(sr.sprite)).Append(" color=").Append(C(sr.color)).Append(" flipX=").Append(sr.flipX);
                if (sr.sortingOrder != 0)
                {
                    s.Append(" order=").Append(sr.sortingOrder);
                }
            }
            else if (c is CanvasGroup group)
            {
                s.Append(" alpha=").Append(F(group.alpha));
            }
            else if (c is Animator animator)
            {
                foreach (KeyValuePair<string, object> p in animator.Parameters)
                {
                    s.Append(' ').Append(p.Key).Append('=').Append(p.Value is float f ? F(f) : p.Value);
                }
            }
            else if (c is Rigidbody2D body)
            {
                s.Append(" velocity=").Append(V(body.velocity));
            }
            if ((c is Behaviour behaviour && !behaviour.enabled) || (c is Renderer renderer && !renderer.enabled))
            {
                s.Append(" (disabled)");
            }
        }
        return s.ToString();
    }

    /// <summary>
    /// The object named name, an active one first, else an inactive one.
    /// </summary>
    public static GameObject FindObject(string name)
    {
        GameObject inactive = null;
        foreach (GameObject go in AllObjects(true))
        {
            if (go.name == name)
            {
                if (go.activeInHierarchy)
                {
                    return go;
                }
                inactive = inactive ?? go;
            }
        }
        return inactive;
    }

    /// <summary>
    /// The scene objects in hierarchy order: the trees of the active roots (inactive children
    /// included), and with inactive the trees of the inactive roots too (such as a map not shown).
    /// </summary>
    public static List<GameObject> AllObjects(bool inactive = false)
    {
        List<GameObject> all = new List<GameObject>();
        HashSet<Transform> roots = new HashSet<Transform>();
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>(inactive))
        {
            if (roots.Add(t.root))
            {
                AddTree(t.root, all);
            }
        }
        return all;
    }

    /// <summary>
    /// Adds t and all its children.
    /// </summary>
    private static void AddTree(Transform t, List<GameObject> all)
    {
        all.Add(t.gameObject);
        for (int i = 0; i < t.childCount; i++)
        {
            AddTree(t.GetChild(i), all);
        }
    }

    private static Component FindComponent(GameObject go, string typeName)
    {
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c.GetType().Name == typeName)
            {
                return c;
            }
        }
        return null;
    }

    private static void Error(string message)
    {
        EngineHost.Output("[error] " + message);
    }

    private static string F(float f)
    {
        return f.ToString("0.##", Inv);
    }

    private static string V(Vector3 v)
    {
        return "(" + F(v.x) + ", " + F(v.y) + ", " + F(v.z) + ")";
    }

    private static string V(Vector2 v)
    {
        return "(" + F(v.x) + ", " + F(v.y) + ")";
    }

    private static string C(Color c)
    {
        return "(" + F(c.r) + ", " + F(c.g) + ", " + F(c.b) + ", " + F(c.a) + ")";
    }

    private static string N(UnityEngine.Object o)
    {
        return o == null ? "none" : o.name;
    }
}
