using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Drop target on a face-up dungeon card; resolves weapons, monsters, hypnosis and metamorphosis
/// dropped on monsters or merchants.
/// </summary>
public class MonsterZone : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler {
	
	GameObject gManager;
	public GameObject frontCard;
	public GameObject sangue;
	GameObject trash;

	public AudioSource colpoPlayer;

	public AudioClip failed;
	public AudioClip coin;
	public AudioClip poisoned;
	public AudioClip metamorph;

	public Card monsterPollo;

    public GameObject slash_effect;

	void Start () {
		gManager =GameObject.Find("GameManager");
		trash = GameObject.Find ("DropZone");
	}

	#region IPointerEnterHandler implementation
	public void OnPointerEnter (PointerEventData eventData){
	}
	#endregion

	#region IPointerExitHandler implementation

	public void OnPointerExit (PointerEventData eventData)	{
	}

	#endregion

	#region IDropHandler implementation

	/// <summary>
	/// The outer check needs both a hand card and a flipped target that is still on the board; drops
	/// on cards still face down or on emptied slots do nothing here.
	/// </summary>
	public void OnDrop (PointerEventData eventData)	{
		// mostro in fase di attacco
		if(eventData.pointerDrag.tag == "CarteInMano" && gameObject.GetComponent<DisplayCard>().Flipped && gameObject.tag != "CarteNull"){

			switch(gameObject.GetComponent<DisplayCard>().card.tipo.ToString()){

			// caso in cui l'oggetto trascinato sul mostro è un mostro stesso
			case "Mostro":	
				// se ho una carta mostro o un arma in mano allora effettuo un attacco con colpo critico (x2)
				if(eventData.pointerDrag.GetComponent<DisplayCard>().card.tipo.ToString() == "Arma" || 
				   eventData.pointerDrag.GetComponent<DisplayCard>().card.tipo.ToString() == "Mostro"){

					colpoPlayer.Play ();
					sangue.SetActive(true);

					//riduco usi dell'arma in questione
					eventData.pointerDrag.GetComponent<DisplayCard>().usi --;
					// tolgo punti vita sottraendo alla potenza dell'arma la vita del mostro
					gameObject.GetComponent<DisplayCard>().vita -= eventData.pointerDrag.GetComponent<DisplayCard>().potenza;
					// se gli usi finiscono elimina l'oggetto 
					if(eventData.pointerDrag.GetComponent<DisplayCard>().usi <= 0){
						// logica carta boss distrutta assegna sblocco achievement
						if(eventData.pointerDrag.gameObject.GetComponent<DisplayCard>().bossRM){
							Achievements.instance.Boss();
						}
						trash.GetComponent<DropZone>().OnDrag = false;
						eventData.pointerDrag.gameObject.GetComponent<DraggableCard>().DestroyPlaceholder ();
						Destroy(eventData.pointerDrag.gameObject);
					}

                    // true means the hit can kill; Attacco then either awards experience or lets
                    // the monster strike back.
                    StartCoroutine(Attacco(true));


				}
				// se il player possiede una carta ipnosi può essere una buona tattica in determinati casi
				// il nemico non deve avere valore attacco minimo altrimenti non attacca nemmeno brigand escape
				else if(eventData.pointerDrag.GetComponent<DisplayCard>().card.tipo.ToString() == "Ipnosi"
				        && gameObject.GetComponent<DisplayCard>().attacco > 0){
					 
					// da invocare nel codice non come computer
					gameObject.GetComponent<DisplayCard>().MostroInArma();
					// aggiorno variabile x il drag&drop poichè è andato tutto a buon fine
					trash.GetComponent<DropZone>().OnDrag = false;
					eventData.pointerDrag.gameObject.GetComponent<DraggableCard>().DestroyPlaceholder ();
					// cancello carta e info in card.Highlighted
					Destroy(eventData.pointerDrag.gameObject);
					gManager.GetComponent<GameManager>().InfoText("monsterControl");
				}else if (eventData.pointerDrag.GetComponent<DisplayCard>().card.tipo.ToString() == "Metamorfosi"
				          && gameObject.GetComponent<DisplayCard>().attacco > 0) { 
					// effettuo un tiro per vedere se il mostro è stato colpito con successo
					if(UnityEngine.Random.value < 0.8f){
						// metamorfosi mostro --> pollo
						SoundManager.instance.PlaySound (metamorph);
						// Every stat is copied from the chicken card and poison cleared, so
						// nothing from the old monster carries over.
						gameObject.GetComponent<DisplayCard>().card = monsterPollo;
						gameObject.GetComponent<DisplayCard>().attacco = monsterPollo.attacco;
						gameObject.GetComponent<DisplayCard>().vita = monsterPollo.vita;
						gameObject.GetComponent<DisplayCard>().usi = monsterPollo.usi;
						gameObject.GetComponent<DisplayCard>().mostroVeleno = false;
						// refresho infogame e colore card montroe
						gameObject.GetComponent<DisplayCard>().InitCard();
						gameObject.GetComponent<DisplayCard>().ColoreCarta();

						gManager.GetComponent<GameManager>().InfoText("monsterMetamorph");
					}else
					{
						// mostro resiste, tutto come prima
						SoundManager.instance.PlaySound (failed);
						gManager.GetComponent<GameManager>().InfoText("failed");
                        // Attacco, fa in modo che il mostro arrechi danno e poi passi il turno (con GManager.CheckMonster)
                        StartCoroutine(Attacco(false));
					}
					// elimino oggetto
					eventData.pointerDrag.gameObject.GetComponent<DraggableCard>().DestroyPlaceholder ();
					// cancello carta e info in card.Highlighted
					Destroy(eventData.pointerDrag.gameObject);
				}

                break;

			// caso in cui l'oggetto trascinato sul mostro è un mercante
			case "Mercante":		
				
				if(eventData.pointerDrag.GetComponent<DisplayCard>().card.tipo.ToString() == "Arma" || 
				   eventData.pointerDrag.GetComponent<DisplayCard>().card.tipo.ToString() == "Mostro"){


					colpoPlayer.Play ();
					sangue.SetActive(true);

					//riduco usi dell'arma in questione
					eventData.pointerDrag.GetComponent<DisplayCard>().usi --;
					// se gli usi finiscono elimina l'oggetto
					if(eventData.pointerDrag.GetComponent<DisplayCard>().usi <= 0){
						trash.GetComponent<DropZone>().OnDrag = false;
						eventData.pointerDrag.gameObject.GetComponent<DraggableCard>().DestroyPlaceholder ();
						Destroy(eventData.pointerDrag.gameObject);
					}

                    // Merchant reward is delayed half a second so the hit sound and blood show
                    // first.
                    Invoke("AttaccoMercante",0.5f);
				}

				// se il player possiede una carta ipnosi può essere una buona tattica in determinati casi
				else if(eventData.pointerDrag.GetComponent<DisplayCard>().card.tipo.ToString() == "Ipnosi"){ 
					// da invocare nel codice non come computer
					gameObject.GetComponent<DisplayCard>().MercanteInMano();
					// aggiorno variabile x il drag&drop poichè è andato tutto a buon fine
					trash.GetComponent<DropZone>().OnDrag = false;
					eventData.pointerDrag.gameObject.GetComponent<DraggableCard>().DestroyPlaceholder ();
					// cancello carta e info in card.Highlighted
					Destroy(eventData.pointerDrag.gameObject);
				}
				break;
			}
		}
		// condizione uguale per i mostri \ mercante, controlla anche che non hai chimere inutili in mano cosi da consigliare di cestinate
		if (eventData.pointerDrag.GetComponent<DisplayCard>().card.tipo.ToString() == "Arma" || 
		    eventData.pointerDrag.GetComponent<DisplayCard>().card.tipo.ToString() == "Mostro" || 
		    eventData.pointerDrag.GetComponent<DisplayCard>().card.tipo.ToString() == "Ipnosi" || 
		    eventData.pointerDrag.GetComponent<DisplayCard>().card.tipo.ToString() == "Metamorfosi") { 
			gManager.GetComponent<GameManager>().CheckCardGuide("Mostro",false); 
		}
        
	}
    // -------------------------
    IEnumerator Attacco(bool puoUccidere)
    {
        // Slash gets a random rotation and is parented to the card, then destroyed when the
        // coroutine ends.
        GameObject slash = Instantiate(slash_effect,
            new Vector3(this.gameObject.transform.position.x, this.gameObject.transform.position.y, 0),
            Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 360)));
        slash.transform.SetParent(this.gameObject.transform);
        slash.transform.position = this.gameObject.transform.position;
        // Wait lets the slash show before the kill or counterattack.
        yield return new WaitForSeconds(0.5f); 

        // se c'è un punto vita rimasto il mostro attacca; se non c'è lo elimino e do exp
        if (this.gameObject.GetComponent<DisplayCard>().vita <= 0 && puoUccidere)
        {

            int experience = 0;
            // se è boss applico exp boss
            if (this.gameObject.GetComponent<DisplayCard>().bossRM)
            {
            // Base experience: boss 18, harmless monster 6, otherwise its attack, e.g. attack 4
            // gives 4 before the mode multiplier.
            experience =  18; // pari al esperienza boss
            }else if (this.gameObject.GetComponent<DisplayCard>().attacco == 0)
            { // massimo utilizzo di gabizi esperieza riciclando nelle fasi piu che iniziali
          
            experience =  6; 
            gManager.GetComponent<GameManager>().InfoText("moreExp");
            }else
            {
            experience = this.gameObject.GetComponent<DisplayCard>().attacco;
            }

            // logica classica exp
            // al aumenta esperienza passo la gm
            if(gManager.GetComponent<GameManager>().Mode == 0)
            {
                experience *= gManager.GetComponent<GameManager>().MoltiplicatoreExp();
            }else
            {
                experience *= gManager.GetComponent<GameManager>().MoltiplicatoreExpRM();
            }
            gManager.GetComponent<GameManager>().Experience(experience);
            // Retagging as CarteNull marks the slot empty for the other card logic.
            this.gameObject.tag = "CarteNull"; // su elimino carta che diviene car null
            frontCard.SetActive(false); // non visibile
            gManager.GetComponent<GameManager>().PassoTurno(); // richiamo passo turno
            Achievements.instance.Killer();
            gManager.GetComponent<GameManager>().monstersKilled++;
        }
        else
        {
            // se c'è ancora vita il mostro attacca
            gManager.GetComponent<GameManager>().CheckMonster(false);
        }
        Destroy(slash);
    }

    private void AttaccoMercante()
    {
        // logica attacco nel mercante
        int coinGen = UnityEngine.Random.Range(2, 7); // 20% uscita di 6 per esitazione in game 16,6x6
        if (coinGen == 1)
        {
            gManager.GetComponent<GameManager>().InfoText("coin1");
        }
        else
        {
            gManager.GetComponent<GameManager>().InfoTextVariable("coin2", "coin3", coinGen);
        }
        gManager.GetComponent<GameManager>().Coin += coinGen;
        SoundManager.instance.PlaySound(coin);

        // rabbia di mis dollars, attaccati malamente
        if (UnityEngine.Random.value < 0.2f)
        { //20% di essere stato colpito malamente
            SoundManager.instance.PlaySound(poisoned);
            gManager.GetComponent<GameManager>().ChangeStatus("avvelenato");
        }

        this.gameObject.tag = "CarteNull"; // su elimino carta che diviene car null
        frontCard.SetActive(false); // non visibile
        gManager.GetComponent<GameManager>().PassoTurno(); // richiamo passo turno
        // The merchant achievement unlocks on every merchant kill; repeats call unlock again.
        Achievements.instance.Merchant();
    }

    #endregion
}
