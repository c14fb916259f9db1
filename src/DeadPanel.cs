/*
 * End-of-run screen. In Awake it reads the run's dungeon level and coins from the GameManager.
 * Start fills the localized labels and stats, adds this run's play time to the saved total and
 * raises saved bests. Mode 0 uses the dungeon level as the score. Any other mode turns coins plus
 * a percentage bonus into points, and shows a win when the amulet was found. If the player is
 * signed in to Play Games, each branch posts its score and saves. MainMenu plays a closing
 * animation and loads the main menu scene after a short delay.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DeadPanel : MonoBehaviour {

    public Text statsText;
    public Text statsText2;
    public Text statsText3;
    public Text record;
    public Text statsValue;
    public Text statsValue2;
    public Text statsValue3;
    public Text recordValue;

    private int livDungeon;
    private int punti;
    private int realScore;

    public Animator statsAnim;
    private GameObject gManager;

    public AudioClip deadSound;
    public AudioClip winSound;
    public AudioClip statsEffect;

    public Text deadText;

    ClassOperations operation = new ClassOperations();

    void Awake()
    {
        gManager = GameObject.Find("GameManager");
        // Dungeon level and coins are captured once in Awake, before Start builds the screen from
        // them.
        livDungeon = gManager.GetComponent<GameManager>().dungeon;
        punti = gManager.GetComponent<GameManager>().Coin;
    }

    // Use this for initialization
    void Start () {
        if (gManager.GetComponent<GameManager>().Mode == 0)
        {
                // Changing the localization key selects the heading text. The heading is activated
                // only at the end of Start, after either branch has set its key and colour.
                deadText.GetComponent<UILocalizzazione>()._key = "deadText";
                deadText.color = Color.red;

                float tempoDiGioco = gManager.GetComponent<GameManager>().tempoDiGioco;
                // Play time is added to the stored total on every run, whether or not a record is
                // set.
                SaveGame.instance.TempoDiGioco = SaveGame.instance.TempoDiGioco + tempoDiGioco;

                record.text = LocalizationService.Instance.GetTextByKey("record");
                statsText.text = LocalizationService.Instance.GetTextByKey("playing_time");
                statsText2.text = LocalizationService.Instance.GetTextByKey("monsters_killed");
                statsText3.text = LocalizationService.Instance.GetTextByKey("cards_turned");

                statsValue.text = operation.ConteggioEta(tempoDiGioco);
                statsValue2.text = gManager.GetComponent<GameManager>().monstersKilled.ToString();
                statsValue3.text = gManager.GetComponent<GameManager>().cardTurned.ToString();

                // Only a strictly higher dungeon level becomes the new record, and the label then
                // shows old >> new, for example 4 >> 6. Otherwise the label shows the saved record
                // unchanged.
                if (livDungeon > SaveGame.instance.Score)
                {
                    recordValue.text = SaveGame.instance.Score + " >> " + livDungeon;
                    SaveGame.instance.Score = livDungeon;
                }
                else
                {
                    recordValue.text = SaveGame.instance.Score.ToString();
                }

            // In mode 0 the dungeon level is what gets posted, not the coins.
            InviaDati(livDungeon);

        } else
        {

            // Finding the amulet turns the screen into a win, with its own sound, yellow heading
            // and achievement call.
            if (gManager.GetComponent<GameManager>().AmuletoTrovato)
            {
                SoundManager.instance.PlaySound(winSound);
                deadText.GetComponent<UILocalizzazione>()._key = "winText";
                deadText.color = Color.yellow;
                Achievements.instance.Amulet();
            }
            else
            {
                SoundManager.instance.PlaySound(deadSound);
                deadText.GetComponent<UILocalizzazione>()._key = "deadText";
                deadText.color = Color.red;
            }

            float tempoDiGioco = gManager.GetComponent<GameManager>().tempoDiGioco;
            SaveGame.instance.TempoDiGioco = SaveGame.instance.TempoDiGioco + tempoDiGioco;

            record.text = LocalizationService.Instance.GetTextByKey("points");
            statsText.text = LocalizationService.Instance.GetTextByKey("playing_time");
            statsText2.text = LocalizationService.Instance.GetTextByKey("monsters_killed");
            statsText3.text = LocalizationService.Instance.GetTextByKey("cards_turned");

            statsValue.text = operation.ConteggioEta(tempoDiGioco);
            statsValue2.text = gManager.GetComponent<GameManager>().monstersKilled.ToString();
            statsValue3.text = gManager.GetComponent<GameManager>().cardTurned.ToString();

            int bonusPunti;
            // A found amulet gives a flat 65 percent bonus. Otherwise the bonus is 2 percent per
            // dungeon level, so level 10 gives 20 percent.
            if (gManager.GetComponent<GameManager>().AmuletoTrovato)
            {
                bonusPunti = 65;
            }
            else
            {
                bonusPunti = livDungeon * 2;
            }
            
            // Integer division truncates. For example, 47 coins at 20 percent gives 940 / 100 = 9,
            // so realScore is 56 and the label reads 56 (+9).
            int bonus= (punti * bonusPunti) / 100;
            realScore = punti + bonus;
            
            recordValue.text = realScore.ToString() + " (+" + bonus + ")";

            // Saved points are only ever raised, never lowered by a weaker run.
            if (realScore > SaveGame.instance.Points)
            {
                SaveGame.instance.Points = realScore;
            }

            InviaDatiRM(realScore);
        }

        deadText.gameObject.SetActive(true);
    }

    void InviaDati(int i)
    {
        // When not authenticated, both the leaderboard post and the SaveData call are skipped.
        if (PlayGamesScript.instance.Authenticated)
        {
            PlayGamesScript.AddScoreToLeaderboard("YOUR_DUNGEON_LEADERBOARD_ID", i);
            SaveGame.instance.SaveData();

        }
    }

    void InviaDatiRM(int i)
    {
        if (PlayGamesScript.instance.Authenticated)
        {
            PlayGamesScript.AddScoreToLeaderboard("YOUR_POINTS_LEADERBOARD_ID", i);
            SaveGame.instance.SaveData();

        }
    }

    public void MainMenu()
    {
        // Clicks are ignored until the GameManager's TempoMorte exceeds 1.5, so an early tap
        // cannot leave the screen.
        if(gManager.GetComponent<GameManager>().TempoMorte > 1.5f)
        {
            statsAnim.SetBool("mainMenu", true);
            SoundManager.instance.PlaySound(statsEffect);
            // The 0.45 s delay lets the mainMenu animation and sound start before the scene load
            // replaces the screen.
            Invoke("BackToMenu", 0.45f);
        }
    }

    public void BackToMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }
}
