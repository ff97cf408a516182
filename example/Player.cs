// The start: registers the game's scenes, loads the first, then turns each typed line into touches,
// clicks and keys, runs one second of frames and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Player
{
    static readonly Vector2 middle = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);

    public static void Main(string[] args)
    {
        if (args.Length > 0) UnityEngine.Random.InitState(int.Parse(args[0]));
        Scenes.Register();
        SceneManager.LoadScene(0);
        Console.WriteLine(Do("wait 1"));
        string line;
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
            Console.WriteLine(Do(line));
    }

    /// <summary>Plays one typed line, runs one second of frames and gives the screen.</summary>
    public static string Do(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return "";
        var argument = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            case "swipe": Swipe(argument); break;
            case "click": Click(argument); break;
            case "tap": Press(null, null); break;
            case "key": Key(argument); break;
            case "wait": Engine.Run(float.Parse(argument, CultureInfo.InvariantCulture)); break;
            default:
                return $"unknown line: {line} (swipe left|right|up|down, click NAME, tap, key escape|up|down, wait SECONDS)\n";
        }
        if (Application.hasQuit) return "";
        Engine.Run(1);
        return Screen();
    }

    static void Swipe(string direction)
    {
        var way = direction == "left" ? new Vector2(-1, 0) : direction == "right" ? new Vector2(1, 0)
            : direction == "up" ? new Vector2(0, 1) : new Vector2(0, -1);
        var distance = new Vector2(way.x * UnityEngine.Screen.width, way.y * UnityEngine.Screen.height) * (1f / 3);
        Input.SetTouches(new Touch { fingerId = 0, position = middle, phase = TouchPhase.Began });
        Engine.Frame(() =>
        {
            var area = GameObject.Find("TouchArea");
            if (area && UiTakesInput())
                area.GetComponent<EventTrigger>().OnBeginDrag(new PointerEventData { position = middle, pointerId = 0 });
        });
        for (int i = 1; i <= 5; i++)
        {
            Input.SetTouches(new Touch { fingerId = 0, position = middle + distance * (i / 5f), phase = i < 5 ? TouchPhase.Moved : TouchPhase.Ended });
            Engine.Frame();
        }
        Input.SetTouches();
    }

    static bool UiTakesInput()
    {
        var raycaster = UnityEngine.Object.FindObjectOfType<GraphicRaycaster>();
        return raycaster && raycaster.enabled;
    }

    static void Press(Action down, Action up)
    {
        Input.SetMouseButton(true);
        Engine.Frame(down);
        Input.SetMouseButton(false);
        Engine.Frame(up);
    }

    static void Click(string name)
    {
        var target = GameObject.Find(name);
        var button = target ? target.GetComponent<Button>() : null;
        var trigger = target ? target.GetComponent<EventTrigger>() : null;
        var collider = target ? target.GetComponent<Collider>() : null;
        Action down = null, up = null;
        if (button && button.enabled && (!button.targetGraphic || button.targetGraphic.isActiveAndEnabled) && UiTakesInput())
            up = button.onClick.Invoke;
        else if (trigger && UiTakesInput())
            up = () => trigger.OnPointerClick(new PointerEventData { position = middle });
        else if (collider && collider.enabled)
        {
            down = () => target.SendMessage("OnMouseDown");
            up = () =>
            {
                target.SendMessage("OnMouseUp");
                target.SendMessage("OnMouseUpAsButton");
            };
        }
        else
            Console.WriteLine($"nothing here takes a click on {name}");
        Press(down, up);
    }

    static void Key(string name)
    {
        var key = name == "escape" ? KeyCode.Escape : name == "up" ? KeyCode.UpArrow : KeyCode.DownArrow;
        Input.SetKey(key, true);
        Engine.Frame();
        Input.SetKey(key, false);
    }

    /// <summary>The board (top row first), what a player sees of the UI, then the stools.</summary>
    public static string Screen()
    {
        var text = new StringBuilder();
        var map = UnityEngine.Object.FindObjectOfType<TileMap>();
        if (map)
        {
            var tiles = UnityEngine.Object.FindObjectsOfType<Tile>();
            var warnings = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == "Warning(Clone)").ToArray();
            for (int y = TileMap.rows - 1; y >= 0; y--)
            {
                for (int x = 0; x < TileMap.cols; x++)
                {
                    var position = map.GetPos(x + y * TileMap.cols);
                    Func<Component, bool> here = c => (c.transform.position - position).magnitude < 0.01f;
                    var tile = tiles.Where(t => here(t)).OrderBy(t => !(t is DummyTile)).FirstOrDefault();
                    var warned = warnings.Any(here) ? "!" : "";
                    var cell = tile == null ? (warned == "" ? "." : "") : tile is DummyTile ? "#" : tile.value.ToString();
                    text.Append((cell + warned).PadLeft(6));
                }
                text.AppendLine();
            }
        }
        var canvas = UnityEngine.Object.FindObjectOfType<Canvas>();
        if (canvas) Print(canvas.transform, 1, text);
        var friends = UnityEngine.Object.FindObjectOfType<Friends>();
        foreach (var stool in UnityEngine.Object.FindObjectsOfType<Stool>())
        {
            var lit = stool.GetComponent<Renderer>().material.color != Color.white ? " (lit)" : "";
            var who = friends ? friends.settings.FirstOrDefault(s => s.stool == stool)?.Type.ToString() : null;
            text.AppendLine($"{stool.name}{lit}: {who ?? "empty"}");
        }
        return text.ToString();
    }

    static void Print(Transform parent, int depth, StringBuilder text)
    {
        foreach (Transform child in parent)
        {
            var go = child.gameObject;
            var button = go.GetComponent<Button>();
            // The gallery shows only while it is slid up; a button only while its graphic shows.
            if (!go.activeSelf || (go.GetComponent<Gallery>() && ((RectTransform)child).offsetMin.y != 0)
                || (button && button.targetGraphic && !button.targetGraphic.gameObject.activeSelf))
                continue;
            var parts = new List<string>();
            if (button || go.GetComponents<EventTrigger>().Any(t => t.triggers.Any(e => e.eventID == EventTriggerType.PointerClick)))
                parts.Add($"[{go.name}]");
            var image = go.GetComponent<Image>();
            if (image && image.sprite) parts.Add($"({image.sprite.name})");
            if (image && image.fillAmount < 1) parts.Add($"{go.name} {(int)Math.Round(image.fillAmount * 100)}%");
            var label = go.GetComponent<Text>();
            if (label && label.text != "") parts.Add(label.text);
            if (parts.Any()) text.AppendLine(new string(' ', 2 * depth) + string.Join(" ", parts));
            Print(child, parts.Any() ? depth + 1 : depth, text);
        }
    }
}
