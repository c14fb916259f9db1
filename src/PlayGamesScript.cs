/*
 * Activates the Play Games platform at Start and signs the player in, keeping the result in
 * Authenticated, which stays false until the callback fires. The static methods report full
 * achievement progress and scores without checking sign-in and ignore the outcome. The instance
 * methods open the platform's achievements and leaderboard screens. Awake keeps the first copy
 * across scene loads and destroys any later one.
 */
using UnityEngine;
using GooglePlayGames;

/// <summary>
/// Play Games sign-in, achievements and leaderboards; one copy lives through every scene.
/// </summary>
public class PlayGamesScript : MonoBehaviour {

	public static PlayGamesScript instance = null;

	public bool Authenticated { get; private set; }

	void Awake(){
		if(instance == null){
			instance = this;
			DontDestroyOnLoad(gameObject);
		}else{
			Destroy(gameObject);
		}
	}

	void Start(){
		PlayGamesPlatform.Activate();
		PlayGamesPlatform.Instance.Authenticate((bool success) => {
			Authenticated = success;
			Debug.Log("Play Games: " + (success ? "autenticato" : "non autenticato"));
		});
	}

	public static void UnlockAchievement(string id){
		PlayGamesPlatform.Instance.ReportProgress(id, 100.0, (bool success) => { });
	}

	public static void AddScoreToLeaderboard(string leaderboardId, long score){
		PlayGamesPlatform.Instance.ReportScore(score, leaderboardId, (bool success) => { });
	}

	public void OnShowArchievement(){
		PlayGamesPlatform.Instance.ShowAchievementsUI();
	}

	// classifica modalità normale: piano più profondo
	public void OnShowLeaderBoard(){
		PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_DUNGEON_LEADERBOARD_ID");
	}

	// classifica modalità sfida: punti
	public void OnShowLeaderBoardRM(){
		PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_POINTS_LEADERBOARD_ID");
	}
}
