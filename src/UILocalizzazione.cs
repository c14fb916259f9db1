using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets its Text to the text of _key in the current language; _key may be set before the first Start.
/// </summary>
public class UILocalizzazione : MonoBehaviour {

	public string _key;

	void Start(){
		GetComponent<Text>().text = LocalizationService.Instance.GetTextByKey(_key);
	}
}
