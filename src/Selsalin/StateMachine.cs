/*
 * Runs one StateBase at a time and switches states through a queue, so switches never overlap.
 * SetState queues a type. When nothing is loading, a coroutine on the host MonoBehaviour
 * deactivates the old state. It then loads that state's scene asynchronously if needed, activates
 * the state and starts the next queued request. States are registered with AddState, because
 * GetState returns null for unknown types.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Selsalin
{
	public class StateMachine
	{
		private StateBase mCurrentState;
		/// <summary>
		/// There is one instance per state type, and AddState returns the existing one if the type
		/// is added again.
		/// </summary>
		private readonly Dictionary<Type, StateBase> mStates = new Dictionary<Type, StateBase>();
		private AsyncOperation mAOLoadScene = null;
		private Type mCurrentStateLoading = null;
		private Queue<Type> mStatesToInit = new Queue<Type>();
		private MonoBehaviour mMonoBehaviour;

		public StateMachine( MonoBehaviour monoBehaviour )
		{
			mMonoBehaviour = monoBehaviour;
		}

		public void SetState<T>() where T : StateBase
		{
			SetState( typeof(T) );
		}

		public T AddState<T>( IStateData data ) where T : StateBase
		{
			StateBase state;
			Type type = typeof(T);
			if ( mStates.TryGetValue( type, out state ) ) {
				return ( T ) state;
			}
			// The state type needs a constructor that can take the IStateData argument.
			T newState = ( T ) Activator.CreateInstance( type, data );
			mStates[ type ] = newState;
			return newState;
		}

		public StateBase GetState( Type type )
		{
			StateBase state;
			if ( mStates.TryGetValue( type, out state ) ) {
				return state;
			}
			return null;
		}

		public void SetState( Type type )
		{
			UnityEngine.Debug.Log( "Try to set state: " + type.Name );
			mStatesToInit.Enqueue( type );
			CheckSetState();
		}

		public void Update()
		{
			// Starts any queued request while no switch is in progress.
			if (mCurrentStateLoading == null) {
				CheckSetState ();
			}
			UpdateStates();
		}

		public void OnApplicationPause( bool pauseStatus )
		{
			if( mCurrentState != null )
			{
				mCurrentState.OnApplicationPause( pauseStatus );
			}
		}

		public void OnApplicationQuit()
		{
			if( mCurrentState != null )
			{
				mCurrentState.OnApplicationQuit();
			}
		}

		private void CheckSetState()
		{
			if ( mCurrentStateLoading == null && mStatesToInit.Count > 0 ) {
				SetNextState();
			}
		}

		private void SetNextState()
		{
			mCurrentStateLoading = mStatesToInit.Dequeue();
			mMonoBehaviour.StartCoroutine( SetStateCoroutine( mCurrentStateLoading ) );
		}

		private System.Collections.IEnumerator SetStateCoroutine( Type type )
		{
			// Setting the state that is already current skips Deactivate and only activates it
			// again.
			if( mCurrentState != null && mCurrentState.GetType() != type )
			{
				mCurrentState.Deactivate();
				mCurrentState = null;
			}
			
			mCurrentState = GetState( type );

			// The scene loads only when the state names one that is not already loaded;
			// UpdateStates skips the state until the load ends.
			if (!string.IsNullOrEmpty (mCurrentState.StateSceneName) && Application.loadedLevelName != mCurrentState.StateSceneName)
			{
				string sceneName = mCurrentState.StateSceneName;

				Debug.Log ("Loading scene: " + sceneName);
				mAOLoadScene = Application.LoadLevelAsync( sceneName );
				Debug.Log ("Start load");
				yield return mAOLoadScene;
				Debug.Log ("End load");

				mAOLoadScene = null;
			}
			
			mCurrentState.Activate();

			// Clearing this before CheckSetState lets the next queued type start at once.
			mCurrentStateLoading = null;

			CheckSetState ();
		}

		private void UpdateStates()
		{
			if( mCurrentState != null && mCurrentStateLoading == null )
			{
				mCurrentState.Update();
			}
		}

		private void OnUiActionStates( GameObject sender, object param )
		{
			if( mCurrentState != null )
			{
				mCurrentState.OnUiAction( sender, param );
			}
		}

		private void OnGUIStates()
		{
			if( mCurrentState != null )
			{
				mCurrentState.OnGUI();
			}
		}

		private void OnSceneLoadedStates( int level )
		{
			if( mCurrentState != null )
			{
				mCurrentState.OnSceneLoaded( level );
			}
		}

		public StateBase CurrentState
		{
			get { return mCurrentState; }
		}

		public float CurrentStateLoadingProgress
		{
			get
			{
				if( mAOLoadScene != null )
				{
					return mAOLoadScene.progress;
				}
				// Returns 1 when no scene load is pending.
				return 1.0f;
			}
		}
	}
}
