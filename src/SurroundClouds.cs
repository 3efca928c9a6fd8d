using UnityEngine;

public class SurroundClouds: MonoBehaviour {


	GameObject theGod;
	void Start () {
		// Needs a scene object named God, whose X and Z the clouds follow.
		theGod = GameObject.Find("God");
	}
	
	// Update is called once per frame
	void Update () {
		transform.position = new Vector3( theGod.transform.position.x, transform. position.y, theGod.transform.position. z );
	}
}
