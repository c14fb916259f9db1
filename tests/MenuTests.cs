/*
 * Checks the main menu through OpenMenu and the host's clicks, sliders and Escape key. It covers
 * language, the chance panels, the start flow, settings, stats, back navigation, ad removal and
 * the sign-in services. GameTest resets the engine and PlayerPrefs and saves English first, so a
 * test that needs other saved values writes them to PlayerPrefs before OpenMenu. Results are read
 * from scene objects, PlayerPrefs, LocalizationService and, for panels and services that print,
 * captured console output.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact] // job 1
    public void MenuOpensInTheSavedLanguageWithVersionAndAdButtons()
    {
        // Saved before the menu opens, so the menu reads it on load.
        PlayerPrefs.SetString("systemLanguage", "Spanish");
        OpenMenu();
        Assert.Equal("Spanish", LocalizationService.Instance.Localization);
        Assert.Equal("v." + Application.version, Find<Text>("Version").text);
        Assert.NotNull(GameObject.Find("NoAdsButton"));
        Assert.True(Find<Button>("StatsButton").interactable);
    }

    [Fact] // job 1: the system language, the no-ads buttons and the chance panels
    public void MenuLanguageAndPanelsFollowTheSaveAndChance()
    {
        // Opens the menu under 100 different seeds and counts how often the panel appears. Each
        // run resets the engine and PlayerPrefs, then applies the given save and seed, so no run
        // inherits state from the previous one.
        int Shown(string panel, Action save)
        {
            int shown = 0;
            for (int seed = 0; seed < 100; seed++)
            {
                Engine.Reset();
                PlayerPrefs.DeleteAll();
                save();
                UnityEngine.Random.InitState(seed);
                OpenMenu();
                if (GameObject.Find(panel) != null) shown++;
            }
            return shown;
        }
        // After 3 games the rate panel shows in 8 to 25 of 100 runs. It never shows after 2 games
        // or once rateOK is saved.
        Assert.InRange(Shown("RatePanel", () => PlayerPrefs.SetInt("NPartite", 3)), 8, 25);
        Assert.Equal(0, Shown("RatePanel", () => PlayerPrefs.SetInt("NPartite", 2)));
        Assert.Equal(0, Shown("RatePanel", () => { PlayerPrefs.SetInt("NPartite", 3); PlayerPrefs.SetInt("rateOK", 1); }));
        // The discount panel needs 5 games, shows in 1 to 10 of 100 runs, and never shows once
        // no-ads is owned.
        Assert.InRange(Shown("DiscountPanel", () => PlayerPrefs.SetInt("NPartite", 5)), 1, 10);
        Assert.Equal(0, Shown("DiscountPanel", () => PlayerPrefs.SetInt("NPartite", 4)));
        Assert.Equal(0, Shown("DiscountPanel", () => { PlayerPrefs.SetInt("NPartite", 5); PlayerPrefs.SetString("noads", "true"); }));
        // These checks run against the last menu opened, the one with no-ads saved, so both ad
        // buttons are hidden.
        Assert.Null(GameObject.Find("NoAdsButton"));
        Assert.Null(GameObject.Find("RestoreButton"));
        // The last run deleted all prefs, so no language is saved. The menu then uses the system
        // language when it is Italian or Spanish and English otherwise.
        string expected = Application.systemLanguage == SystemLanguage.Italian || Application.systemLanguage == SystemLanguage.Spanish
            ? Application.systemLanguage.ToString() : "English";
        Assert.Equal(expected, LocalizationService.Instance.Localization);
    }

    [Fact] // job 2
    public void StartButtonsShowATipAndLoadTheGameInTheirMode()
    {
        OpenMenu();
        Click("StartButton");
        Click("ModePanel/Challenge");
        // Right after the mode is chosen, the loading panel shows one of the seven game tips, and
        // the game scene has not loaded yet.
        Assert.Contains(Find<Text>("LoadingPanel/Tip").text, Enumerable.Range(1, 7).Select(i => T("tipGame" + i)));
        Assert.Null(GameObject.Find("GameManager"));
        Engine.Run(1f);
        Assert.Equal(1, GM.Mode);
        Assert.Equal(1, PlayerPrefs.GetInt("mode"));
    }

    [Fact] // job 3
    public void MenuSettingsApplyTheVolumeAndSaveTheChoices()
    {
        OpenMenu();
        Click("SettingsButton");
        Program.Slide("SettingsPanel/Volume", 4f);
        // The slider's 4 becomes a listener volume of 0.4, while the saved value stays at 4.
        Assert.Equal(0.4f, AudioListener.volume, 3);
        Program.Slide("SettingsPanel/Music", 7f);
        Click("SettingsPanel/AutoFood");
        Assert.Equal("Auto-Fooding: on", Find<Text>("SettingsPanel/AutoFood/Text").text);
        Assert.Equal(1, PlayerPrefs.GetInt("_autoFood"));
        Click("SettingsPanel/Close");
        Assert.Equal(4f, PlayerPrefs.GetFloat("_volume"));
        Assert.Equal(7f, PlayerPrefs.GetFloat("_volumeMusic"));
        Click("SettingsButton");
        Click("SettingsPanel/ITA");
        Assert.Equal("Italian", LocalizationService.Instance.Localization);
        Assert.Equal("Impostazioni", Find<Text>("SettingsButton/Text").text);
        // The settings panel is closed at this point. GameObject.Find skips inactive objects, so
        // the label is reached through the Canvas transform, whose Find also searches inactive
        // children.
        Assert.Equal("Auto-Fooding: on", GameObject.Find("Canvas").transform.Find("SettingsPanel/AutoFood/Text").GetComponent<Text>().text);
    }

    [Fact] // job 24
    public void TheStatsPanelShowsTheSavedTotals()
    {
        foreach ((string key, int value) in new[] { ("NPartite", 2), ("Kills", 7), ("CarteGirate", 31), ("Score", 4), ("Points", 950) })
            PlayerPrefs.SetInt(key, value);
        // 3900 seconds are 3600 plus 300, which the panel shows as 1h 5min.
        PlayerPrefs.SetFloat("TempoDiGioco", 3900f);
        OpenMenu();
        Click("StatsButton");
        Assert.Contains("StatsPanel\n  Title: Stats\n  GamesLabel: Games played\n  Games: 2\n  KillsLabel: Monsters killed\n  Kills: 7\n"
            + "  TurnedLabel: Cards turned\n  Turned: 31\n  TimeLabel: Playing time\n  Time: 1h 5min\n  RecordLabel: Record\n  Record: 4\n"
            + "  PointsLabel: Points\n  Points: 950\n", Output(Program.PrintScreen));
        Click("StatsPanel/Close");
        Assert.Null(GameObject.Find("StatsPanel"));
    }

    [Fact] // job 4
    public void BackClosesThePanelsInOrderThenQuits()
    {
        OpenMenu();
        // The panels are opened in this order, and Back must close them in reverse order. Quitting
        // is requested only after all four are closed.
        foreach (string open in new[] { "LeaderboardButton", "StartButton", "StatsButton", "SettingsButton" }) Click(open);
        foreach (string panel in new[] { "SettingsPanel", "StatsPanel", "ModePanel", "LeaderboardPanel" })
        {
            Assert.NotNull(GameObject.Find(panel));
            Back();
            Assert.Null(GameObject.Find(panel));
            Assert.False(Engine.QuitRequested);
        }
        Back();
        Assert.True(Engine.QuitRequested);
    }

    [Fact] // job 5
    public void RemoveAdsFailsAtTheStoreAndTheHiddenCounterGrantsIt()
    {
        OpenMenu();
        Click("NoAdsButton");
        Assert.Equal(T("error") + "\n=(", Find<Text>("PurchasePanel/Message").text);
        // The 5000 clicks are made without running frames. One frame then brings up the AdManager,
        // and the next click on the logo grants no-ads.
        for (int i = 0; i < 5000; i++) Program.Click("Logo");
        Engine.Frame();
        Assert.NotNull(GameObject.Find("AdManager"));
        Click("Logo");
        Assert.Equal(T("thanks_purchace") + "\n=)", Find<Text>("PurchasePanel/Message").text);
        Assert.Null(GameObject.Find("NoAdsButton"));
        Assert.Null(GameObject.Find("AdManager"));
        Assert.True(new ClassOperations().ReadNoAds());
    }

    [Fact] // job 5: a store that answers paid
    public void APaidPurchaseRemovesTheAds()
    {
        OpenMenu();
        // The store is switched to answer paid only after the menu has opened, so the restore
        // button's purchase goes through.
        UnityEngine.Purchasing.Store.AnswersPaid = true;
        Click("RestoreButton");
        Assert.Null(GameObject.Find("NoAdsButton"));
        Assert.Equal("true", PlayerPrefs.GetString("noads"));
    }

    [Fact] // job 6
    public void SignedInMenuShowsTheAchievementsAndBothLeaderboards()
    {
        OpenMenu();
        Assert.True(PlayGamesScript.instance.Authenticated);
        Assert.True(Find<Button>("AchievementsButton").interactable);
        // The achievements and both leaderboards print their output instead of opening, so the
        // clicks are captured as console text.
        string shown = Output(() =>
        {
            Click("AchievementsButton");
            Click("LeaderboardButton");
            Click("LeaderboardPanel/Normal");
            Click("LeaderboardPanel/Challenge");
        });
        Assert.Contains("Achievements unlocked", shown);
        Assert.Contains("Leaderboard YOUR_DUNGEON_LEADERBOARD_ID", shown);
        Assert.Contains("Leaderboard YOUR_POINTS_LEADERBOARD_ID", shown);
    }
}
