using UnityEngine;

/// <summary>
/// Plays the sound effects on its own AudioSource; one copy lives through every scene.
/// </summary>
public class SoundManager : MonoBehaviour {

	public static SoundManager instance = null;
	public AudioSource efxSource;

	void Awake(){
		// MainMenu is loaded again at the end of every run: the copy it brings removes itself.
		if(instance == null){
			instance = this;
			DontDestroyOnLoad(gameObject);
		}else{
			Destroy(gameObject);
		}
	}

	public void PlaySound(AudioClip clip){
		efxSource.PlayOneShot(clip);
	}
}
