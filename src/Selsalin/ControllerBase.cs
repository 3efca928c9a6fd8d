using UnityEngine;

namespace Selsalin
{
	/// <summary>
	/// Base of the controllers that a state registers; StateBase passes on its events.
	/// </summary>
	public class ControllerBase
	{
		public virtual void Initialize() {
		}

		public virtual void Deinitialize() {
		}

		public virtual void Update() {
		}

		public virtual void OnGUI() {
		}

		public virtual void OnTriggerEnter(GameObject go, Collider other) {
		}

		public virtual void OnTriggerExit(GameObject go, Collider other) {
		}
	}
}
