using UnityEngine;
using System.Collections;

namespace Selsalin
{
	/// <summary>
	/// Turns the car's wheels by its speed while it rides, and shows its water effects.
	/// </summary>
	public class CarController
	{
		private const string cCarRearWheelsTransformName = "RearWheels";
		private const string cCarFrontWheelsTransformName = "FrontWheels";
		private const float cWheelDegreesPerUnit = 60f;

		private ICommonUIData				mUIData;
		private MainSoundController			mMainSoundController;
		private GameObject					mCar;
		private Transform					mFrontWheels;
		private Transform					mRearWheels;

		public bool CanUpdateSpeed { get; set; }

		public CarController( ICommonUIData uiData, MainSoundController mainSoundController, GameObject car ) {

			mUIData = uiData;
			mMainSoundController = mainSoundController;
			mCar = car;
			mFrontWheels = car.transform.Find (cCarFrontWheelsTransformName);
			mRearWheels = car.transform.Find (cCarRearWheelsTransformName);
		}

		/// <summary>
		/// Runs once a frame until CanUpdateSpeed is cleared.
		/// </summary>
		public void UpdateCar() {

			AppRoot.Instance.StartCoroutine (UpdateSpeed ());
		}

		public void SetStartParameters() {

			ActivateUnderWaterEffect (false);
		}

		public void ActivateUnderWaterEffect( bool activate ) {

			mUIData.CommonUIData.mUnderWaterEffect.SetActive (activate);
		}

		public void InstantiateWaterSplash() {

			UnityEngine.Object.Instantiate (mUIData.CommonUIData.mWaterSplashPrefab, mCar.transform.position, Quaternion.identity);
		}

		private IEnumerator UpdateSpeed() {

			Vector3 lastPosition = mCar.transform.position;
			while (CanUpdateSpeed) {
				// The speed is the distance moved since the last frame, in units a second.
				float speed = Vector3.Distance (mCar.transform.position, lastPosition) / Time.deltaTime;
				lastPosition = mCar.transform.position;
				mFrontWheels.Rotate (Vector3.right, speed * Time.deltaTime * cWheelDegreesPerUnit);
				mRearWheels.Rotate (Vector3.right, speed * Time.deltaTime * cWheelDegreesPerUnit);
				mMainSoundController.PlayRideSound ();
				yield return null;
			}
		}
	}
}
