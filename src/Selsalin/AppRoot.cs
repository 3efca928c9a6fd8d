/*
 * Keeps one StateMachine that other code reaches through the static Instance set in Awake, with
 * SplashState and GameState registered. It enters the splash in Start and passes each frame's
 * Update and the app's pause and quit events to the machine.
 */
using UnityEngine;

namespace Selsalin
{
	/// <summary>
	/// The start: owns the StateMachine, begins at the splash, and runs the states' coroutines.
	/// </summary>
	public class AppRoot : MonoBehaviour
	{
		private StateMachine mStateMachine;

		public static AppRoot Instance { get; private set; }

		public StateMachine StateMachine {
			get { return mStateMachine; }
		}

		private void Awake() {

			Instance = this;
			mStateMachine = new StateMachine (this);
			mStateMachine.AddState<SplashState> (null);
			mStateMachine.AddState<GameState> (null);
		}

		private void Start() {

			// Entering the first state waits for Start, after the Awake of every object built
			// alongside this one.
			mStateMachine.SetState<SplashState> ();
		}

		private void Update() {

			mStateMachine.Update ();
		}

		private void OnApplicationPause( bool pauseStatus ) {

			mStateMachine.OnApplicationPause (pauseStatus);
		}

		private void OnApplicationQuit() {

			mStateMachine.OnApplicationQuit ();
		}
	}
}
