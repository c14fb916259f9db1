using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
/// <summary>
/// Settings screen of the main menu: loads saved volumes on Awake, and writes them back to
/// PlayerPrefs only when SaveSettings runs.
/// </summary>
public class Impostazioni : MonoBehaviour {

	public Slider sliderVolumeGeneral;
	public Slider sliderVolumeMusic;
	public GameObject autoFood;
	public AudioClip click;
	// Valori iniziali
	float _volume;
	float _volumeMusic;

	void Awake(){
		// Inizializzo volume generale
		if(!PlayerPrefs.HasKey("_volume")){ // se non ho gia valori

			// First run defaults to full volume on a 0-10 scale; AudioListener takes 0-1, so 10
			// becomes 1.0.
			_volume=10f;
			PlayerPrefs.SetFloat("_volume",_volume); // salvo e lo utilizzo
		}
		else{ // se invece ci sono valori
			// lo carico
			_volume=PlayerPrefs.GetFloat("_volume");
		}
		// lo poto a valore di "valume"
		AudioListener.volume=_volume/10f;

		// inizializzo volume musica
		if(!PlayerPrefs.HasKey("_volumeMusic")){ // se non ho gia valori

			// Music defaults to 3 of 10, so 0.3 once divided by ten where it is applied.
			_volumeMusic=3f;
			PlayerPrefs.SetFloat("_volumeMusic",_volumeMusic); // salvo e lo utilizzo
		}
		else{ // se invece ci sono valori
			// lo carico
			_volumeMusic=PlayerPrefs.GetFloat("_volumeMusic");
		}

		// A missing key reads as 0 from GetInt, so a new player sees the toggle as off.
		if(PlayerPrefs.GetInt("_autoFood")==0 || !PlayerPrefs.HasKey("_autoFood")){
			autoFood.transform.Find("Text").GetComponent<Text>().text = "Auto-Fooding: off";
		}else
		{
			autoFood.transform.Find("Text").GetComponent<Text>().text = "Auto-Fooding: on";
		}
	}

	void Start(){
		// Riprendo i settaggi del volume iniziale caricati dal menu
		sliderVolumeGeneral.value=(int)_volume;
		sliderVolumeMusic.value=(int)_volumeMusic;
	}
	/// metodi richiamati dagli slider per modificare settaggi da gioco
	// il volume
	public void Volume(){
		_volume=sliderVolumeGeneral.value;
		AudioListener.volume=sliderVolumeGeneral.value/10f;
	}
	// la musica
	public void VolumeMusic(){
		// Only stored here; music volume is applied where the music source lives, not on this
		// screen.
		_volumeMusic=sliderVolumeMusic.value;
	}

	public void AutoFood(){
		SoundManager.instance.PlaySound(click);
		// Toggles the stored flag and writes it straight away, without waiting for SaveSettings.
		if(PlayerPrefs.GetInt("_autoFood")==0 || !PlayerPrefs.HasKey("_autoFood")){
			PlayerPrefs.SetInt("_autoFood",1);
			autoFood.transform.Find("Text").GetComponent<Text>().text = "Auto-Fooding: on";
		}else
		{
			PlayerPrefs.SetInt("_autoFood",0);
			autoFood.transform.Find("Text").GetComponent<Text>().text = "Auto-Fooding: off";
		}
	}

	/// <summary>
	/// An unknown code leaves the saved language untouched but still saves and reloads the menu.
	/// </summary>
	public void ChangeIdioma(string idioma){
		switch(idioma){
			case "ENG":
				PlayerPrefs.SetString("systemLanguage",SystemLanguage.English.ToString());
				break;
			case "ITA":
				PlayerPrefs.SetString("systemLanguage",SystemLanguage.Italian.ToString());
				break;
			case "SPA":
				PlayerPrefs.SetString("systemLanguage",SystemLanguage.Spanish.ToString());
				break;
		}
		SaveSettings();
		// Reloading MainMenu makes Menu.Awake read the new language and relocalise every text.
		SceneManager.LoadScene("MainMenu");
	}
	// metodo per salvare in block-note
	public void SaveSettings(){
		SoundManager.instance.PlaySound(click);
        PlayerPrefs.SetFloat("_volume",_volume);
		PlayerPrefs.SetFloat("_volumeMusic",_volumeMusic);
		PlayerPrefs.Save();
	}
}
