// Stand-in for the Unity player: the host that loads the game's start object (AppBridge), runs
// the engine's frame loop and feeds it a player's input: click, type, wait and the back key. After each command
// it lets the game settle (it keeps stepping while the loading mask shows) and renders the open
// UI as text: every active element that shows text, a sprite or takes input, indented by depth.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlayerHost
{
    /// <summary>Real time the host waits at most for the game to settle after a command.</summary>
    public TimeSpan SettleTimeout { get; set; } = TimeSpan.FromSeconds(10);

    public bool Quit { get { return EngineLoop.QuitRequested; } }

    /// <summary>Creates the start object and runs the first frames: the login screen opens.</summary>
    public void Start()
    {
        GameObject app = new GameObject("AppBridge");
        app.AddComponent<AppBridge>();
        Settle();
    }

    /// <summary>Runs one command line and returns the screen after it.</summary>
    public string Run(string line)
    {
        string[] parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
        {
            return Screen();
        }
        string arg = parts.Length > 1 ? parts[1] : string.Empty;
        string result;
        switch (parts[0])
        {
            case "click":
                result = Click(arg);
                break;
            case "type":
                result = Type(arg);
                break;
            case "wait":
                EngineLoop.Run(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
                result = null;
                break;
            case "show":
                result = null;
                break;
            case "back":
                Input.PressKey(KeyCode.Escape);
                result = null;
                break;
            case "quit":
                Application.Quit();
                return "bye";
            default:
                return "unknown command: " + parts[0] + " (click NAME, type NAME TEXT, wait SECONDS, back, show, quit)";
        }
        Settle();
        return (result == null ? string.Empty : result + "\n") + Screen();
    }

    private string Click(string name)
    {
        GameObject go = Find(name);
        if (go == null)
        {
            return "no element " + name;
        }
        IPointerClickHandler handler = go.GetComponent<IPointerClickHandler>();
        if (handler == null)
        {
            return name + " takes no click";
        }
        Selectable s = go.GetComponent<Selectable>();
        if (s != null && !s.IsInteractable())
        {
            return name + " is disabled";
        }
        EngineLoop.Guard(() => handler.OnPointerClick(new PointerEventData { pointerPress = go }));
        return null;
    }

    private string Type(string arg)
    {
        string[] parts = arg.Split(new[] { ' ' }, 2);
        GameObject go = Find(parts[0]);
        InputField input = go == null ? null : go.GetComponent<InputField>();
        if (input == null)
        {
            return "no input " + parts[0];
        }
        EngineLoop.Guard(() => input.Type(parts.Length > 1 ? parts[1] : string.Empty));
        return null;
    }

    /// <summary>
    /// Steps frames until the game is idle: for a moment of real time (a reply from the server on
    /// this machine comes back within it), and on while the loading mask shows.
    /// </summary>
    public void Settle()
    {
        Stopwatch watch = Stopwatch.StartNew();
        int frames = 0;
        while (!Quit)
        {
            EngineLoop.Step();
            frames++;
            bool busy = Find("Loading") != null;
            if (!busy && frames >= 5 && watch.ElapsedMilliseconds >= 30)
            {
                break;
            }
            if (watch.Elapsed > SettleTimeout)
            {
                break;
            }
            Thread.Sleep(busy ? 5 : 1);
        }
        EngineLoop.FlushDestroys();
    }

    /// <summary>
    /// The active element of that name; "A/B/Name" picks the one below A and B. Where several
    /// match, the one drawn last (on top) wins, or "Name@N" picks the Nth in drawing order.
    /// </summary>
    public GameObject Find(string path)
    {
        int nth = 0;
        int at = path.LastIndexOf('@');
        if (at > 0 && int.TryParse(path.Substring(at + 1), out nth))
        {
            path = path.Substring(0, at);
        }
        string[] names = path.Split('/');
        GameObject found = null;
        int seen = 0;
        foreach (GameObject root in UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects())
        {
            Walk(root, go =>
            {
                if (go.name == names[names.Length - 1] && Below(go.transform, names))
                {
                    seen++;
                    if (nth == 0 || seen == nth)
                    {
                        found = go;
                    }
                }
            });
        }
        return found;
    }

    private static bool Below(Transform t, string[] names)
    {
        int i = names.Length - 2;
        for (Transform p = t.parent; p != null && i >= 0; p = p.parent)
        {
            if (p.name == names[i])
            {
                i--;
            }
        }
        return i < 0;
    }

    private static void Walk(GameObject go, Action<GameObject> visit)
    {
        if (!go.activeSelf)
        {
            return;
        }
        visit(go);
        foreach (Transform child in go.transform)
        {
            Walk(child.gameObject, visit);
        }
    }

    /// <summary>The open UI as text.</summary>
    public string Screen()
    {
        StringBuilder sb = new StringBuilder();
        foreach (GameObject root in UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects())
        {
            Render(root, 0, sb);
        }
        return sb.ToString();
    }

    /// <summary>Writes the element if it or something below it shows; returns whether it wrote.</summary>
    private static bool Render(GameObject go, int depth, StringBuilder sb)
    {
        if (!go.activeSelf)
        {
            return false;
        }
        string own = Describe(go);
        StringBuilder children = new StringBuilder();
        foreach (Transform child in go.transform)
        {
            Render(child.gameObject, depth + 1, children);
        }
        if (own == null && children.Length == 0)
        {
            return false;
        }
        sb.Append(' ', depth * 2).Append(go.name);
        if (own != null)
        {
            sb.Append(own);
        }
        sb.Append('\n').Append(children);
        return true;
    }

    private static string Describe(GameObject go)
    {
        List<string> parts = new List<string>();
        InputField input = go.GetComponent<InputField>();
        Text text = go.GetComponent<Text>();
        if (input != null)
        {
            parts.Add("[input: " + input.text + "]");
        }
        else if (text != null && text.text.Length > 0)
        {
            parts.Add(": " + StripRichText(text.text).Replace("\n", " / "));
        }
        Image image = go.GetComponent<Image>();
        Sprite sprite = image == null ? null : image.overrideSprite ?? image.sprite;
        if (sprite != null)
        {
            parts.Add("[image: " + sprite.name + "]");
        }
        RawImage raw = go.GetComponent<RawImage>();
        if (raw != null && raw.enabled && raw.texture != null)
        {
            parts.Add("[image: " + raw.texture.name + "]");
        }
        Toggle toggle = go.GetComponent<Toggle>();
        if (toggle != null)
        {
            parts.Add(toggle.isOn ? "[on]" : "[off]");
        }
        Selectable sel = go.GetComponent<Selectable>();
        if (sel is Button || sel is Toggle)
        {
            parts.Add(sel.IsInteractable() ? "[button]" : "[button, disabled]");
        }
        if (parts.Count == 0)
        {
            return null;
        }
        return (parts[0].StartsWith(":") ? string.Empty : " ") + string.Join(" ", parts.ToArray());
    }

    private static string StripRichText(string s)
    {
        return System.Text.RegularExpressions.Regex.Replace(s, "<[^>]+>", string.Empty);
    }
}
