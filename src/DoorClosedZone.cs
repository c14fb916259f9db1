/*
 * Turns a flipped closed staircase into an open one when a key card from the hand is dropped on
 * it. The key and its drag placeholder are destroyed, and the pointer enter and exit events are
 * left empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DoorClosedZone : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    GameObject gManager;
    GameObject trash;
    public AudioSource key;
    public Card scalaAperta;

    void Start()
    {
        gManager = GameObject.Find("GameManager");
        trash = GameObject.Find("DropZone");
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        //nulla da fare
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        //nulla da fare
    }

    /// <summary>
    /// All four checks must pass: the target is face-up and still closed, and the dragged card is a
    /// key taken from the hand. Types are compared by name as strings.
    /// </summary>
    public void OnDrop(PointerEventData eventData)
    {
        //la scala chiusa voltata e la chiave devono essere non null e la carta del drop zone la chiave
        if (gameObject.GetComponent<DisplayCard>().Flipped == true && gameObject.GetComponent<DisplayCard>().card.tipo.ToString() == "ScalaClosed" && eventData.pointerDrag.GetComponent<DisplayCard>().card.tipo.ToString() == "Chiave" && eventData.pointerDrag.tag == "CarteInMano")
        {
            // Clears the key guide that DraggableCard turned on when the key drag began.
            gManager.GetComponent<GameManager>().CheckCardGuide("ScalaClosed", false);
            trash.GetComponent<DropZone>().OnDrag = false;
            // The placeholder is a separate hand object, so it is removed before the key itself.
            eventData.pointerDrag.gameObject.GetComponent<DraggableCard>().DestroyPlaceholder();
            // Only the card data and face are refreshed; the card stays flipped and keeps its mask
            // colour.
            gameObject.GetComponent<DisplayCard>().card = scalaAperta;
            gameObject.GetComponent<DisplayCard>().InitCard();
            key.Play();
            gManager.GetComponent<GameManager>().CheckMonster(true);
            Destroy(eventData.pointerDrag.gameObject);            
        }
    }
}
