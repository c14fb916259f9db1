using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Sits on the AdManager object: starts the ads service and shows the interstitials; one copy lives
/// through every scene.
/// </summary>
public class AdUnity : MonoBehaviour {

	public static AdUnity instance = null;
	private const string gameId = "YOUR_GAME_ID";

	void Awake(){
		if(instance == null){
			instance = this;
			DontDestroyOnLoad(gameObject);
		}else{
			Destroy(gameObject);
		}
	}

	void Start(){
		Advertisement.Initialize(gameId);
	}

	public void Interstitial(){
		if(Advertisement.IsReady()){
			Advertisement.Show();
		}
	}
}
