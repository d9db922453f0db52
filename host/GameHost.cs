/*
 * Drives the game from text commands. The constructor points persistent data at a given folder,
 * collects every engine log line into a buffer, registers the prefabs, the bosses and four scene
 * builders, and loads the Preloader at once. Run splits a command line and dispatches it through
 * Execute; each command simulates input or advances time through Engine. It then returns and
 * clears everything logged since the previous call. Show prints the active hierarchy with the
 * state of common UI and audio components.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStub;

/// <summary>
/// Registers the build list and the prefabs, loads the Preloader and carries out the commands of a
/// person: wait, click, press, release, tap, slide, show, prefs.
/// </summary>
public class GameHost
{
    /// <summary>
    /// Filled by the Logged handler and by command replies; TakeOutput empties it.
    /// </summary>
    readonly StringBuilder output = new StringBuilder();

    public GameHost(string dataDir)
    {
        Directory.CreateDirectory(dataDir);
        // The full path is stored, so later file access does not depend on the working directory.
        Application.persistentDataPath = Path.GetFullPath(dataDir);
        // Subscribing before any registration or scene load means nothing logged during start-up
        // is lost; it stays in the buffer until the first TakeOutput or Run.
        Engine.Logged += line => output.AppendLine(line);
        Prefabs.Register();
        Bosses.Register();
        Engine.AddScene("Preloader", PreloaderScene.Build);
        Engine.AddScene("Menu", MenuScene.Build);
        Engine.AddScene("Map", MapScene.Build);
        Engine.AddScene("MainScene", MainScene.Build);
        // Prefabs, bosses and all scenes are registered before this load, so the Preloader build
        // already runs with every resource and scene name in place.
        Engine.LoadNow("Preloader");
    }

    public string TakeOutput()
    {
        // Reading and clearing together means each log line is returned exactly once.
        var s = output.ToString();
        output.Clear();
        return s;
    }

    public string Run(string line)
    {
        // Runs of spaces collapse, so "wait   2" is split into ["wait", "2"].
        var parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A blank line runs nothing but still hands over any pending log output.
        if (parts.Length == 0) return TakeOutput();
        try { Execute(parts[0], parts.Skip(1).ToArray()); }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            output.AppendLine("usage: wait S | click PATH | press PATH | release X Y | tap X Y | slide PATH V | show [PATH] | prefs | quit");
        }
        return TakeOutput();
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same on every system locale.
    /// </summary>
    static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>
    /// Arguments are world coordinates; with a main camera they become screen pixels, without one
    /// they pass through unchanged, so "tap 1 2" presses at (1, 2, 0).
    /// </summary>
    static Vector3 Screen(float x, float y) =>
        Camera.main != null ? Camera.main.WorldToScreenPoint(new Vector3(x, y, 0)) : new Vector3(x, y, 0);

    void Execute(string command, string[] args)
    {
        switch (command)
        {
            // Advances the game by the given number of seconds.
            case "wait": Engine.Play(Num(args[0])); break;
            case "click": Click(args[0], true); break;
            case "press": Click(args[0], false); break;
            case "release":
                Input.Release(Screen(Num(args[0]), Num(args[1])));
                Engine.Frame();
                break;
            case "tap":
                // Clearing the selection first means a tap on empty space does not act on an
                // element left selected by an earlier click.
                EventSystem.current.SetSelectedGameObject(null);
                var p = Screen(Num(args[0]), Num(args[1]));
                // Press and release land on the same point before a single frame runs.
                Input.Press(p);
                Input.Release(p);
                Engine.Frame();
                break;
            case "slide":
                var slider = Find(args[0])?.GetComponent<Slider>();
                if (slider == null) { output.AppendLine("no slider at " + args[0]); break; }
                // Setting the value directly moves the slider; one frame then runs.
                slider.value = Num(args[1]);
                Engine.Frame();
                break;
            case "show": Show(args.Length > 0 ? Find(args[0])?.transform : null, args.Length > 0 ? args[0] : null); break;
            case "prefs":
                foreach (var pref in PlayerPrefs.All) output.AppendLine(pref.Key + " = " + pref.Value);
                break;
            default: output.AppendLine("unknown command: " + command); break;
        }
    }

    /// <summary>
    /// GameObject.Find returns only active objects, so an inactive panel is reported as missing
    /// here.
    /// </summary>
    GameObject Find(string path)
    {
        var go = GameObject.Find(path);
        if (go == null) output.AppendLine("no active object at " + path);
        return go;
    }

    /// <summary>A finger goes down on the element; with lift it also comes up there (a click).</summary>
    void Click(string path, bool lift)
    {
        // The press goes to the element's world position converted to screen space, the same
        // conversion as tap.
        var go = Find(path);
        if (go == null) return;
        EventSystem.current.SetSelectedGameObject(go);
        var at = Screen(go.transform.position.x, go.transform.position.y);
        Input.Press(at);
        var trigger = go.GetComponent<EventTrigger>();
        // PointerDown entries are invoked by hand; this is how press or click on the dynamite
        // boost reaches its listener, which has no onClick.
        trigger?.triggers.Where(e => e.eventID == EventTriggerType.PointerDown).ToList()
            .ForEach(e => e.callback.Invoke(new PointerEventData(EventSystem.current)));
        if (lift)
        {
            Input.Release(at);
            var button = go.GetComponent<Button>();
            // An object with an EventTrigger but no Button is silent here, since its PointerDown
            // already ran; any other non-button is reported.
            if (button == null) { if (trigger == null) output.AppendLine(path + " is not a button"); }
            else if (!button.enabled) output.AppendLine(path + ": the button is disabled, nothing happens");
            else if (!button.interactable) output.AppendLine(path + ": the button is not interactable, nothing happens");
            else button.onClick.Invoke();
        }
        // One frame runs in every case, so a press without lift still gets a frame.
        Engine.Frame();
    }

    void Show(Transform root, string path)
    {
        // A path that did not resolve was already reported by Find, so nothing more is printed.
        if (path != null && root == null) return;
        // With no path, every active root is printed in the order Engine.Roots gives.
        var roots = root != null ? new[] { root } : Engine.Roots.Where(g => g.activeInHierarchy).Select(g => g.transform).ToArray();
        foreach (var t in roots) Show(t, 0);
    }

    void Show(Transform t, int depth)
    {
        // An inactive object is skipped together with its whole subtree.
        if (!t.gameObject.activeInHierarchy) return;
        var sb = new StringBuilder(new string(' ', depth * 2) + t.name);
        foreach (var c in t.gameObject.GetComponents<Component>())
            switch (c)
            {
                // Disabled Text is left out; alpha is printed only when below 1, for example 0.5
                // prints " alpha 0.5".
                case Text x when x.enabled: sb.Append($" \"{x.text}\"" + (x.color.a < 1 ? $" alpha {x.color.a:0.##}" : "")); break;
                case Image x:
                    if (x.sprite != null) sb.Append(" sprite " + x.sprite.name);
                    if (x.fillAmount < 1) sb.Append($" fill {x.fillAmount:0.##}");
                    // Colour is printed only when it differs from white.
                    if (x.color != Color.white) sb.Append($" colour {x.color}");
                    break;
                // Checking enabled before interactable matches the order Click uses to refuse a
                // press.
                case Button x: sb.Append(!x.enabled ? " [button disabled]" : !x.interactable ? " [button not interactable]" : " [button]"); break;
                case Slider x: sb.Append($" [slider {x.value:0.##}]"); break;
                case AudioSource x:
                    sb.Append($" [{(x.clip != null ? x.clip.name : "no clip")}{(x.isPlaying ? " playing" : " silent")}{(x.enabled ? "" : ", off")}, volume {x.volume:0.##}");
                    // lastOneShot names the last effect clip played, which the isPlaying flag
                    // would not show.
                    sb.Append((x.lastOneShot != null ? ", last effect " + x.lastOneShot.name : "") + "]");
                    break;
            }
        // UI elements print their anchored position after "@" only when it is not zero; other
        // objects always print world position after "at", for example " at (0, -7)".
        if (t is RectTransform rt) { if (rt.anchoredPosition != Vector2.zero) sb.Append($" @ ({rt.anchoredPosition.x:0.##}, {rt.anchoredPosition.y:0.##})"); }
        else sb.Append($" at ({t.position.x:0.##}, {t.position.y:0.##})");
        output.AppendLine(sb.ToString());
        foreach (Transform child in t) Show(child, depth + 1);
    }
}
