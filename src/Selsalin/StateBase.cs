/*
 * Base class for app states. It holds the state's scene name and a list of controllers. Update,
 * OnGUI and trigger events are forwarded to every controller in list order. Activate and
 * Deactivate call virtual hooks that subclasses override.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Selsalin
{
	public class StateBase
	{
		protected string							mStateSceneName;
		protected GameObject						mLastTappedObject;
		protected List<ControllerBase>				mControllers = new List<ControllerBase>();

		/// <summary>
		/// stateData is accepted but not stored.
		/// </summary>
		public StateBase( IStateData stateData ) {
		}

		public void Activate() {

			OnActivate();
		}

		public void Deactivate() {

			OnDeactivate();
		}
		
		public virtual void OnGUI() {

			OnGUIControllers();
		}

		/// <summary>
		/// Subclasses that override this must call base.Update, or their controllers stop updating.
		/// </summary>
		public virtual void Update() {

			UpdateControllers();
		}

		public virtual bool OnUiAction(GameObject go, object param) {
		
			return false;
		}

		public virtual void OnApplicationPause(bool pauseStatus) {
		}
		
		public virtual void OnApplicationQuit() {
		}

		public virtual void OnSceneLoaded(int level) {
			
		}

		public virtual void OnTriggerEnter(GameObject go, Collider other) {

			OnTriggerEnterControllers(go, other);
		}

		public virtual void OnTriggerExit(GameObject go, Collider other) {

			OnTriggerExitControllers(go, other);
		}

		public string StateSceneName {

			get { return mStateSceneName; }
		}


		protected virtual void OnActivate() {

		}
		
		protected virtual void OnDeactivate() {

		}

		protected virtual void InitControllers() {

			foreach(var controller in mControllers) {
			
				controller.Initialize();
			}
		}

		/// <summary>
		/// The list is cleared after every controller is deinitialized, so a later InitControllers
		/// call starts from an empty list.
		/// </summary>
		protected virtual void DeinitControllers() {

			foreach(var controller in mControllers) {

				controller.Deinitialize();
			}
			mControllers.Clear();
		}

		protected void UpdateControllers() {

			foreach(var controller in mControllers) {
				
				controller.Update();
			}
		}
		
		protected void OnGUIControllers() {

			foreach(var controller in mControllers) {
				
				controller.OnGUI();
			}
		}

		protected virtual void OnTriggerEnterControllers(GameObject go, Collider other) {
			
			foreach(var controller in mControllers) {
				
				controller.OnTriggerEnter(go, other);
			}
		}

		protected virtual void OnTriggerExitControllers(GameObject go, Collider other) {

			foreach(var controller in mControllers) {
				
				controller.OnTriggerExit(go, other);
			}
		}

	}
}
