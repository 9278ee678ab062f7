// Plays the engine's part for this game: builds the scenes and the prefabs, reads one command a
// line, runs the frames and prints what the screen would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Example
{
    /// <summary>
    /// Printed with the status for an empty or unknown line, which runs no frame.
    /// </summary>
    public const string Commands = "commands: left N, right N, wait N, space, esc, start, quit, menu, pause, continue";

    // What each room holds, left to right: doors by their action, characters by their npcName.
    static readonly Dictionary<string, string> layout = new Dictionary<string, string>
    {
        ["Character"] = "door OutCharacter -6.5",
        ["Corridor"] = "door InFriend -10, door InCharacter -5.5, door InParents -1, door InNurse 3, door InDoctor 8",
        ["Friend"] = "door OutFriend -6.5, npc Friend -2, npc Book 3",
        ["Parents"] = "door OutPrients -6.5, npc Parents -2, npc Clock 3",
        ["Nurse"] = "door OutNurse -6.5, npc Nurse -2, npc Food 3",
        ["Doctor"] = "door OutDoctor -6.5, npc Doctor -2",
    };

    /// <summary>
    /// Set by Build for each room and null in MainScene, so Status checks them before use.
    /// </summary>
    static GameObject gameManagerPrefab, panel, pausePage, end;
    /// <summary>
    /// One hidden-or-shown prompt per door or character of the current room, in layout order.
    /// </summary>
    static readonly List<(string label, GameObject prompt)> prompts = new List<(string, GameObject)>();
    static StoryManager story;
    static TextAsset[] dialogue;

    public static void Main()
    {
        Console.WriteLine(Begin());
        // quitCalled is checked before reading, so the status of the command that quit is printed
        // and no further line is read.
        for (string line; !Application.quitCalled && (line = Console.ReadLine()) != null;)
            Console.WriteLine(Command(line));
    }

    // A fresh world: the prefabs, then MainScene.
    public static string Begin()
    {
        // Clears objects, input and the quit flag, so each Begin, as in each test, starts with
        // nothing left over.
        Engine.Reset();
        Time.deltaTime = 0.1f;
        Engine.sceneBuilder = Build;
        dialogue = Enumerable.Range(0, 15).Select(n => Path.Combine(AppContext.BaseDirectory, "Dialogue", n + ".txt"))
            .Select(path => File.Exists(path) ? new TextAsset(File.ReadAllText(path)) : null).ToArray();
        GameObject playerPrefab = new GameObject("Player") { tag = "Player" };
        playerPrefab.AddComponent<BoxCollider2D>();
        // The Animator is both added and handed to Player.animator; Instantiate points that field
        // at the copy's own Animator.
        playerPrefab.AddComponent<Player>().animator = playerPrefab.AddComponent<Animator>();
        // Out of the object list, the prefab itself is never found or sent messages; only its
        // copies play.
        Engine.MakePrefab(playerPrefab);
        gameManagerPrefab = new GameObject("GameManager") { tag = "GameManager" };
        gameManagerPrefab.AddComponent<GameManager>().playerPrefab = playerPrefab;
        Engine.MakePrefab(gameManagerPrefab);
        SceneManager.LoadScene("MainScene");
        Engine.Frame();
        return Status();
    }

    public static string Command(string line)
    {
        string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A missing or non-numeric count gives 1; a count of 0 or less runs no frame.
        int n = word.Length > 1 && int.TryParse(word[1], out int count) ? count : 1;
        GameManager gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        switch (word.FirstOrDefault())
        {
            case "left": Frames(n, -1); break;
            case "right": Frames(n, 1); break;
            case "wait": Frames(n, 0); break;
            // A key counts as pressed for one frame only, as Frame clears input at its end.
            case "space": Frames(1, 0, KeyCode.Space); break;
            case "esc": Frames(1, 0, KeyCode.Escape); break;
            // Buttons are called between frames, then one frame runs so that what they set, such
            // as a pending load, takes effect.
            case "start": gameManager.ButtonStart(); Frames(1, 0); break;
            case "quit": gameManager.ButtonQuit(); Frames(1, 0); break;
            case "menu": gameManager.ButtonBackToMenu(); Frames(1, 0); break;
            // story is null in MainScene, so these do nothing there, but a frame still runs.
            case "pause": story?.ButtonEsc(); Frames(1, 0); break;
            case "continue": story?.ButtonContinue(); Frames(1, 0); break;
            default: return Commands + "\n" + Status();
        }
        // A load asked for shows in the next frame.
        if (Engine.pendingScene != null)
            Frames(1, 0);
        return Status();
    }

    /// <summary>
    /// Axis and key are set again before every frame, because Frame clears all input at its end.
    /// </summary>
    static void Frames(int n, float horizontal, KeyCode? key = null)
    {
        for (int i = 0; i < n; i++)
        {
            Input.axes["Horizontal"] = horizontal;
            if (key != null)
                Input.keysDown.Add(key.Value);
            Engine.Frame();
        }
    }

    // The player's x is rounded to one decimal, with no -0.0.
    static string Status()
    {
        var parts = new List<string> { "scene " + Engine.scene };
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        // Facing comes from turning (1,0,0) by the rotation: a half turn about y, Euler(0, 180,
        // 0), gives (-1,0,0), read as left.
        parts.Add(player == null ? "no player" : string.Format(CultureInfo.InvariantCulture, "player {0:0.0} {1} {2}",
            Math.Round(player.transform.position.x, 1) + 0.0, (player.transform.rotation * new Vector3(1, 0, 0)).x < 0 ? "left" : "right",
            player.GetComponent<Animator>().lastTrigger));
        parts.AddRange(prompts.Where(p => p.prompt.activeSelf).Select(p => "prompt " + p.label));
        if (panel != null && panel.activeSelf)
            parts.Add($"dialogue \"{story.nameText.text}: {story.textLabel.text}\"");
        if (pausePage != null && pausePage.activeSelf)
            parts.Add("paused");
        if (end != null && end.activeSelf)
            parts.Add("the end");
        return string.Join(" | ", parts);
    }

    // The scene builder handed to the stand-in: the engine would load these from its scene files.
    static void Build(string scene)
    {
        // Drops references into the last scene, which Load has just destroyed.
        prompts.Clear();
        panel = pausePage = end = null;
        story = null;
        Add("Initer", 0).AddComponent<Initer>().gameManagerPrefab = gameManagerPrefab;
        if (scene == "MainScene")
            return;
        panel = Add("Panel", 0);
        pausePage = Add("PausePage", 0);
        pausePage.tag = "PausePage";
        // Each entry splits into kind, name and x: "door InFriend -10" makes InFriend at x -10 and
        // a hidden "InFriend prompt".
        foreach (string[] thing in layout[scene].Split(", ").Select(t => t.Split(' ')))
        {
            GameObject o = Add(thing[1], float.Parse(thing[2], CultureInfo.InvariantCulture)), prompt = Add(thing[1] + " prompt", 0);
            // Size 1 by 1 on both sides, so at like heights the player touches a thing when their
            // x differ by less than 1: at -5.7 it touches the door at -6.5, at -4.7 it does not.
            o.AddComponent<BoxCollider2D>();
            prompt.SetActive(false);
            prompts.Add((thing[1], prompt));
            if (thing[0] == "door")
            {
                Door door = o.AddComponent<Door>();
                door.action = thing[1];
                door.button = prompt;
            }
            else
            {
                NPC npc = o.AddComponent<NPC>();
                npc.npcName = thing[1];
                npc.button = prompt;
                npc.talkUI = panel;
            }
        }
        if (scene == "Doctor")
            end = Add("End", 0);
        story = Add("OneSceneManager", 0).AddComponent<StoryManager>();
        story.panel = panel;
        // Two separate Text components on one panel; panel.GetComponent<Text>() would return only
        // nameText.
        story.nameText = panel.AddComponent<Text>();
        story.textLabel = panel.AddComponent<Text>();
        story.textFile = dialogue;
    }

    static GameObject Add(string name, float x)
    {
        var o = new GameObject(name);
        o.transform.position = new Vector2(x, -1);
        return o;
    }
}
