/*
 * A trash area for hand cards. While a drag is running, hovering a card other than a key tints its
 * mask and sets the "trash" animator flag, and dropping such a hand card destroys it. Clicking the
 * zone only shows a hint.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DropZone : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Its alpha is forced to 0.5 on hover, so the inspector alpha is ignored.
    /// </summary>
    public Color color = Color.red;
    public AudioClip dropEffect;
    /// <summary>
    /// The mask colour saved on enter and restored on exit; only one is held at a time.
    /// </summary>
    Color oldColor;
    GameObject gManager;

    /// <summary>
    /// Set by DraggableCard at drag start and cleared at drag end or on a drop, so hover effects
    /// happen only during a drag.
    /// </summary>
    bool onDrag = false;

    public bool OnDrag
    {
        get
        {
            return this.onDrag;
        }
        set
        {
            this.onDrag = value;
        }
    }

    void Start()
    { 
        gManager = GameObject.Find("GameManager");
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Keys never react to the trash, so they cannot be thrown away.
        if (OnDrag == true && eventData.pointerDrag.gameObject.GetComponent<DisplayCard>().card.tipo.ToString() != "Chiave")
        {
            eventData.pointerDrag.gameObject.GetComponent<Animator>().SetBool("trash", true);
            color.a = 0.5f;
            oldColor = eventData.pointerDrag.gameObject.transform.Find("FrontCard").gameObject.transform.Find("Mask").GetComponent<Image>().color;
            eventData.pointerDrag.gameObject.transform.Find("FrontCard").gameObject.transform.Find("Mask").GetComponent<Image>().color = color;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (OnDrag == true && eventData.pointerDrag.gameObject.GetComponent<DisplayCard>().card.tipo.ToString() != "Chiave")
        {
            eventData.pointerDrag.gameObject.GetComponent<Animator>().SetBool("trash", false);
            eventData.pointerDrag.gameObject.transform.Find("FrontCard").gameObject.transform.Find("Mask").GetComponent<Image>().color = oldColor;
        }
    }

    public void OnDrop(PointerEventData eventData)
    {       
        //fx per gui 
        if (eventData.pointerDrag.GetComponent<DisplayCard>().card.tipo.ToString() == "Arma" || eventData.pointerDrag.GetComponent<DisplayCard>().card.tipo.ToString() == "Mostro")
        {
            gManager.GetComponent<GameManager>().CheckCardGuide("Mostro", false);
        }

        if (eventData.pointerDrag.tag == "CarteInMano" && eventData.pointerDrag.gameObject.GetComponent<DisplayCard>().card.tipo.ToString() != "Chiave")
        {
            // The flag is cleared before the card is destroyed, so later hovers show no effect.
            OnDrag = false;
            SoundManager.instance.PlaySound(dropEffect);
            eventData.pointerDrag.gameObject.GetComponent<DraggableCard>().DestroyPlaceholder();
            // The placeholder is removed first so no ghost copy stays in the hand.
            Destroy(eventData.pointerDrag.gameObject);
        }
    }

    public void Click()
    {
        //questo è il testo per comunicare di trascinare le carte per usarle nel cestino
        gManager.GetComponent<GameManager>().InfoText("drop_here");
    }
}
