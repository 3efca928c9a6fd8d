/*
 * Logs the name of a UI object and passes it to the current state.
 */
using UnityEngine;

namespace Selsalin
{
	public class ButtonInput : MonoBehaviour
	{
		public void OnUIAction ( GameObject go )
		{
			Debug.Log (go.name);
			AppRoot.Instance.StateMachine.CurrentState.OnUiAction ( go, null );
		}
	}
}
