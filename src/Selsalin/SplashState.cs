/*
 * Shows two splash quad groups one after the other, 4.5 seconds each, then has the state machine
 * switch to GameState.
 */
using UnityEngine;
using System.Collections;

namespace Selsalin
{
	public class SplashState : StateBase 
	{
		private SplashSceneView 		mUIData;

		public SplashState( IStateData stateData ) : base(stateData) {

			mStateSceneName = "splashScene";
		}
		
		protected override void OnActivate() {
			
			base.OnActivate();

			// Needs a "SplashRoot" object carrying a SplashSceneView in the loaded scene.
			mUIData = GameObject.Find( "SplashRoot" ).GetComponent<SplashSceneView> ();

			// Both groups start hidden, so the coroutine controls exactly when each one appears.
			mUIData.Splash5DQuads.gameObject.SetActive (false);
			mUIData.SplashSelsalinQuads.gameObject.SetActive (false);

			AppRoot.Instance.StartCoroutine (SplashAnimation (4.5f));
		}

		IEnumerator SplashAnimation(float delay)
		{
			mUIData.Splash5DQuads.gameObject.SetActive (true);
			yield return new WaitForSeconds (delay);

			mUIData.Splash5DQuads.gameObject.SetActive (false);
			mUIData.SplashSelsalinQuads.gameObject.SetActive (true);
			yield return new WaitForSeconds (delay);

			mUIData.SplashSelsalinQuads.gameObject.SetActive (false);

			GoTonextState ();


		}

		private void GoTonextState()
		{
			AppRoot.Instance.StateMachine.SetState<GameState> ();

		}
	}
}
