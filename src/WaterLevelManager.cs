using UnityEngine;

public class WaterLevelManager : MonoBehaviour {

	public static WaterLevelManager Instance { get; private set; }

	void Awake () {
		Instance = this;
	}

	/// <summary>
	/// Puts the water's height at level and keeps its X and Z.
	/// </summary>
	public void setWaterLevel (float level) {
		Vector3 position = transform.position;
		position.y = level;
		transform.position = position;
	}
}
