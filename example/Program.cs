using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: registers the prefabs and scenes, loads Menu, and plays the typed commands,
/// one a line, until the input ends:
///   click NAME[#N]  its Button, else OnMouseDown (the Nth object of that name, as show names it)
///   move X Y        the mouse to screen pixels (X, Y), one frame
///   press X Y       the left button down there, held through the moves that follow
///   wait SECONDS    that much game time
///   show            the scene, its active objects with their positions, texts, sprites and colours
/// </summary>
internal static class Program
{
    static void Main()
    {
        var host = new Host(Console.Out);
        string line;
        while ((line = Console.ReadLine()) != null)
            host.Run(line);
    }
}

internal sealed class Host
{
    static bool registered;
    readonly TextWriter output;
    bool held;

    public Host(TextWriter output)
    {
        this.output = output;
        if (!registered)
        {
            Prefabs.Register();
            Scenes.Register();
            registered = true;
        }
        EngineLoop.Reset();
        Game.Winner = null;
        SceneManager.LoadSceneAsync("Menu");
        EngineLoop.RunFrame();
        EngineLoop.RunFrame();
    }

    public void Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
            return;
        if (held && words[0] != "move")
        {
            Input.Release();
            held = false;
        }
        try
        {
            switch (words[0])
            {
                case "click": Click(words[1]); break;
                case "move": Mouse(words); EngineLoop.RunFrame(); break;
                case "press": Mouse(words); Input.Press(); held = true; EngineLoop.RunFrame(); break;
                case "wait": EngineLoop.RunSeconds(Number(words[1])); break;
                case "show": Show(); break;
                default: output.WriteLine($"unknown command: {line}"); break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            output.WriteLine($"{line}: {e.Message}");
        }
    }

    /// <summary>
    /// The Nth active object of that name, "(Clone)" endings left out, as show names it.
    /// </summary>
    public GameObject Find(string name)
    {
        var parts = name.Split('#');
        var index = parts.Length > 1 ? int.Parse(parts[1]) - 1 : 0;
        var found = UnityEngine.Object.FindObjectsOfType<GameObject>()
            .Where(o => Name(o) == parts[0].Replace("(Clone)", "")).ToArray();
        if (index >= found.Length)
            throw new ArgumentException($"no active object {name}");
        return found[index];
    }

    /// <summary>
    /// A press on the object, then as the button comes up its Button acts; an object without one
    /// gets OnMouseDown on the press.
    /// </summary>
    void Click(string name)
    {
        var o = Find(name);
        var button = o.GetComponent<Button>();
        Input.mousePosition = ScreenPosition(o);
        Input.Press();
        if (button == null)
            o.SendMessage("OnMouseDown");
        EngineLoop.RunFrame();
        Input.Release();
        if (button != null)
        {
            button.onClick.Invoke();
            EngineLoop.RunFrame();
        }
    }

    static string Name(GameObject o) => o.name.Replace("(Clone)", "");

    static Vector3 ScreenPosition(GameObject o)
    {
        var position = o.transform.position;
        if (o.transform is RectTransform)
            return new Vector3(position.x, position.y, 0);
        var screen = UnityEngine.Object.FindObjectsOfType<Camera>().First().WorldToScreenPoint(position);
        return new Vector3(screen.x, screen.y, 0);
    }

    void Mouse(string[] words)
    {
        Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    void Show()
    {
        output.WriteLine($"scene {SceneManager.GetActiveScene().name}, {Time.time:0.00}s");
        var seen = new System.Collections.Generic.Dictionary<string, int>();
        foreach (var o in UnityEngine.Object.FindObjectsOfType<GameObject>())
        {
            var name = Name(o);
            seen[name] = seen.TryGetValue(name, out var count) ? count + 1 : 1;
            if (name == "Sprite")
                continue;
            var line = $"  {name}{(seen[name] > 1 ? "#" + seen[name] : "")} {(Vector2)o.transform.position}";
            var text = o.GetComponent<Text>()?.text ?? o.GetComponent<TextMesh>()?.text;
            if (!string.IsNullOrEmpty(text))
                line += $" \"{text.Replace("\n", " ").Trim()}\"";
            var image = o.GetComponent<Image>();
            var renderer = o.GetComponentInChildren<SpriteRenderer>();
            var sprite = image != null ? image.sprite : renderer?.sprite;
            if (sprite != null && sprite.name != name)
                line += $" [{sprite.name}]";
            var color = image != null ? image.color : renderer?.color;
            if (color.HasValue && color.Value != Color.white)
                line += $" {color.Value}";
            output.WriteLine(line);
        }
    }
}
