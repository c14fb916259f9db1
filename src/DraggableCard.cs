/*
 * Drags hand cards. On begin it leaves a translucent placeholder copy in the card's slot, lifts
 * the card out of the hand and tells the DropZone a drag is on. While dragging, the card follows
 * the pointer. On end it goes back to its parent and index, and a press shorter than 0.08 s is
 * treated as a click. DisplayCard enables this component only on cards tagged "CarteInMano".
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class DraggableCard : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// The hand container recorded at drag start, so the card can be put back.
    /// </summary>
    public Transform parentToReturnTo = null;
    GameObject trash;
    GameObject placeholder;
    int index;
    /// <summary>
    /// Counted up in Update only while drag is true, then used to tell a tap from a real drag.
    /// </summary>
    float timePassed;
    bool drag;
    GameObject gManager;

    /// <summary>
    /// Shared colour whose alpha is changed on each drag; it ends the begin step with alpha 0.35.
    /// </summary>
    public Color color = Color.white;

    // Start is called before the first frame update
    void Start()
    {
        gManager = GameObject.Find("GameManager");
        trash = GameObject.Find("DropZone");
    }

    void Update()
    {
        if (drag == true)
        {
            timePassed += Time.deltaTime;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        drag = true;
        timePassed = 0;
        index = transform.GetSiblingIndex();
        // The placeholder is a full copy of the card, including its DisplayCard, so it keeps
        // drawing the same face.
        placeholder = Instantiate(gameObject);
        placeholder.transform.SetParent(transform.parent);
        LayoutElement le = placeholder.AddComponent<LayoutElement>();

        le.preferredWidth = GetComponent<LayoutElement>().preferredWidth;
        le.preferredHeight = GetComponent<LayoutElement>().preferredHeight;
        le.flexibleHeight = 0;
        le.flexibleWidth = 0;

        var imFront = placeholder.transform.Find("FrontCard").GetComponent<Image>();
        var imMask = imFront.transform.Find("Mask").GetComponent<Image>();

        // Front face at 25% opacity and mask at 35% mark the placeholder as a ghost of the lifted
        // card.
        color.a = 0.25f;
        imFront.color = color;
        color.a = 0.35f;
        imMask.color = color;


        // The placeholder takes the card's slot index, so the hand keeps a gap where the card was.
        placeholder.transform.SetSiblingIndex(transform.GetSiblingIndex());
        trash.GetComponent<DropZone>().OnDrag = true;

        parentToReturnTo = transform.parent;
        // Moving the card up one level takes it out of the hand container so it can move freely.
        transform.SetParent(transform.parent.parent);
        // With raycasts off, drop targets under the pointer receive the pointer and drop events
        // instead of the card.
        GetComponent<CanvasGroup>().blocksRaycasts = false;
        //guide
        if (eventData.pointerDrag.GetComponent<DisplayCard>().card.tipo.ToString() == "Arma" || eventData.pointerDrag.GetComponent<DisplayCard>().card.tipo.ToString() == "Mostro")
        {
            gManager.GetComponent<GameManager>().CheckCardGuide("Mostro", true);
        }
        else if (eventData.pointerDrag.GetComponent<DisplayCard>().card.tipo.ToString() == "Chiave")
        {
            gManager.GetComponent<GameManager>().CheckCardGuide("ScalaClosed", true);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {

        //cosi tutte le carte non scompaiono se li uso e poi cancello qualcuna né in mano
        placeholder.GetComponent<DisplayCard>().usi = eventData.pointerDrag.GetComponent<DisplayCard>().usi;
        // The card follows the pointer in screen space.
        transform.position = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        //guide
        if (eventData.pointerDrag.GetComponent<DisplayCard>().card.tipo.ToString() == "Arma" || eventData.pointerDrag.GetComponent<DisplayCard>().card.tipo.ToString() == "Mostro")
        {
            gManager.GetComponent<GameManager>().CheckCardGuide("Mostro", false);
        }
        else if (eventData.pointerDrag.GetComponent<DisplayCard>().card.tipo.ToString() == "Chiave")
        {
            gManager.GetComponent<GameManager>().CheckCardGuide("ScalaClosed", false);
        }
        drag = false;
        trash.GetComponent<DropZone>().OnDrag = false;
        transform.SetParent(parentToReturnTo);
        // Restores the sibling index saved in OnBeginDrag, so an unconsumed drop returns the card
        // to its original slot.
        transform.SetSiblingIndex(index);
        GetComponent<CanvasGroup>().blocksRaycasts = true;
        DestroyPlaceholder();
        // se il tempo di pressione è basso (non è un drag), allora anche un click
        if (timePassed < 0.08f)
        {
            eventData.pointerDrag.gameObject.GetComponent<UseCard>().Click();
        }
    }

    /// <summary>
    /// Also called by DropZone and DoorClosedZone before they destroy a dropped card.
    /// </summary>
    public void DestroyPlaceholder()
    {
        Destroy(placeholder);
    }
}
