using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the scenes as the example does and drives them with the host's clicks, drags and keys.
/// </summary>
public abstract class GameTest
{
    protected static readonly Dictionary<string, Card> Cards;

    static GameTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId));
        Cards = Scenes.LoadCards();
    }

    protected GameTest()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetString("systemLanguage", "English");
        UnityEngine.Purchasing.Store.AnswersPaid = false;
        UnityEngine.Random.InitState(7);
        Scenes.Register();
    }

    protected static void OpenMenu()
    {
        SceneManager.LoadScene("MainMenu");
        Engine.Run(0.1f);
    }

    /// <summary>From the menu's buttons to the first floor dealt, in normal (0) or challenge (1) mode.</summary>
    protected static GameManager Play(int mode = 0)
    {
        OpenMenu();
        Click("StartButton", 0.1f);
        Click(mode == 0 ? "ModePanel/Normal" : "ModePanel/Challenge", 0.8f);
        for (int frames = 0; frames < 500 && GameObject.Find("CardBoard") == null; frames++) Engine.Frame();
        Dealt();
        return GM;
    }

    protected static GameManager GM { get { return GameObject.Find("GameManager").GetComponent<GameManager>(); } }
    protected static Transform Board { get { return GameObject.Find("CardBoard").transform; } }
    protected static Transform Hand { get { return GameObject.Find("HandBoard").transform; } }
    protected static DisplayCard[] Slots() { return Board.Cast<Transform>().Select(t => t.GetComponent<DisplayCard>()).Where(d => d != null).ToArray(); }

    /// <summary>Runs until the next floor's 12 slots are dealt, before their first frame.</summary>
    protected static void Dealt()
    {
        List<Transform> old = Board.Cast<Transform>().ToList();
        for (int frames = 0; frames < 500 && (Board.childCount < 12 || Board.Cast<Transform>().Any(old.Contains)); frames++) Engine.Frame();
    }

    /// <summary>After Dealt: the first card slots get these cards, the others empty rooms; then play resumes.</summary>
    protected static DisplayCard[] Put(params string[] assets)
    {
        DisplayCard[] slots = Slots();
        for (int i = 0; i < slots.Length; i++) slots[i].card = Cards[i < assets.Length ? assets[i] : "emptyRoom"];
        Engine.Run(0.1f);
        return slots;
    }

    protected static string P(Component c) { return c.transform.parent.name + "/" + c.transform.GetSiblingIndex(); }

    protected static void Click(string path, float seconds = 0.1f)
    {
        Program.Click(path);
        Engine.Run(seconds);
    }

    protected static void Drag(string path, string target, float seconds = 1f)
    {
        Program.Drag(path, target);
        Engine.Run(seconds);
    }

    protected static void Back()
    {
        Engine.PressKey(KeyCode.Escape);
        Engine.Run(0.1f);
    }

    /// <summary>Flips a slot and takes it into the hand.</summary>
    protected static void Take(DisplayCard slot)
    {
        Click(P(slot));
        Click(P(slot));
    }

    protected static T Find<T>(string path) where T : Component { return Program.Find(path).GetComponent<T>(); }
    protected static string T(string key) { return LocalizationService.Instance.GetTextByKey(key); }
    protected static string[] Infos() { return GameObject.Find("InfoPanel").transform.Cast<Transform>().Select(t => t.Find("InfoText").GetComponent<Text>().text).ToArray(); }
    protected static string[] HandNames() { return Hand.Cast<Transform>().Select(t => t.GetComponent<DisplayCard>().card.nomeCarta).ToArray(); }

    protected static string Output(Action action)
    {
        StringWriter writer = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(writer);
        try { action(); }
        finally { Console.SetOut(console); }
        return writer.ToString();
    }

    protected static string Unlocked() { return Output(() => GooglePlayGames.PlayGamesPlatform.Instance.ShowAchievementsUI()); }

    /// <summary>Seeds Random so that its next draws satisfy the test: a chance can be steered.</summary>
    protected static void SeedFor(Func<bool> draws)
    {
        int seed = 0;
        do UnityEngine.Random.InitState(++seed); while (!draws());
        UnityEngine.Random.InitState(seed);
    }
}
