using UnityEngine;

public class oceanScript : MonoBehaviour {

	Renderer water;
	// Use this for initialization
	void Start () {
	 water = GetComponent<Renderer>();
	}
	
	// Update is called once per frame
	void Update () {
		// The main map scrolls 0.01 per second sideways, and the detail map 0.0125 per second
		// vertically.
		water.material.mainTextureOffset = new Vector2(Time.time/100, 0f);
		water.material.SetTextureOffset("_DetailAlbedoMap" , new Vector2(0f,Time.time/80));
		
	}
}
