using UnityEngine;
using UnityEngine.UI;
using System;

public class LoadingPanel : MonoBehaviour {
	public Text tipText;
	// classe per inizializzare la stringa del tip in loadigpanel
	private string stringTip ="tipGame";
	
	/// <summary>
	/// Range with ints excludes the upper bound, so the key is tipGame1 to tipGame7.
	/// </summary>
	void Awake(){
		// scelgo un tip random da 1 a 7 (segue il nome "tipGame")
		stringTip = stringTip+UnityEngine.Random.Range(1,8);
	}

	void Start(){
		// Run in Start so the language chosen in Menu.Awake is already set.
		tipText.text = LocalizationService.Instance.GetTextByKey(stringTip);
	}
}
