// The host's part of the Unity player: starts at "Splash", runs frames of the game's frame time, feeds the touch
// input and the application messages, and carries out the commands read from standard input.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    static bool paused;

    /// <summary>Starts the player at the Splash scene.</summary>
    public static void Boot()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        paused = false;
        PlayerLoop.sceneBuilder = Scenes.Build;
        PlayerLoop.LoadScene("Splash");
    }

    /// <summary>Runs one frame with the given touch state; a paused player runs none.</summary>
    static void Frame(Vector3? touch = null, bool down = false, bool up = false)
    {
        if (paused) return;
        Input.mousePosition = touch ?? Input.mousePosition;
        Input.down = down;
        Input.held = touch.HasValue && !up;
        Input.up = up;
        PlayerLoop.Frame();
        Input.down = Input.held = Input.up = false;
    }

    public static void Wait(float seconds)
    {
        for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--) Frame();
    }

    /// <summary>Taps the button on the active object of that name, then runs a frame; false if it could not be pressed.</summary>
    public static bool Click(string name)
    {
        Button button = GameObject.Find(name)?.GetComponent<Button>();
        bool pressable = button != null && button.enabled && button.interactable;
        if (!pressable) PlayerLoop.Log("click " + name + ": " + (button == null ? "no active button" : "not pressable"));
        else
        {
            try { button.onClick.Invoke(); }
            catch (Exception e) { PlayerLoop.Report(e); }
        }
        Frame();
        return pressable;
    }

    /// <summary>Presses and releases at a screen point (pixels from the bottom left, as Input.mousePosition).</summary>
    public static void Tap(float x, float y)
    {
        Frame(new Vector3(x, y, 0f), down: true);
        Frame(new Vector3(x, y, 0f), up: true);
    }

    /// <summary>Presses at (x, y1), drags to (x, y2) over the seconds, and releases there.</summary>
    public static void Swipe(float x, float y1, float y2, float seconds)
    {
        int steps = Math.Max(1, (int)Math.Round(seconds / Time.deltaTime));
        Frame(new Vector3(x, y1, 0f), down: true);
        for (int i = 1; i <= steps; i++) Frame(new Vector3(x, y1 + (y2 - y1) * i / steps, 0f));
        Frame(new Vector3(x, y2, 0f), up: true);
    }

    public static void Pause()
    {
        PlayerLoop.Broadcast("OnApplicationPause", true);
        paused = true;
    }

    public static void Resume()
    {
        paused = false;
        PlayerLoop.Broadcast("OnApplicationPause", false);
    }

    public static void Quit() => PlayerLoop.Broadcast("OnApplicationQuit");

    /// <summary>The active objects: name, screen position, texts, sprites and button states.</summary>
    public static string Screen()
    {
        var sb = new StringBuilder("scene " + Application.loadedLevelName + "\n");
        Camera camera = Camera.main;
        foreach (GameObject root in PlayerLoop.objects.Where(o => o.transform.parent == null)) Describe(root, 0, camera, sb);
        return sb.ToString();
    }

    static void Describe(GameObject go, int depth, Camera camera, StringBuilder sb)
    {
        if (!go.activeInHierarchy) return;
        Vector3 at = camera == null ? go.transform.position : camera.WorldToScreenPoint(go.transform.position);
        sb.Append(new string(' ', 2 * depth)).Append(go.name).Append(" (").Append(at.x.ToString("F1"))
          .Append(", ").Append(at.y.ToString("F1")).Append(')');
        Text text = go.GetComponent<Text>();
        if (text != null) sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
        Sprite sprite = go.GetComponent<Image>()?.sprite ?? go.GetComponent<SpriteRenderer>()?.sprite;
        if (sprite != null) sb.Append(" sprite ").Append(sprite.name);
        Button button = go.GetComponent<Button>();
        if (button != null) sb.Append(button.enabled && button.interactable ? " [button]" : " [button, not pressable]");
        sb.Append('\n');
        foreach (Transform child in go.transform.children) Describe(child.gameObject, depth + 1, camera, sb);
    }

    /// <summary>Carries out one command line; false once the player has quit.</summary>
    public static bool Run(string line)
    {
        int hash = line.IndexOf('#');
        string[] words = (hash < 0 ? line : line.Substring(0, hash)).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        float Arg(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        PlayerLoop.Log("> " + string.Join(" ", words));
        switch (words[0])
        {
            case "wait": Wait(Arg(1)); break;
            case "click": Click(words[1]); break;
            case "tap": Tap(Arg(1), Arg(2)); break;
            case "swipe": Swipe(Arg(1), Arg(2), Arg(3), Arg(4)); break;
            case "pause": Pause(); break;
            case "resume": Resume(); break;
            case "screen": Console.Write(Screen()); break;
            case "quit": Quit(); return false;
            default: PlayerLoop.Log("unknown command: " + words[0]); break;
        }
        return true;
    }
}
