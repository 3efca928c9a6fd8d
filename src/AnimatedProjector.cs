/*
 * Swaps the projector's shadow texture through the frames array at a rate of fps.
 */
using UnityEngine;using System.Collections;

public class AnimatedProjector : MonoBehaviour {

	public Texture2D[] frames;
	public float fps = 30f;int frameIndex;

	Projector projector;

	void Start () {
		projector = GetComponent<Projector>();
		NextFrame();
		InvokeRepeating("NextFrame", 1/fps, 1/fps);}

	void NextFrame () {projector.material.SetTexture("_ShadowTex", frames[frameIndex]);
		// The modulo wraps the index, so with 4 frames, index 3 goes back to 0.
		frameIndex = (frameIndex + 1)% frames.Length;}
}
