using UnityEngine;

/// <summary>
/// Uses a card from the hand on the player's turn, and gives the chest's and the mask's rewards.
/// </summary>
public class UseCard : MonoBehaviour {

	GameObject gManager;

	void Awake(){
		// In Awake, so the copy disabled in the armor slot finds it too.
		gManager = GameObject.Find("GameManager");
	}

	/// <summary>
	/// Food, potion, torch and lightning are used up; the cards used by dragging only show a hint.
	/// No turn passes here: PassoTurno calls this for auto-food.
	/// </summary>
	public void Click(){
		DisplayCard displayCard = gameObject.GetComponent<DisplayCard>();
		if(displayCard.InMano == false || gManager.GetComponent<GameManager>().TurnoPlayer == false){
			return;
		}
		GameManager gameManager = gManager.GetComponent<GameManager>();
		switch(displayCard.card.tipo){
			case Card.Tipo.Cibo:
				gameManager.Fame = gameManager.FameMax;
				Destroy(gameObject);
				break;
			case Card.Tipo.Pozione:
				// la pozione non porta la vita oltre il massimo
				gameManager.Vita = Mathf.Min(gameManager.Vita + displayCard.vita, gameManager.VitaMax);
				Destroy(gameObject);
				break;
			case Card.Tipo.Torcia:
				gameManager.Torch();
				Destroy(gameObject);
				break;
			case Card.Tipo.Fulmini:
				gameManager.Fulmini();
				Destroy(gameObject);
				break;
			case Card.Tipo.Mercante:
				gameManager.OpenMerchantPanel();
				break;
			case Card.Tipo.Arma:
			case Card.Tipo.Mostro:
			case Card.Tipo.Ipnosi:
			case Card.Tipo.Metamorfosi:
				gameManager.InfoText("attack_drag");
				break;
			case Card.Tipo.Chiave:
				gameManager.InfoText("key");
				break;
			case Card.Tipo.Equipaggiamento:
				gameManager.InfoText("shield_here");
				break;
		}
	}

	/// <summary>
	/// This board card becomes the equipped card, as a shield dropped on the armor slot, and its
	/// slot is left empty as a taken card leaves it.
	/// </summary>
	public void Equipaggia(){
		GameObject armorZone = GameObject.Find("ArmorZone");
		foreach (Transform child in armorZone.transform)
			Destroy(child.gameObject);
		armorZone.GetComponent<ArmorZone>().Equipaggia(gameObject);
		gameObject.GetComponent<DisplayCard>().frontCard.SetActive(false);
		gameObject.tag = "CarteNull";
	}

	public void VitaTreasure(){
		gManager.GetComponent<GameManager>().Vita = gManager.GetComponent<GameManager>().VitaMax;
	}

	public void CiboTreasure(){
		gManager.GetComponent<GameManager>().Fame = gManager.GetComponent<GameManager>().FameMax;
	}
}
