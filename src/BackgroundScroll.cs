using UnityEngine;

public class BackgroundScroll : MonoBehaviour {
	//definire velocità x e y del background in movimento
	public float xVelocity = 0f;
	public float yVelocity;
	
	private Material material;
	private Vector2 offset;

    void Awake()
    {
        // Reading .material gives this renderer its own material instance, so scrolling does not
        // change other objects that share the material.
        material = GetComponent<Renderer>().material;
    }

	// Use this for initialization
	void Start () {
		//definisco offset con velocità x e y
		offset = new Vector2 (xVelocity, yVelocity);
	}
	
	// Update is called once per frame
	void Update () {
		//muovere png del background
		material.mainTextureOffset += offset * Time.deltaTime;
	}
}
