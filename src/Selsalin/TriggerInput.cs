using UnityEngine;

namespace Selsalin
{
	public class TriggerInput : MonoBehaviour
	{
		/// <summary>
		/// Needs a current state, and forwards each trigger event with this object.
		/// </summary>
		private void OnTriggerEnter( Collider other )
		{
			AppRoot.Instance.StateMachine.CurrentState.OnTriggerEnter ( gameObject, other );
		}

		private void OnTriggerExit( Collider other )
		{
			AppRoot.Instance.StateMachine.CurrentState.OnTriggerExit ( gameObject, other );
		}
	}
}
