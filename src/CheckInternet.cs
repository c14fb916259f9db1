/*
 * Checks Unity's reachability flag every five seconds. It shows the connection panel while no
 * network is reachable and hides it otherwise. At Start the component turns itself off if the
 * no-ads flag reads true.
 */
using UnityEngine;

public class CheckInternet : MonoBehaviour {
    ClassOperations operation = new ClassOperations();

    public GameObject connectPanel;

    private float time = 0;
    private const float secondiPerCheck = 5f;

    // Use this for initialization
    void Start () {
       if( operation.ReadNoAds() == true)
        {
            // Disabling the component stops Update, so no periodic checks run, though Check can
            // still be called directly.
            this.gameObject.GetComponent<CheckInternet>().enabled = false;
        }
	}
	
	// Update is called once per frame
	void Update () {
        time += Time.deltaTime;

        if (time >= secondiPerCheck)
        {
            // The timer is reset to zero rather than reduced, so one long frame still triggers
            // only one check.
            time = 0;
            Check();
        }
    }

    public void Check()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            connectPanel.SetActive(true);
            Debug.Log("NON CONNESSO AD INTERNET");
        }
        else
        {
            Debug.Log("CONNESSO AD INTERNET");
            connectPanel.SetActive(false);
        }
    }
}
