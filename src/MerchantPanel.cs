using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop panel; cards are bought into the hand for coins.
/// </summary>
public class MerchantPanel : MonoBehaviour {

    public Text textInfoMerchant;
    public GameObject handBoard;
    public GameObject mainCard;
    public AudioClip cardTake;
    public AudioClip acquistoCoins;


    void Start() {
        // parto da un merchant gia inizializzato per scriverci l'aquistolimite nel panel
        textInfoMerchant.gameObject.SetActive(false);
        // Toggling off and on restarts the text object so it shows again.
        textInfoMerchant.gameObject.SetActive(true);
        textInfoMerchant.text = LocalizationService.Instance.GetTextByKey("buyMerchant");
    }

    // effettua gli acquisti e li aggiunge nelle mano con la solita logica del Potere
    public void Buy(Card cardToBuy, int cost) {
        // controllo se la mano non ha gia 5 cards
        if(handBoard.GetComponent<CarteInMano>().ConteggioCarte() < 5){
            //prendo numero casuale fra 3-6 per settare il POTERE della carta
            // genero l'oggetto con carta da comperare
            if(cost <= GameObject.Find("GameManager").GetComponent<GameManager>().Coin){
                GameObject.Find("GameManager").GetComponent<GameManager>().Coin -= cost;

                GameObject card = Instantiate(mainCard, handBoard.transform); // genero copia card in mappa
                // se POTERE = 0 gli do un valore random
                if(cardToBuy.potenza == 0){
                    //N.B. AutoCardGen rimanda max 3-4
                    cardToBuy.potenza = Random.Range(3,7);
                    cardToBuy.usi=Random.Range(1,4);
                }
                card.GetComponent<DisplayCard>().card=cardToBuy; // assegno la scheda acquistata
                // The tag is what MonsterZone.OnDrop checks to accept the card as an attack.
                card.gameObject.tag = "CarteInMano"; // setto al gameobject il tag delle carte in mano
                card.GetComponent<DisplayCard>().InMano=true;
                card.GetComponent<DisplayCard>().GiraCarta(true);
                SoundManager.instance.PlaySound(acquistoCoins);    
            }else{
                textInfoMerchant.gameObject.SetActive(false);
                textInfoMerchant.gameObject.SetActive(true);
                    textInfoMerchant.text = LocalizationService.Instance.GetTextByKey("noMoney");
            }

        }else{
            textInfoMerchant.gameObject.SetActive(false);
            textInfoMerchant.gameObject.SetActive(true);
            textInfoMerchant.text =LocalizationService.Instance.GetTextByKey("full_hand");
        }
    }
    // chiudi panel
    public void ClosePanel() {
        SoundManager.instance.PlaySound(cardTake);
        gameObject.SetActive(false);
    }
    

}
