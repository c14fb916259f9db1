using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour {

	public Text versionText;
	public GameObject startButton;
	public GameObject noAds;
	public GameObject acquistoPanel;
	public GameObject ratePanel;
	public GameObject scontoPanel;
	public GameObject impostazioniPanel;
	public GameObject statsPanel;
	public GameObject modePanel;
	public GameObject leaderboardPanel;
	public GameObject blackScreen;
	public Text acquistoPanelText;
	public GameObject noAdsRestore;
	bool inizializzato=false;
	public AudioClip pianoIniziale;
	// controlla se la classe menu è inizializzata
	public bool Inizializzato{
		get{return inizializzato;}
	}
	private ClassOperations operation=new ClassOperations();
	private int trucco=0;
	public GameObject leaderboardButton;
    public GameObject achievementButton;  
	public GameObject statsButton;

	void Awake () {
		// Inizializzazione lingua
		string valore;
		// Only Italian and Spanish are mapped; every other system language falls back to English.
		if(!PlayerPrefs.HasKey("systemLanguage")){ //	inizializzo da sistema
			valore = Application.systemLanguage.ToString();
			switch (valore)
			{
				case "Italian":
				valore = SystemLanguage.Italian.ToString();
				break;
				case "Spanish":
				valore = SystemLanguage.Spanish.ToString();
				break;

				default:
				valore = SystemLanguage.English.ToString();
				break;
			}
		}else{ // prendo lingua da file se new_game non presente
			valore = PlayerPrefs.GetString("systemLanguage");
		}
		// assegno la lingua alla variabile di LocalizationService
		LocalizationService.Instance.Localization=valore;
		Debug.Log("Lingua: "+valore);
		
		// inizializzato diventa true e posso cominciare a utilizzare parti di Menu
		inizializzato = true;
	}

	// Use this for initialization
	void Start () {
		// faccio inactive i tasti di leaderboard e achievements poichè non sono loggato con g+
		leaderboardButton.GetComponent<Button>().interactable=false;
		achievementButton.GetComponent<Button>().interactable=false;
		statsButton.GetComponent<Button>().interactable=false;

		ControlloAds ();
		// Attivazione testo sotto
		versionText.text="v."+Application.version;
		// 15 percento di apparizione del rate panel se ho effettuato >= 3 partite
		if(UnityEngine.Random.value >= 0.85f && SaveGame.instance.NPartite >=3){
			if(!PlayerPrefs.HasKey("rateOK")){ // e se non ho premuto mai "no grazie" nel panel
				ratePanel.SetActive(true);
			}
			// oppure se il giocatore non ha comprato nessuna noAds
		}else if(UnityEngine.Random.value >= 0.95f && !operation.ReadNoAds() && SaveGame.instance.NPartite >=5){
			scontoPanel.SetActive(true);
		}
	}
	
	public void ControlloAds(){
		//Controllo se ha acquistato Rimuovi Pubblicità
		if(operation.ReadNoAds()){  // se si rimuove il bordo pulsanti 20% biance e ads nella mainscene
				noAds.SetActive(false);
				noAdsRestore.SetActive(false);
				scontoPanel.SetActive(false);
		}else{
			//  Da mostrare se ad non acquistato
			noAds.SetActive(true);
			noAdsRestore.SetActive(true);
		}
        
		// Flushes PlayerPrefs to disk even when nothing here has changed.
		PlayerPrefs.Save();
        
		//Da mostrare se ad non acquistato oppure si oscura
		acquistoPanel.SetActive(false);
	}
    // funzione nascosta che attiva NoADS
	public void Trucco(){
		trucco++;
		// Needs more than 5000 calls before NoADS runs; the counter is not saved, so it restarts
		// each scene load.
		if(trucco > 5000){
			trucco = 0;
			NoADS();
		}
	}
    // controllo input escape android
	void Update(){
		// Closes one panel per press in this priority order; quits only when no panel covers the
		// menu.
		if (Input.GetKeyDown(KeyCode.Escape)){
			if(impostazioniPanel.activeInHierarchy){
				impostazioniPanel.SetActive(false);
			}else{
				if(statsPanel.activeInHierarchy){
					statsPanel.SetActive(false);
				}else{
					if(modePanel.activeInHierarchy){
						modePanel.SetActive(false);
					}else{
						if(leaderboardPanel.activeInHierarchy){
							leaderboardPanel.SetActive(false);
						}else{
							if(!blackScreen.activeInHierarchy){
								Debug.Log("USCITA DAL GIOCO!");
								Application.Quit ();
							}
						}
					}
				}
			}
		}
		// condizione per rendere non interabile il menu se in determinati pannelli attivati
		if(impostazioniPanel.activeInHierarchy || statsPanel.activeInHierarchy || ratePanel.activeInHierarchy ||scontoPanel.activeInHierarchy || acquistoPanel.activeInHierarchy){
			blackScreen.SetActive(true);
		}else{
			blackScreen.SetActive(false);
		}

		// se autenticato in g+ e salvataggio caricato
		if(PlayGamesScript.instance.Authenticated && SaveGame.instance.Loaded()){
			// Checked every frame, so buttons unlock as soon as both conditions hold; they are
			// never locked again here.
			ShowButton();
		}
	}
    // chiamata dall'update per lasciare campo libero al caricamento g+
	void ShowButton(){
		leaderboardButton.GetComponent<Button>().interactable=true;
		achievementButton.GetComponent<Button>().interactable=true;
		statsButton.GetComponent<Button>().interactable=true;
	}
	// main menu button
	public void ShowAchievement(){
		PlayGamesScript.instance.OnShowArchievement();
	}
	public void ShowLeaderBoard(){
		PlayGamesScript.instance.OnShowLeaderBoard();
	}
	public void ShowLeaderBoardRM(){
		PlayGamesScript.instance.OnShowLeaderBoardRM();
	}
	// modalità gioco normale
	public void IniziaGioco(){
		SoundManager.instance.PlaySound(pianoIniziale);
		// Delay lets the start sound play before the scene switch cuts it off.
		Invoke("CaricaLiv",0.8f); // cosi carico scena dopo x secondi
	}
	// modalità gioco roguelike
	public void IniziaGiocoRM(){
		SoundManager.instance.PlaySound(pianoIniziale);
		Invoke("CaricaLivRM",0.8f);
	}
	private void CaricaLiv(){
		// Saved mode is what the game scene reads to choose normal or roguelike rules.
		PlayerPrefs.SetInt("mode",0);
		SceneManager.LoadScene("Game");
	}
	private void CaricaLivRM(){
		PlayerPrefs.SetInt("mode",1);
		SceneManager.LoadScene("GameRM");
	}

	public void NoADS(){ 
		// logica salvataggio noAds cosi cancella pubblicità e lascia logo ai bordi dei pulsanti
		operation.WriteNoAds();
		// richiamo controllo ads cosi elimino add banner da manager
		ControlloAds();
		acquistoPanel.SetActive(true);
		// stringa che dice che ha acquistato
		acquistoPanelText.text=LocalizationService.Instance.GetTextByKey("thanks_purchace")+"\n=)";
		//passo controllo ad ads manager
		if(GameObject.Find("AdManager")){
			// Removing the ad manager stops ads for the rest of this session too.
			Destroy(GameObject.Find("AdManager"));
		}
	}
	public void AcquistoFallito(){
		acquistoPanel.SetActive(true);
		acquistoPanelText.text=LocalizationService.Instance.GetTextByKey("error")+"\n=(";
	}
}
