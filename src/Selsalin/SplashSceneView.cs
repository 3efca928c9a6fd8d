/*
 * Gives read-only access to two Transforms set in the Inspector, the 5D and Selsalin splash quad
 * roots.
 */
using UnityEngine;

namespace Selsalin {
	public class SplashSceneView : MonoBehaviour {
		
		[SerializeField]
		private Transform _splash5DQuads;

		[SerializeField]
		private Transform _splashSelsalinQuads;

		public Transform Splash5DQuads {
			get { return _splash5DQuads; }
		}

		public Transform SplashSelsalinQuads {
			get { return _splashSelsalinQuads; }
		}
	}
}
