// Plays the Unity player's part: loads MainMenu, passes typed commands on as pointer and key events,
// runs the frames and prints the screen as read from the UI components.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    const string Help = "commands: click PATH [SECONDS] | drag PATH PATH | slide PATH VALUE | back | wait SECONDS | quit";

    public static void Main(string[] args)
    {
        // A numeric first argument seeds UnityEngine.Random, so the same seed and the same input
        // give the same run.
        if (args.Length > 0) UnityEngine.Random.InitState(int.Parse(args[0]));
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene("MainMenu");
        Engine.Run(3f);
        Console.WriteLine(Help);
        PrintScreen();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            float seconds = 3f;
            // Verb and word count form one key, so "wait 1.5" becomes "wait/2" and sets seconds to
            // 1.5. A wrong count such as "drag A" matches no case and falls to default.
            switch (w[0] + "/" + w.Length)
            {
                case "click/2": Click(w[1]); break;
                case "click/3": Click(w[1]); seconds = float.Parse(w[2], CultureInfo.InvariantCulture); break;
                case "drag/3": Drag(w[1], w[2]); break;
                case "slide/3": Slide(w[1], float.Parse(w[2], CultureInfo.InvariantCulture)); break;
                case "back/1": Engine.PressKey(KeyCode.Escape); break;
                case "wait/2": seconds = float.Parse(w[1], CultureInfo.InvariantCulture); break;
                case "quit/1": Application.Quit(); continue;
                default: Console.WriteLine(Help); continue;
            }
            Engine.Run(seconds);
            PrintScreen();
        }
        // End of input without a quit command still calls Application.Quit, so both ways out
        // finish the same way.
        if (!Engine.QuitRequested) Application.Quit();
    }

    /// <summary>An active object by name, then child names or child indices: CardBoard/3, SettingsPanel/Close.</summary>
    public static GameObject Find(string path)
    {
        // The first part goes to GameObject.Find, which only sees active objects. Each later part
        // steps one level down, and any miss leaves go null and ends the loop.
        string[] parts = path.Split('/');
        GameObject go = GameObject.Find(parts[0]);
        for (int i = 1; go != null && i < parts.Length; i++)
        {
            Transform t = go.transform;
            // A part that parses as an integer is always an index, so children named with digits,
            // such as the use pips, are reached by position: USES/1 is the second pip. An index
            // past the last child gives null.
            t = int.TryParse(parts[i], out int n) ? (n < t.childCount ? t.GetChild(n) : null) : t.Find(parts[i]);
            go = t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
        }
        return go;
    }

    public static void Click(string path)
    {
        GameObject go = Find(path);
        // Execute returns false when nothing on the object handles pointer clicks, which prints
        // the same message as a missing object.
        if (go == null || !ExecuteEvents.Execute<IPointerClickHandler>(go, new PointerEventData(), (h, d) => h.OnPointerClick(d)))
            Console.WriteLine("nothing to click at " + path);
    }

    /// <summary>Begin drag, a few frames of dragging, the pointer enters the target, drop, end drag.</summary>
    public static void Drag(string path, string targetPath)
    {
        GameObject card = Find(path), target = Find(targetPath);
        // pointerDrag names the dragged card, so the target's drop handler can read what was
        // dropped on it.
        PointerEventData data = new PointerEventData { pointerDrag = card };
        if (card == null || target == null || !ExecuteEvents.Execute<IBeginDragHandler>(card, data, (h, d) => h.OnBeginDrag(d)))
        {
            Console.WriteLine("cannot drag " + path + " onto " + targetPath);
            return;
        }
        // Five drag steps at (0,0), (10,10) up to (40,40), each followed by one frame, so
        // per-frame code runs while the drag is in progress.
        for (int i = 0; i < 5; i++)
        {
            data.position = new Vector2(i * 10f, i * 10f);
            ExecuteEvents.Execute<IDragHandler>(card, data, (h, d) => h.OnDrag(d));
            Engine.Frame();
        }
        // The pointer enters the target and drops there, and end drag reaches the card only after
        // the target has handled the drop.
        ExecuteEvents.Execute<IPointerEnterHandler>(target, data, (h, d) => h.OnPointerEnter(d));
        ExecuteEvents.Execute<IDropHandler>(target, data, (h, d) => h.OnDrop(d));
        ExecuteEvents.Execute<IEndDragHandler>(card, data, (h, d) => h.OnEndDrag(d));
    }

    public static void Slide(string path, float value)
    {
        Slider slider = Find(path)?.GetComponent<Slider>();
        if (slider == null) Console.WriteLine("no slider at " + path);
        else slider.value = value;
    }

    public static void PrintScreen()
    {
        Console.WriteLine(new string('-', 60));
        GameObject canvas = GameObject.Find("Canvas");
        if (canvas != null) Show(canvas.transform, "");
    }

    static void Show(Transform t, string indent)
    {
        GameObject go = t.gameObject;
        if (!go.activeSelf) return;
        // Cards and empty slots print as one line led by their sibling index, the same number a
        // Find path uses, such as CardBoard/3. An empty slot has no FrontCard, so Describe gives
        // "empty".
        if (go.GetComponent<DisplayCard>() != null || go.tag == "CarteNull")
        {
            Console.WriteLine(indent + t.GetSiblingIndex() + ": " + Describe(t));
            return;
        }
        // Items get their own line; failing that, a name ending in Board or Panel prints as a
        // heading. Children of a printed line are indented two more spaces, and others keep the
        // parent's indent.
        string item = Item(go) ?? (go.name.EndsWith("Board") || go.name.EndsWith("Panel") ? go.name : null);
        if (item != null) Console.WriteLine(indent + item);
        foreach (Transform child in t)
            if (go.GetComponent<Button>() == null || child.name != "Text") Show(child, item != null ? indent + "  " : indent);
    }

    static string Item(GameObject go)
    {
        Button button = go.GetComponent<Button>();
        Slider slider = go.GetComponent<Slider>();
        Text text = go.GetComponent<Text>();
        Image image = go.GetComponent<Image>();
        if (button != null)
        {
            Text label = go.transform.Find("Text")?.GetComponent<Text>();
            return "[" + go.name + "]" + (label != null && label.text != "" ? " " + label.text : "") + (button.interactable ? "" : " (locked)");
        }
        if (slider != null) return go.name + ": " + slider.value + "/" + slider.maxValue;
        // Empty or fully transparent texts count as hidden. Newlines are flattened so each item
        // stays on one line.
        if (text != null && text.text != "" && text.color.a > 0f) return go.name + ": " + text.text.Replace("\n", " ");
        // Only images carrying AutoDistruzione are reported, by their sprite's name.
        if (image != null && image.sprite != null && go.GetComponent<AutoDistruzione>() != null) return "Reward: " + image.sprite.name;
        return null;
    }

    // What a card's face shows: its visible texts, with the icon each number sits on, and the use pips.
    static string Describe(Transform card)
    {
        Transform front = card.Find("FrontCard"), back = card.Find("BackCard");
        if (back != null && back.gameObject.activeSelf) return "face down";
        if (front == null || !front.gameObject.activeSelf) return "empty";
        List<string> parts = new List<string>();
        void Collect(Transform t)
        {
            foreach (Transform c in t)
            {
                if (!c.gameObject.activeSelf) continue;
                Text text = c.GetComponent<Text>();
                if (text != null && text.text != "" && text.color.a > 0f)
                    parts.Add(c.parent == front ? text.text : c.parent.name.Replace("(Clone)", "") + " " + text.text);
                // USES adds a count of its active pips, e.g. "USES 2" with two of three showing.
                // Inactive icons were skipped above together with their numbers.
                if (c.name == "USES") parts.Add("USES " + c.Cast<Transform>().Count(p => p.gameObject.activeSelf));
                Collect(c);
            }
        }
        Collect(front);
        return string.Join("  ", parts);
    }
}
