/*
 * End-to-end xUnit tests drive a Unity game through the GameTest helpers: each starts a run or the
 * menu, places named cards, clicks or drags them, advances time with Engine.Run, then reads UI
 * text, GameManager fields, PlayerPrefs and unlocked achievements. Several preload PlayerPrefs
 * counters or set GameManager fields directly to reach a threshold or end the run.
 */
using System.Net.NetworkInformation;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RunTests : GameTest
{
    [Fact] // job 18
    public void ALevelUpRaisesMaxLifeAndRefillsIt()
    {
        GameManager gm = Play();
        DisplayCard[] s = Put("axe", "rat");
        Take(s[0]);
        Click(P(s[1]));
        // Life is lowered to 5 before the level-up kill, so the asserted 11 for Life shows a
        // refill to the new maximum, not an added amount.
        gm.Vita = 5;
        Drag("HandBoard/0", P(s[1]));
        Assert.Equal("11", Find<Text>("MaxLife").text);
        Assert.Equal("11", Find<Text>("Life").text);
        Assert.Equal("42/100", Find<Text>("Exp").text);
        Assert.Contains(T("levelUp"), Infos());
    }

    [Fact] // job 18: several levels at once, and the challenge's points
    public void ExperienceCanClimbSeveralLevelsAndGivesChallengePoints()
    {
        GameManager gm = Play(1);
        // From level 1, 301 experience must reach level 4 in a single call, with maximum life 13.
        gm.Experience(301);
        Assert.Equal(4, gm.LivPlayer);
        Assert.Equal(13, gm.VitaMax);
        int coin = gm.Coin;
        // Past those levels, 10 experience is expected to add 12 to Coin and 5 more to add 6.
        gm.Experience(10);
        Assert.Equal(coin + 12, gm.Coin);
        Assert.Contains(T("gainedPoints1") + " 12 " + T("gainedPoints2"), Infos());
        gm.Experience(5);
        Assert.Equal(coin + 18, gm.Coin);
    }

    [Fact] // job 19
    public void DeathShowsTheStatsAndTheMenuComesBackOnlyAfterASecondAndAHalf()
    {
        GameManager gm = Play();
        Click(P(Put("rat")[0]));
        gm.Vita = 0;
        Engine.Run(0.1f);
        Assert.Equal(T("deadText"), Find<Text>("DeadPanel/Title").text);
        Assert.Equal("0 >> 1", Find<Text>("DeadPanel/Record").text);
        Assert.Equal("0" + T("minutes"), Find<Text>("DeadPanel/Time").text);
        Assert.Equal("0", Find<Text>("DeadPanel/Kills").text);
        Assert.Equal("1", Find<Text>("DeadPanel/Turned").text);
        Assert.Equal(1, PlayerPrefs.GetInt("Score"));
        // Per the assertions, a click 1.5 seconds after death leaves the run in place, while one
        // half a second later returns to the menu.
        Click("DeadPanel/MenuButton", 1.5f);
        Assert.NotNull(GameObject.Find("GameManager"));
        Click("DeadPanel/MenuButton", 0.5f);
        Assert.NotNull(GameObject.Find("Canvas").GetComponent<Menu>());
    }

    [Fact] // job 19: the challenge's bonus and the time's formats
    public void ChallengePointsGetTheFloorBonusAndTimesReadInHoursAndMinutes()
    {
        GameManager gm = Play(1);
        gm.dungeon = 10;
        gm.Coin = 150;
        gm.Vita = 0;
        Engine.Run(0.1f);
        // 150 coins on floor 10 read as 180 with 30 added, and the saved Points hold the total.
        Assert.Equal("180 (+30)", Find<Text>("DeadPanel/Record").text);
        Assert.Equal(180, SaveGame.instance.Points);
        ClassOperations operation = new ClassOperations();
        // 3725 seconds are 1 hour, 2 minutes and 5 seconds, and the seconds are dropped; 90000
        // stays 25 hours without rolling into days, and under an hour only minutes show.
        Assert.Equal("1" + T("hours") + " 2" + T("minutes"), operation.ConteggioEta(3725f));
        Assert.Equal("25" + T("hours") + " 0" + T("minutes"), operation.ConteggioEta(90000f));
        Assert.Equal("59" + T("minutes"), operation.ConteggioEta(3599f));
    }

    [Fact] // job 20
    public void InGameSettingsDriveTheListenerTheMusicAndAutoFood()
    {
        GameManager gm = Play();
        DisplayCard[] s = Put("food");
        Take(s[0]);
        Click("SettingsButton");
        Program.Slide("SettingsPanel/Volume", 6f);
        Program.Slide("SettingsPanel/Music", 2f);
        // The slider's 6 becomes 0.6 on the listener, while the saved preference keeps 6.
        Assert.Equal(0.6f, AudioListener.volume, 3);
        Assert.Equal(0.2f, Camera.main.GetComponent<AudioSource>().volume, 3);
        Click("SettingsPanel/AutoFood");
        // With AutoFood on and Fame at 0, the food card is consumed at once, leaving the hand
        // empty and Vita at 10.
        gm.Fame = 0;
        Click(P(s[1]));
        Assert.Empty(HandNames());
        Assert.Equal(10, gm.Vita);
        Back();
        Assert.Null(GameObject.Find("SettingsPanel"));
        Click("SettingsButton");
        Click("SettingsPanel/MainMenu");
        Assert.NotNull(GameObject.Find("Canvas").GetComponent<Menu>());
        Assert.Equal(6f, PlayerPrefs.GetFloat("_volume"));
    }

    [Fact] // job 21
    public void TheTwentiethKillUnlocksItsAchievement()
    {
        // Starting at 19 makes the rat's kill the 20th; the click before the drag must not count.
        PlayerPrefs.SetInt("Kills", 19);
        Play();
        DisplayCard[] s = Put("sword", "rat");
        Take(s[0]);
        Click(P(s[1]));
        Assert.DoesNotContain("ACHIEVEMENT_ID_KILLS_20", Unlocked());
        Drag("HandBoard/0", P(s[1]));
        Assert.Contains("ACHIEVEMENT_ID_KILLS_20", Unlocked());
    }

    [Fact] // job 21: cards turned, games, floors, the challenge and the boss
    public void CountersUnlockAtTheirThresholdsAndTheBossWhenItsWeaponIsSpent()
    {
        PlayerPrefs.SetInt("CarteGirate", 99);
        PlayerPrefs.SetInt("NPartite", 49);
        // Both counters sit one below their thresholds: starting the run makes the 50th game,
        // taking the first card the 100th turned card.
        GameManager gm = Play(1);
        Assert.Contains("ACHIEVEMENT_ID_GAMES_50", Unlocked());
        Assert.Contains("ACHIEVEMENT_ID_ACCEPT_THE_CHALLENGE", Unlocked());
        DisplayCard[] s = Put("hypnosis", "boss", "rat", "stairs");
        Assert.DoesNotContain("ACHIEVEMENT_ID_CARDS_100", Unlocked());
        Take(s[0]);
        Assert.Contains("ACHIEVEMENT_ID_CARDS_100", Unlocked());
        Click(P(s[1]));
        Drag("HandBoard/0", P(s[1]));
        Click(P(s[2]));
        Drag("HandBoard/0", P(s[2]));
        Assert.Contains("ACHIEVEMENT_ID_BOSS", Unlocked());
        Click(P(s[3]));
        // Floor 9 is set between the stair clicks so descending reaches floor 10.
        gm.dungeon = 9;
        Click(P(s[3]));
        Dealt();
        Assert.Contains("ACHIEVEMENT_ID_EXPLORE_10", Unlocked());
    }

    [Fact] // job 22
    public void TheConnectionIsCheckedEveryFiveSecondsUntilTheRunEnds()
    {
        GameManager gm = Play();
        CheckInternet check = Camera.main.GetComponent<CheckInternet>();
        GameObject panel = GameObject.Find("Canvas").transform.Find("ConnectPanel").gameObject;
        // The panel is set opposite to the real network state, so only the five-second check can
        // make it match.
        bool offline = !NetworkInterface.GetIsNetworkAvailable();
        panel.SetActive(!offline);
        Engine.Run(5f);
        Assert.Equal(offline, panel.activeSelf);
        gm.Vita = 0;
        Engine.Run(0.1f);
        Assert.False(check.enabled);
        // With noads true, a fresh run starts with the check disabled.
        PlayerPrefs.SetString("noads", "true");
        Play();
        Assert.False(Camera.main.GetComponent<CheckInternet>().enabled);
    }

    [Fact] // job 23
    public void InfoMessagesBalloonsAndTheBackgroundKeepTheScreenTidy()
    {
        OpenMenu();
        Material background = GameObject.Find("Background").GetComponent<Renderer>().material;
        // The menu background's texture offset must grow over one second.
        float offset = background.mainTextureOffset.y;
        Engine.Run(1f);
        Assert.True(background.mainTextureOffset.y > offset);
        GameManager gm = Play();
        DisplayCard merchant = Put("merchant")[0];
        // Five messages are queued but the panel keeps three.
        for (int i = 0; i < 5; i++) gm.InfoText("key");
        Engine.Run(0.2f);
        Assert.Equal(3, GameObject.Find("InfoPanel").transform.childCount);
        Click(P(merchant));
        Assert.NotNull(merchant.frontCard.transform.Find("Balloon(Clone)"));
        // The merchant's balloon is gone 1.6 seconds later, and the click puts no card in the
        // hand.
        Engine.Run(1.6f);
        Assert.Null(merchant.frontCard.transform.Find("Balloon(Clone)"));
        Assert.Equal(0, GameObject.Find("HandBoard").GetComponent<CarteInMano>().ConteggioCarte());
    }
}
