using UnityEngine;

/// <summary>
/// The player's counters and records, read from PlayerPrefs in Awake (before Menu.Start uses them)
/// and written by SaveData; one copy lives through every scene.
/// </summary>
public class SaveGame : MonoBehaviour {

	public static SaveGame instance = null;
	bool loaded = false;

	public int Kills { get; set; }
	public int CarteGirate { get; set; }
	public int NPartite { get; set; }
	public int Score { get; set; }
	public int Points { get; set; }
	public float TempoDiGioco { get; set; }

	void Awake(){
		if(instance == null){
			instance = this;
			DontDestroyOnLoad(gameObject);
			Kills = PlayerPrefs.GetInt("Kills");
			CarteGirate = PlayerPrefs.GetInt("CarteGirate");
			NPartite = PlayerPrefs.GetInt("NPartite");
			Score = PlayerPrefs.GetInt("Score");
			Points = PlayerPrefs.GetInt("Points");
			TempoDiGioco = PlayerPrefs.GetFloat("TempoDiGioco");
			loaded = true;
		}else{
			Destroy(gameObject);
		}
	}

	public bool Loaded(){
		return loaded;
	}

	public void SaveData(){
		PlayerPrefs.SetInt("Kills", Kills);
		PlayerPrefs.SetInt("CarteGirate", CarteGirate);
		PlayerPrefs.SetInt("NPartite", NPartite);
		PlayerPrefs.SetInt("Score", Score);
		PlayerPrefs.SetInt("Points", Points);
		PlayerPrefs.SetFloat("TempoDiGioco", TempoDiGioco);
		PlayerPrefs.Save();
	}
}
