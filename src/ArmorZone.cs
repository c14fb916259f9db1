/*
 * Drop target for equipment cards. A card dropped here must be tagged as a hand card and have the
 * equipment type. Any card already in this zone is removed, and a restyled copy of the dropped
 * card is created as a child of this zone. The dragged original and its placeholder are then
 * destroyed. Any other card type, and Click, only show a localized info message.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ArmorZone : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler {

    private GameObject gManager;
    public AudioClip equip;

    void Awake()
    {
        gManager = GameObject.Find("GameManager");
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
    }
    
    public void OnPointerExit(PointerEventData eventData)
    {
    }
    
    public void OnDrop(PointerEventData eventData)
    {
        // Drops of anything not tagged as a hand card are ignored and show no message.
        if(eventData.pointerDrag.tag == "CarteInMano")
        {
            if(eventData.pointerDrag.GetComponent<DisplayCard>().card.tipo.ToString() == "Equipaggiamento")
            {
                // The child count is read from the object found by the name ArmorZone, while the
                // else branch removes this component's own children before equipping.
                if(GameObject.Find("ArmorZone").transform.childCount == 0)
                {
                    Equipaggia(eventData);
                } else
                {
                    foreach (Transform child in gameObject.transform)
                        GameObject.Destroy(child.gameObject);
                    Equipaggia(eventData);
                }
            }
            else
            {
                gManager.GetComponent<GameManager>().InfoText("shield_here"); //Non puoi mettere qui questa carta
            }
        }
    }

    void Equipaggia(PointerEventData eventData)
    {
        // The copy has to be made before the dragged card is destroyed, because Instantiate clones
        // that same object.
        Equipaggia(eventData.pointerDrag.gameObject);
        eventData.pointerDrag.gameObject.GetComponent<DraggableCard>().DestroyPlaceholder();

        GameObject.Destroy(eventData.pointerDrag.gameObject);
    }

    /// <summary>
    /// Also called by UseCard for the mask, which is equipped straight from the board.
    /// </summary>
    public void Equipaggia(GameObject carta)
    {
        SoundManager.instance.PlaySound(equip);
        // The clone brings along the dragged card's components and child objects and is parented
        // under this zone.
        GameObject myCopy = Instantiate(carta, gameObject.transform);

        // Alpha 0 hides the art, mask, card text and placeholder, while DEF and its value stay
        // fully opaque, so the equipped card shows only its defense.
        myCopy.transform.Find("FrontCard").GetComponent<Image>().color = new Color32(255, 255, 255, 0);
        myCopy.transform.Find("FrontCard").Find("Mask").GetComponent<Image>().color = new Color32(255, 255, 255, 0);
        myCopy.transform.Find("FrontCard").Find("CardText").GetComponent<Text>().color = new Color32(255, 255, 255, 0);
        myCopy.transform.Find("FrontCard").Find("DEF").Find("DifesaText").GetComponent<Text>().color = new Color32(255, 255, 255, 255);
        myCopy.transform.Find("FrontCard").Find("DEF").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        myCopy.transform.Find("FrontCard").Find("paperText").gameObject.SetActive(false);
        myCopy.transform.Find("Placeholder").GetComponent<Image>().color = new Color32(255, 255, 255, 0);

        // The new tag, the disabled UseCard component and InMano set to false mark the copy as
        // equipped rather than as a playable hand card.
        myCopy.gameObject.tag = "CartaArmor";

        myCopy.GetComponent<UseCard>().enabled = false;
        myCopy.GetComponent<DisplayCard>().InMano = false;
    }

    public void Click()
    {
        gManager.GetComponent<GameManager>().InfoText("shield_here"); //Non puoi mettere qui questa carta
    }
}
