using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// In-game copy of the settings screen; unlike the menu one it also drives the music AudioSource on
/// the main camera.
/// </summary>
public class ImpostazioniGioco : MonoBehaviour {

	public GameObject gManager;
	public GameObject ImpostazioniPanel;
	public GameObject ImpostazioniGiocoPanel;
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

			// Same defaults and PlayerPrefs keys as the menu settings, so both screens stay in
			// step.
			_volumeMusic=3f;
			PlayerPrefs.SetFloat("_volumeMusic",_volumeMusic); // salvo e lo utilizzo
		}
		else{ // se invece ci sono valori
			// lo carico
			_volumeMusic=PlayerPrefs.GetFloat("_volumeMusic");
		}

		if(PlayerPrefs.GetInt("_autoFood")==0 || !PlayerPrefs.HasKey("_autoFood")){
			autoFood.transform.Find("Text").GetComponent<Text>().text = "Auto-Fooding: off";
		}else
		{
			autoFood.transform.Find("Text").GetComponent<Text>().text = "Auto-Fooding: on";
		}
	}

	void Start(){
		// Applies the loaded volumes as soon as the scene starts, before any panel is opened.
		ModificaImpostazioni();
	}

	void Update(){
		// Back button closes the panel but does not save; only the close button and MainMenu
		// persist the values.
		if (Input.GetKeyDown(KeyCode.Escape)){
			ImpostazioniPanel.SetActive(false);
		}
	}

	/// metodi richiamati dagli slider per modificare settaggi da gioco
	// il volume
	public void Volume(){
		_volume=sliderVolumeGeneral.value;
		ModificaImpostazioni();
	}
	// la musica
	public void VolumeMusic(){
		_volumeMusic=sliderVolumeMusic.value;
		ModificaImpostazioni();
	}

	/// metodi per modificare le impostazioni
	private void ModificaImpostazioni(){
		// Needs an AudioSource on the object tagged MainCamera; both values are 0-10 and become
		// 0-1 here.
		Camera.main.gameObject.GetComponent<AudioSource>().volume=_volumeMusic/10f;
		AudioListener.volume=_volume/10f;
	}

	/// metodi per aprire o chiudere pannello impostazioni
	public void ShowImpostazioniGioco(){
		// abilito la visuale dei slider + barre del menu impostazioni e riprendo i settaggi del volume caricati
		ImpostazioniPanel.SetActive(true);
		
		// Setting the sliders can fire Volume and VolumeMusic, which reapply the same values.
		sliderVolumeGeneral.value=(int)_volume;
		sliderVolumeMusic.value=(int)_volumeMusic;
	}
	public void ClosePanelImpostazioniGioco(){
		SoundManager.instance.PlaySound(click);
		ModificaImpostazioni();
		ImpostazioniPanel.SetActive(false);
		SaveSettings();
	}
	// metodo per salvare in block-note
	public void SaveSettings(){
        PlayerPrefs.SetFloat("_volume",_volume);
		PlayerPrefs.SetFloat("_volumeMusic",_volumeMusic);
		PlayerPrefs.Save();
	}
	// metodi per slot menu
	public void MainMenu(){
		SaveSettings();
		ImpostazioniGiocoPanel.SetActive(false);
		SceneManager.LoadScene("MainMenu");
	}

	public void AutoFood(){
		SoundManager.instance.PlaySound(click);
		if(PlayerPrefs.GetInt("_autoFood")==0 || !PlayerPrefs.HasKey("_autoFood")){
			PlayerPrefs.SetInt("_autoFood",1);
			autoFood.transform.Find("Text").GetComponent<Text>().text = "Auto-Fooding: on";
		}else
		{
			PlayerPrefs.SetInt("_autoFood",0);
			autoFood.transform.Find("Text").GetComponent<Text>().text = "Auto-Fooding: off";
		}
		// The GameManager re-reads the flag at once so the change applies to the running game.
		gManager.GetComponent<GameManager>().AutoFoodCheck();
	}
}
