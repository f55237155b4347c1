// The start: builds the scenes and prefabs, loads Title, and runs 1/30 s frames for the typed commands.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Player
{
    /// <summary>
    /// One frame of simulated time, about 0.0333 s; Start, Click, Escape and Wait all advance the
    /// host in steps of this length.
    /// </summary>
    public const float frame = 1f / 30f;

    public static void Main()
    {
        // The scenes must be registered, Title loaded and one frame run before the first command
        // acts on its objects.
        Start();
        string line;
        while (!Host.quit && (line = Console.ReadLine()) != null) Command(line);
    }

    public static void Start()
    {
        Scenes.Register();
        SceneManager.LoadScene("Title");
        Host.Frame(frame);
    }

    public static void Command(string line)
    {
        // Splits into at most three parts so the text given to type keeps its spaces: "type name
        // hi there" gives type, name and "hi there".
        var words = line.Trim().Split(' ', 3);
        switch (words[0])
        {
            case "click" when words.Length > 1: Click(words[1]); break;
            case "key" when words.Length > 1 && words[1] == "escape": Escape(); break;
            // A number that does not parse fails the guard and falls through to the help line.
            case "wait" when words.Length > 1 && float.TryParse(words[1], out float seconds): Wait(seconds); break;
            case "type" when words.Length > 1: Type(words[1], words.Length > 2 ? words[2] : ""); break;
            case "show": foreach (var shown in Show()) Console.WriteLine(shown); break;
            case "": break;
            default: Console.WriteLine("commands: click NAME, key escape, type NAME TEXT, wait SECONDS, show"); break;
        }
    }

    // Frames while the button is still cooling, what NGUI sends a touched collider, then frames until it has acted.
    public static void Click(string name)
    {
        // Takes the first active CoolingBtn with that name, so of two buttons with the same name
        // only one can be clicked.
        var cooling = Host.Active().Select(g => g.GetComponent<CoolingBtn>()).FirstOrDefault(c => c != null && c.name == name);
        if (cooling == null)
        {
            Console.WriteLine("no active button " + name);
            return;
        }
        var button = cooling.gameObject;
        // Runs frames until the progress fill reaches 1 or cooltime seconds have passed; with the
        // 0.5 s cooltime that every built button has, that is about 15 frames.
        for (float cooled = 0f; cooling.progress.fillAmount < 1f && cooled < cooling.cooltime && !Host.quit; cooled += frame) Host.Frame(frame);
        UICamera.currentCamera = Camera.main;
        button.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        button.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        button.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
        // Runs at most 300 frames (10 s) while the host still counts the button as running, then
        // one frame more.
        for (int i = 0; i < 300 && Host.Running(button) && !Host.quit; i++) Host.Frame(frame);
        Host.Frame(frame);
    }

    public static void Escape()
    {
        Host.Press(KeyCode.Escape);
        Host.Frame(frame);
    }

    public static void Wait(float seconds)
    {
        // The frame count is rounded, so 1 s gives 30 frames and 0.1 s gives 3.
        for (int i = 0; i < Math.Round(seconds / frame) && !Host.quit; i++) Host.Frame(frame);
    }

    public static void Type(string name, string text)
    {
        var label = Host.Active().Select(g => g.GetComponent<UILabel>()).FirstOrDefault(l => l != null && l.name == name);
        if (label != null) label.text = text;
        else Console.WriteLine("no active label " + name);
    }

    public static IEnumerable<string> Show()
    {
        foreach (var obj in Host.Active())
        {
            var label = obj.GetComponent<UILabel>();
            var sprite = obj.GetComponent<UI2DSprite>();
            // An object with both a label and a sprite yields two lines.
            if (label != null) yield return $"{Path(obj.transform)}: {label.text}";
            if (sprite != null) yield return $"{Path(obj.transform)} [{sprite.sprite2D?.name}]";
        }
    }

    /// <summary>
    /// Gives the full path from the root, such as "Title/settingPopup/child/menu/Music".
    /// </summary>
    static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
}
