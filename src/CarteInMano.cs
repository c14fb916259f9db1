/*
 * Reports the number of cards held as this object's direct child count.
 */
using UnityEngine;

public class CarteInMano : MonoBehaviour {

    public int ConteggioCarte()
    {
        return gameObject.transform.childCount;
    }
}
