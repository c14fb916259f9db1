using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu's stats panel: the totals that SaveGame keeps over every run. Start is enough, since
/// the main menu is loaded again after every run and only runs change the totals.
/// </summary>
public class StatsPanel : MonoBehaviour {

    public Text partiteText;
    public Text killsText;
    public Text carteText;
    public Text tempoText;
    public Text record;
    public Text punti;
    public Text partiteValue;
    public Text killsValue;
    public Text carteValue;
    public Text tempoValue;
    public Text recordValue;
    public Text puntiValue;

    ClassOperations operation = new ClassOperations();

    void Start () {
        partiteText.text = LocalizationService.Instance.GetTextByKey("games_played");
        killsText.text = LocalizationService.Instance.GetTextByKey("monsters_killed");
        carteText.text = LocalizationService.Instance.GetTextByKey("cards_turned");
        tempoText.text = LocalizationService.Instance.GetTextByKey("playing_time");
        record.text = LocalizationService.Instance.GetTextByKey("record");
        punti.text = LocalizationService.Instance.GetTextByKey("points");

        partiteValue.text = SaveGame.instance.NPartite.ToString();
        killsValue.text = SaveGame.instance.Kills.ToString();
        carteValue.text = SaveGame.instance.CarteGirate.ToString();
        tempoValue.text = operation.ConteggioEta(SaveGame.instance.TempoDiGioco);
        recordValue.text = SaveGame.instance.Score.ToString();
        puntiValue.text = SaveGame.instance.Points.ToString();
    }
}
