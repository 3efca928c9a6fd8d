using UnityEngine;

namespace Selsalin {
	/// <summary>
	/// Exposes the main scene's CommonUIData assigned in the inspector, read-only.
	/// </summary>
	public class SceneUIData : MonoBehaviour, ICommonUIData {

		[SerializeField]
		private CommonUIData _commonUIData;

		public CommonUIData CommonUIData {
			get { return _commonUIData; }
		}
	}
}
