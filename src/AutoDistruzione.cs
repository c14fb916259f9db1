/*
 * Destroys its own game object 1.5 seconds after Start.
 */
using UnityEngine;

public class AutoDistruzione : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Invoke("Destroy", 1.5f);
	}
	
	void Destroy()
    {
        GameObject.Destroy(this.gameObject);
    }
}
