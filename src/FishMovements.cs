/*
 * Makes an object wander around its start point at its start height. It moves and turns toward a
 * random target within maxDist, and it picks a new target when it arrives or when it collides.
 */
using UnityEngine;

public class FishMovements : MonoBehaviour {

	public Vector3 startingPoint;
	public float maxDist;
	public Vector3 rndShift;
	void Start () {
	
		startingPoint = transform.position;
		rndShift = startingPoint + maxDist * Random.insideUnitSphere;
		rndShift.y = startingPoint.y;
	}
	
	// Update is called once per frame
	void Update () {
		// Within 0.1 units the target counts as reached; the object moves one unit per second.
		if (Vector3.Distance (transform.position, rndShift) >  0.1f){
			transform.position = Vector3.MoveTowards (transform.position, rndShift, Time.deltaTime );
			Quaternion targetRotation = Quaternion.LookRotation(rndShift - transform.position);
			transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime );
		}
		else{
			rndShift = startingPoint + maxDist * Random.insideUnitSphere;
			rndShift.y = startingPoint.y;
		}

	}

	void OnCollisionEnter(Collision collision) {
			 Debug.Log("Collision");
			foreach (ContactPoint contact in collision.contacts) {
				
				// Each contact overwrites the target, so the last contact's normal sets the new
				// target, maxDist from the start point.
				rndShift = startingPoint + maxDist * contact.normal;
				rndShift.y = startingPoint.y;
			}
	}
	
}
