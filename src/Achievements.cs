/*
 * Unlocks Play Games achievements through PlayGamesScript.UnlockAchievement, and other code
 * reaches it through the static instance that Awake sets. Killer, CarteGirate and N_Partite each
 * raise a SaveGame.instance total by one, then compare the new total with fixed thresholds.
 * Esplorazione compares a count its caller passes in. The remaining methods unlock one achievement
 * on every call and keep no counter.
 */
using UnityEngine;

public class Achievements : MonoBehaviour {

	/// <summary>
	/// Holds whichever component ran Awake last, so any call made before Awake runs finds it null.
	/// </summary>
	public static Achievements instance = null;

	void Awake(){
		instance = this;
	}

	public void Killer(){	
		SaveGame.instance.Kills+=1;
		// Only exact totals match. Raising Kills from 0 to 1 unlocks the first tier, while totals
		// 2 through 19 match no case and unlock nothing.
		switch (SaveGame.instance.Kills){
		case 1:
			PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_KILLS_1"); 
			break;
		case 20:
			PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_KILLS_20"); 
			break;
		case 50:
			PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_KILLS_50"); 
			break;
		case 100:
			PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_KILLS_100"); 
			break;
		case 250:
			PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_KILLS_250"); 
			break;
		}
	}

	public void Esplorazione(int esplorazione){
		// The count is not stored here. A caller passing 10 unlocks the ten tier, and passing 11
		// unlocks nothing.
		switch (esplorazione){
		case 1:
			PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_EXPLORE_1"); 
			break;	
		case 10:
			PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_EXPLORE_10"); 
			break;	
		case 25:
			PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_EXPLORE_25"); 
			break;	
		case 50:
			PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_EXPLORE_50"); 
			break;	
		case 100:
			PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_EXPLORE_100"); 
			break;
		}
	}

	public void CarteGirate(){	
		SaveGame.instance.CarteGirate+=1;
		// The first tier is 25, so flips 1 through 24 raise the total without unlocking anything.
		switch (SaveGame.instance.CarteGirate){
		case 25:
			PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_CARDS_25"); 
			break;
		case 100:
			PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_CARDS_100"); 
			break;
		case 500:
			PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_CARDS_500"); 
			break;
		case 1000:
			PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_CARDS_1000"); 
			break;
		case 2000:
			PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_CARDS_2000"); 
			break;
		}
	}

	public void N_Partite(){	
		SaveGame.instance.NPartite+=1;
		// NPartite goes up before the check, so the tenth call unlocks the ten-game tier.
		switch (SaveGame.instance.NPartite){
		case 10:
			PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_GAMES_10"); 
			break;
		case 50:
			PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_GAMES_50"); 
			break;
		case 100:
			PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_GAMES_100"); 
			break;
		case 200:
			PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_GAMES_200"); 
			break;
		case 500:
			PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_GAMES_500"); 
			break;
		}
	}

	public void Merchant(){	//contatore merchant
		PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_MERCHANT"); 
	}
	
	public void AcceptTheChallenge(){	// scelta difficoltà mostri
		PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_ACCEPT_THE_CHALLENGE");
	}
	
	public void PerfectionMode(){	// vittoria modalita' perfetta normale
		PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_PERFECTION_MODE");
	}

	public void Boss(){
		PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_BOSS"); 
	}

	public void Amulet(){
		PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_AMULET"); 
	}
}
