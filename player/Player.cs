using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Plays the game the way the engine and the page host it: loads a scene, then reads one command a
/// line (frames, keys, mouse, clicks, page messages, contacts) and prints what the page, the
/// speakers and the screen receive.
/// </summary>
public static class Player
{
    public static void Main(string[] args)
    {
        Run(args.Length > 0 ? args[0] : "Loader", Console.In, Console.Out);
    }

    public static void Run(string scene, TextReader input, TextWriter output)
    {
        Start(scene, output);
        string line;
        while ((line = input.ReadLine()) != null)
            Execute(line);
    }

    /// <summary>Registers the scenes and loads the first one.</summary>
    public static void Start(string scene, TextWriter output)
    {
        Host.Reset();
        Host.Out = output;
        Scenes.Register();
        if (Application.CanStreamedLevelBeLoaded(scene))
            Host.LoadLevel(scene);
        else
            output.WriteLine("error: no scene " + scene);
    }

    public static void Execute(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
            return;
        string argument = words.Length > 1 ? words[1] : null;
        KeyCode key;
        float number;
        switch (words[0])
        {
            case "wait":
                if (argument == null || !float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    break;
                for (int i = 0, frames = Math.Max(1, (int)Math.Round(number * Host.FramesPerSecond)); i < frames; i++)
                    Host.Step();
                return;
            case "press":
            case "release":
                if (!Enum.TryParse(argument, out key))
                    break;
                Host.SetKey(key, words[0] == "press");
                return;
            case "mouse":
                float x, y;
                if (words.Length < 4 || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                    || !float.TryParse(words[3], NumberStyles.Float, CultureInfo.InvariantCulture, out y) || (argument != "down" && argument != "move" && argument != "up"))
                    break;
                Host.SetMouse(argument == "down" || (argument == "move" && Input.GetMouseButton(0)), new Vector3(x, y, 0));
                return;
            case "click":
                Send(argument, "OnClick", null);
                return;
            case "hover":
                if (words.Length < 3 || (words[2] != "on" && words[2] != "off"))
                    break;
                Send(argument, "OnHover", words[2] == "on");
                return;
            case "send":
                if (words.Length < 3)
                    break;
                Send(argument, words[2], words.Length > 3 ? words[3] : "");
                return;
            case "hit":
                Hit(argument);
                return;
            case "pause":
                if (argument != "on" && argument != "off")
                    break;
                Host.Broadcast("OnApplicationPause", argument == "on");
                return;
            case "show":
                Show();
                return;
            case "where":
                GameObject found = Find(argument, Vector3.zero);
                if (found != null)
                    Host.Out.WriteLine(argument + ": " + found.transform.position);
                return;
        }
        Host.Out.WriteLine("error: unknown command: " + line.Trim());
    }

    /// <summary>The active object of that name nearest to a point, or null with an error line.</summary>
    static GameObject Find(string name, Vector3 near)
    {
        GameObject nearest = null;
        foreach (GameObject go in Host.ActiveObjects())
            if (go.name == name && (nearest == null || Vector3.Distance(go.transform.position, near) < Vector3.Distance(nearest.transform.position, near)))
                nearest = go;
        if (nearest == null)
            Host.Out.WriteLine("error: no active object " + name);
        return nearest;
    }

    static void Send(string name, string message, object value)
    {
        GameObject target = Find(name, Vector3.zero);
        if (target != null)
            target.SendMessage(message, value);
    }

    /// <summary>
    /// The runner character (tagged Player) touches the nearest active object of that name: both
    /// get OnTriggerEnter if either collider is a trigger, else OnCollisionEnter.
    /// </summary>
    static void Hit(string name)
    {
        GameObject[] runners = GameObject.FindGameObjectsWithTag("Player");
        if (runners.Length == 0)
        {
            Host.Out.WriteLine("error: no runner character");
            return;
        }
        GameObject target = Find(name, runners[0].transform.position);
        if (target == null)
            return;
        Collider runnerCollider = runners[0].GetComponent<Collider>(), targetCollider = target.GetComponent<Collider>();
        if (runnerCollider.isTrigger || targetCollider.isTrigger)
        {
            runners[0].SendMessage("OnTriggerEnter", targetCollider);
            target.SendMessage("OnTriggerEnter", runnerCollider);
        }
        else
        {
            runners[0].SendMessage("OnCollisionEnter", new Collision(targetCollider));
            target.SendMessage("OnCollisionEnter", new Collision(runnerCollider));
        }
    }

    /// <summary>Every active label and fill by its path, then what OnGUI draws.</summary>
    static void Show()
    {
        foreach (GameObject go in Host.ActiveObjects())
        {
            UILabel label = go.GetComponent<UILabel>();
            UISprite sprite = go.GetComponent<UISprite>();
            if (label != null)
                Host.Out.WriteLine(PathOf(go.transform) + ": " + label.text);
            if (sprite != null)
                Host.Out.WriteLine(PathOf(go.transform) + ": fill " + sprite.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
        }
        foreach (string text in Host.DrawGUI())
            Host.Out.WriteLine("gui: " + text);
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }
}
