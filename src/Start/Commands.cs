/*
 * Drives the UI from text commands and writes replies and a text picture of the screen to the
 * given writer. Execute splits a line into a verb and the rest, then resolves paths to objects
 * through Screens, Walk and Find. Input is delivered by sending event-system handler calls up the
 * hierarchy and by calling the control's own Click, Type or Choose. After a command that may
 * change the scene, Settle runs frames. Look, wait, quit and argument or format errors return
 * without settling.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// Stands in for the screen, mouse and keyboard: one command a line (look, click, type, select,
/// drag, wait, quit). After each, frames run until no request is in flight and the scene has settled.
/// </summary>
public class Commands
{
    /// <summary>
    /// Settle needs settleSeconds of no requests in flight, but gives up after maxSeconds of real
    /// time, so a request that keeps running cannot hold up the command loop.
    /// </summary>
    const float settleSeconds = 1f, maxSeconds = 10f;
    readonly TextWriter output;

    public Commands(TextWriter output)
    {
        this.output = output;
    }

    public void Run(TextReader input)
    {
        // Settles once before reading, so the first look already shows what the start-up requests
        // produced.
        Settle();
        string line;
        // Reading stops at the end of input or once the engine reports a quit, such as after the
        // quit command.
        while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
        {
            Execute(line);
        }
    }

    public void Execute(string line)
    {
        // A count of 2 keeps everything after the first word together, so "type Panel/Name Ann
        // Lee" gives the verb "type" and the rest "Panel/Name Ann Lee". A blank line gives no
        // words and is ignored.
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        string rest = words.Length > 1 ? words[1] : "";
        try
        {
            switch (words[0])
            {
                case "look": Look(); return;
                case "click": Click(Find(rest)); break;
                case "type": Type(rest); break;
                case "select": Select(rest); break;
                case "drag": Drag(rest); break;
                // Parsed with the invariant culture, so "0.5" reads the same under any locale. A
                // non-number raises FormatException, which is printed below.
                case "wait": RunFor(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)); return;
                case "quit": Application.Quit(); return;
                default: output.WriteLine("commands: look, click PATH, type PATH TEXT, select PATH INDEX, drag PATH TARGET_PATH, wait SECONDS, quit"); return;
            }
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException)
        {
            // Unknown paths and bad numbers are reported as messages, and no frames are run for
            // them.
            output.WriteLine(e.Message);
            return;
        }
        Settle();
    }

    /// <summary>Runs frames until no request has been in flight for a second, at most ten seconds.</summary>
    public static void Settle()
    {
        // If a request stays in flight until 3.2 s after the call starts, each frame resets
        // quietSince, so frames run until about 4.2 s. With nothing in flight, the loop ends after
        // about one second.
        float quietSince = Time.realtimeSinceStartup, end = Time.realtimeSinceStartup + maxSeconds;
        while (!Engine.QuitRequested && Time.realtimeSinceStartup < end && Time.realtimeSinceStartup - quietSince < settleSeconds)
        {
            if (Engine.RequestsInFlight) quietSince = Time.realtimeSinceStartup;
            Engine.Frame();
        }
    }

    static void RunFor(float seconds)
    {
        // Real time bounds the wait, and frames run back to back until it passes.
        float end = Time.realtimeSinceStartup + seconds;
        while (!Engine.QuitRequested && Time.realtimeSinceStartup < end) Engine.Frame();
    }

    static GameObject Canvas => GameObject.FindGameObjectWithTag("MainCanvas");

    /// <summary>Roots drawn as UI: MainCanvas, then any other active root with a Canvas (e.g. the prompt popup).</summary>
    static IEnumerable<(GameObject root, string prefix)> Screens()
    {
        // Paths under MainCanvas take no prefix, while paths into other roots start with "/Name/".
        yield return (Canvas, "");
        foreach (Canvas canvas in UnityEngine.Object.FindObjectsOfType<Canvas>())
        {
            // Only root canvases are listed. A nested canvas is reached by walking down from its
            // root.
            if (canvas.transform.parent == null && canvas.gameObject != Canvas) yield return (canvas.gameObject, "/" + canvas.name + "/");
        }
    }

    void Look()
    {
        foreach ((GameObject root, string prefix) in Screens())
        {
            foreach (Transform child in root.transform) Print(child, prefix + Name(child));
        }
    }

    void Print(Transform node, string path)
    {
        // An inactive node hides its whole subtree.
        if (!node.gameObject.activeSelf) return;
        List<string> kinds = new List<string>();
        string text = null;
        foreach (Component c in node.GetComponents<Component>())
        {
            switch (c)
            {
                case Button b: kinds.Add(b.interactable ? "Button" : "Button (disabled)"); break;
                case Toggle t: kinds.Add("Toggle"); text = t.isOn ? "on" : "off"; break;
                case InputField f: kinds.Add("InputField"); text = f.text; break;
                case TMP_InputField f: kinds.Add("InputField"); text = f.text; break;
                // The options are joined with the selected one starred, for example "Easy |
                // *Hard".
                case Dropdown d: kinds.Add("Dropdown"); text = string.Join(" | ", d.options.Select((o, i) => (i == d.value ? "*" : "") + o.text)); break;
                // Text and Image only fill text when nothing has set it yet, while Toggle,
                // InputField and Dropdown overwrite it.
                case Text t: kinds.Add("Text"); text ??= t.text; break;
                case TMP_Text t: kinds.Add("Text"); text ??= t.text; break;
                // An image shows its sprite's name, unless it has no sprite or the sprite is
                // Ui.BlankSprite.
                case Image i: kinds.Add("Image"); text ??= i.sprite != null && i.sprite != Ui.BlankSprite ? i.sprite.name : null; break;
            }
        }
        Button button = node.GetComponent<Button>();
        // A button's text becomes the first label found on it or its children, replacing any value
        // gathered above.
        if (button != null) text = Label(node);
        // A node with none of the listed components prints no line, but its children are still
        // visited.
        if (kinds.Count > 0) output.WriteLine($"{path} [{string.Join(", ", kinds)}] {text}".TrimEnd());
        // Under a button, only children that have children of their own, or that have no label,
        // get lines of their own.
        foreach (Transform child in node)
        {
            // A button's label is shown on the button's own line.
            if (button == null || child.childCount > 0 || Label(child) == null) Print(child, path + "/" + Name(child));
        }
    }

    /// <summary>The n-th of same-named siblings (n from 2) reads "name#n".</summary>
    static string Name(Transform node)
    {
        int n = 1;
        // For siblings A, B, A, A, the last A is at index 3 and counts three As up to and
        // including itself, so it reads "A#3". The first A stays plain "A".
        for (int i = 0; i < node.GetSiblingIndex(); i++) if (node.parent.GetChild(i).name == node.name) n++;
        return n == 1 ? node.name : node.name + "#" + n;
    }

    static Transform Walk(Transform node, string path)
    {
        foreach (string part in path.Split('/'))
        {
            Match nth = Regex.Match(part, @"^(.+)#(\d+)$");
            string name = nth.Success ? nth.Groups[1].Value : part;
            // A "#n" suffix skips n-1 same-named children, so "Row#2" is the second Row, and a
            // plain name takes the first match.
            node = node.Cast<Transform>().Where(child => child.name == name).Skip(nth.Success ? int.Parse(nth.Groups[2].Value) - 1 : 0).FirstOrDefault();
            if (node == null) return null;
        }
        return node;
    }

    static string Label(Transform node)
    {
        // Legacy Text is tried before TMP_Text, and the result is null when neither is found.
        return node.GetComponentInChildren<Text>()?.text ?? node.GetComponentInChildren<TMP_Text>()?.text;
    }

    /// <summary>A path under MainCanvas, a path from another UI root ("/Root/..."), or the name of a unique active object; "name#n" picks the n-th of same-named siblings.</summary>
    static GameObject Find(string path)
    {
        foreach ((GameObject root, string prefix) in Screens())
        {
            // The MainCanvas root is tried for every path, but other roots only for paths that
            // carry their prefix.
            if (prefix == "" || path.StartsWith(prefix))
            {
                Transform found = Walk(root.transform, path.Substring(prefix.Length));
                // An inactive match falls through to the name search below.
                if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
            }
        }
        // The fallback compares the whole argument with object names. Zero matches or more than
        // one match raise an ArgumentException, which Execute prints.
        GameObject[] named = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == path).Select(t => t.gameObject).ToArray();
        if (named.Length == 1) return named[0];
        throw new ArgumentException(named.Length == 0 ? "nothing active at " + path : named.Length + " active objects are named " + path);
    }

    static PointerEventData Pointer(GameObject over)
    {
        PointerEventData pointer = new PointerEventData(EventSystem.current);
        // hovered lists the target and each ancestor up to the root.
        for (Transform t = over.transform; t != null; t = t.parent) pointer.hovered.Add(t.gameObject);
        return pointer;
    }

    /// <summary>Sends an event to the nearest object up the hierarchy that handles it, as Unity's event system does.</summary>
    static bool Send<T>(GameObject target, Action<T> call) where T : class
    {
        for (Transform t = target.transform; t != null; t = t.parent)
        {
            // Behaviours count only when active and enabled. Components that are not Behaviours
            // are not filtered.
            T[] handlers = t.GetComponents<Component>().Where(c => !(c is Behaviour b) || b.isActiveAndEnabled).OfType<T>().ToArray();
            if (handlers.Length == 0) continue;
            // Every handler on the first object that has any is called. Each call is guarded, so
            // one that throws is logged without stopping the rest or the command.
            foreach (T handler in handlers) Guard(() => call(handler));
            return true;
        }
        return false;
    }

    static void Guard(Action action)
    {
        try { action(); }
        catch (Exception e) { Debug.LogException(e); }
    }

    void Click(GameObject target)
    {
        PointerEventData pointer = Pointer(target);
        // Down and up go out before the click, as in a real press. Either one being handled counts
        // as a response even if nothing takes the click.
        bool handled = Send<IPointerDownHandler>(target, h => h.OnPointerDown(pointer));
        handled |= Send<IPointerUpHandler>(target, h => h.OnPointerUp(pointer));
        Button button = target.GetComponent<Button>();
        Toggle toggle = target.GetComponent<Toggle>();
        bool clicked = false;
        // A Button or Toggle is clicked through its own Click, whose bool result becomes clicked.
        // Any other object has IPointerClickHandler sent up its hierarchy.
        if (button != null) Guard(() => clicked = button.Click());
        else if (toggle != null) Guard(() => clicked = toggle.Click());
        else clicked = Send<IPointerClickHandler>(target, h => h.OnPointerClick(pointer));
        // As in Unity, the other click handlers on a button's or toggle's object get the click too.
        if (clicked && (button != null || toggle != null))
        {
            // Only handlers on the same object are called here, not those on its ancestors.
            foreach (IPointerClickHandler h in target.GetComponents<Behaviour>().Where(b => b.isActiveAndEnabled).OfType<IPointerClickHandler>()) Guard(() => h.OnPointerClick(pointer));
        }
        if (!clicked && !handled) output.WriteLine(target.name + " does not respond");
    }

    void Type(string args)
    {
        // Only the first space separates the path from the text, so the text may contain spaces.
        // With no text, an empty string is typed.
        string[] parts = args.Split(' ', 2);
        GameObject target = Find(parts[0]);
        string text = parts.Length > 1 ? parts[1] : "";
        bool typed = false;
        InputField field = target.GetComponent<InputField>();
        TMP_InputField tmpField = target.GetComponent<TMP_InputField>();
        // If an object has both kinds of field, the legacy InputField is used.
        if (field != null) Guard(() => typed = field.Type(text));
        else if (tmpField != null) Guard(() => typed = tmpField.Type(text));
        if (!typed) output.WriteLine(target.name + " takes no text");
    }

    void Select(string args)
    {
        // The index is parsed as an integer, as in "select Panel/Difficulty 2". A non-number is
        // printed as a format error.
        string[] parts = args.Split(' ');
        Dropdown dropdown = Find(parts[0]).GetComponent<Dropdown>();
        bool chosen = false;
        if (dropdown != null) Guard(() => chosen = dropdown.Choose(int.Parse(parts[1])));
        if (!chosen) output.WriteLine(parts[0] + " has no option to select");
    }

    /// <summary>Drags an object onto another: drag handlers, a ReorderableList move, drop on release.</summary>
    void Drag(string args)
    {
        string[] parts = args.Split(' ');
        GameObject dragged = Find(parts[0]), target = Find(parts[1]);
        PointerEventData pointer = Pointer(dragged);
        Send<IBeginDragHandler>(dragged, h => h.OnBeginDrag(pointer));
        // The pointer is rebuilt over the target, so drag and end-drag hover the drop target even
        // though they go to the dragged object's handlers.
        pointer = Pointer(target);
        Send<IDragHandler>(dragged, h => h.OnDrag(pointer));
        ReorderableList list = target.GetComponentInParent<ReorderableList>();
        ReorderableList from = dragged.GetComponentInParent<ReorderableList>();
        // The list move happens only when both objects sit under a ReorderableList, and it runs
        // before end-drag.
        if (list != null && from != null) Guard(() => list.Drop(dragged, from));
        Send<IEndDragHandler>(dragged, h => h.OnEndDrag(pointer));
    }
}
