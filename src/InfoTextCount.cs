using UnityEngine;
/// <summary>
/// Keeps at most three InfoText children under this object so the popups stay readable.
/// </summary>
public class InfoTextCount : MonoBehaviour {
	// ad ogni creazione di un InfoText, controlla se il child count è maggiore di 3; se lo è cancella il primo child creato cosi che ci siano max 2 InfoText
	// per rendere più leggibile la schermata animazioni
	void Update () {

		// Destroy is deferred to end of frame, so child 0 is still counted here and children 1 and
		// 2 are the ones that remain.
		if(transform.childCount > 3){
			Destroy(transform.GetChild(0).gameObject);
			// cambio booleano per evitare che le InfoText si sovrappongano con le animazioni
			transform.GetChild(1).Find("InfoText").GetComponent<Animator>().SetBool("primo",false);
			transform.GetChild(2).Find("InfoText").GetComponent<Animator>().SetBool("primo",false);
		}
	}
}
