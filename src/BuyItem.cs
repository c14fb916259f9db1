/*
 * Shop entry that shows its price and card image and, when BuyCard is called, passes its card and
 * cost to the merchant panel's Buy.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyItem : MonoBehaviour {

    public Card cardToBuy;
    public Text costText;
    public int costo;
    public GameObject merchantPanel;

    // Use this for initialization
    void Start () {
        costText.text = costo.ToString();
        transform.Find("Image").GetComponent<Image>().sprite = cardToBuy.immagine;
	}
	
    public void BuyCard()
    {
        merchantPanel.GetComponent<MerchantPanel>().Buy(cardToBuy, costo);
    }
}
