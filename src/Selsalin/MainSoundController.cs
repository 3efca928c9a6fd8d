/*
 * Caches the car's AudioSource and ride clip once at construction; PlayRideSound starts the clip
 * only while the source is idle, so CarController can call it every frame without restarting it.
 */
using UnityEngine;

namespace Selsalin
{
	/// <summary>
	/// Plays the ride sound on the car's AudioSource.
	/// </summary>
	public class MainSoundController
	{
		private AudioSource		mAudioSource;
		private AudioClip		mRideSound;

		public MainSoundController( ICommonUIData uiData ) {

			mAudioSource = uiData.CommonUIData.mCar.GetComponent<AudioSource> ();
			mRideSound = uiData.CommonUIData.mCarRide_sound;
		}

		public void PlayRideSound() {

			if (!mAudioSource.isPlaying) {
				mAudioSource.clip = mRideSound;
				mAudioSource.Play ();
			}
		}

		public void StopAudio() {

			mAudioSource.Stop ();
		}
	}
}
