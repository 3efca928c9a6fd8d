/*
 * Runs the main scene, which moves through four states. After activation the scene ignores input
 * for two seconds and then enters level selection. There the player picks one of three levels by
 * gazing at its button for more than three seconds. Picking a level enables that level's objects
 * and starts a countdown coroutine, which attaches the car to the level's rail animation and
 * starts the race. During the race, items the player looks at long enough are collected and
 * effects switch on near the camera. The race ends when the rail animation stops, and the end
 * screen shows animated fruit. Coroutines run on AppRoot.Instance and talk to the per-frame code
 * through shared fields such as mGameState, mTrackingCollectable and mTrackingTimer.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Selsalin
{
	public class GameState : StateBase 
	{
		/// <summary>
		/// StartCountdown shows each entry for one second, so the race starts about four seconds
		/// after the car is attached.
		/// </summary>
		private readonly string[] cCountdownText = { "3!", "2!", "1!","GO!" };

		/// <summary>
		/// An item can be collected only within this distance of the center eye, inside
		/// cAngleToCollectFruit degrees of the gaze, and after being watched for more than
		/// cTimeToCollect seconds.
		/// </summary>
		private const float cDistanceToCollect = 30f;
		private const float cTimeToCollect = 0.5f;
		/// <summary>
		/// An effect is switched on when the camera comes within this distance, and DisableEffect
		/// switches it off again once the camera is farther away.
		/// </summary>
		private const float cDistanceToEnableVFX = 45f;
		private const float cAngleToCollectFruit = 30f;

		/// <summary>
		/// Seconds of unbroken gaze on a level button before that level is chosen.
		/// </summary>
		private const float cTimeToEnableLevel = 3f;

		private const string cFruitsTagName = "Fruits";
		private const string cCansTagName = "Cans";
		private const string cWaterTagName = "Water";

		private const string cCarBodyTransformName = "Body";
		private const string cCarRearWheelsTransformName = "RearWheels";
		private const string cCarFrontWheelsTransformName = "FrontWheels";
		private const string cAutoTransformName = "auto";
		private const string cAutoHolderTransformName = "AutoHolder";
		private const string cSlashSymbol = "/";
		/// <summary>
		/// The end screen spawns 8 fruits 0.4 s apart and moves them at 1.5 units per second along
		/// the end-screen points. A fruit moves on to the next point once it is closer than 0.1.
		/// </summary>
		private const int cMaxEndScreenFruitsCount = 8;
		private const float cEndScreenFruitTimeToSpawn = 0.4f;
		private const float cEndScreenFruitSpeed = 1.5f;
		private const float cEndScreenMinFruitDistanceToPoint = 0.1f;
		private const float cEndScreenFruitRotateAngle = 5f;

		private const float cCollectableFruitMoveSpeed = 0.5f;
		/// <summary>
		/// Collectables bob this far above and below their starting height.
		/// </summary>
		private const float cCollectableFruitExtension = 0.25f;

		private ICommonUIData				mUIData;

		private GameStates					mGameState;
		private int							mScoreCount;

		private Animator[]					mButtonsAnimator;


		private bool						mLevelSelected;
		/// <summary>
		/// Points added per collected item: items tagged Fruits give 10, and any other collected
		/// item gives 20.
		/// </summary>
		private int					cFruitScoreCount = 10;
		private int					cCanScoreCount = 20;

		/// <summary>
		/// Only one collectable is tracked at a time. A non-null value blocks
		/// CheckCollectablesPosition from starting a second CheckTrackingCollectable coroutine.
		/// </summary>
		private Transform					mTrackingCollectable;
		private float 						mTrackingTimer;
		/// <summary>
		/// Holds the fruits and cans of the chosen level, filled by SetListOfCollectables and
		/// emptied by SetStartParameters.
		/// </summary>
		private List<Transform>				mCollectables = new List<Transform>();
		private List<Transform>				mVFX = new List<Transform>();
		/// <summary>
		/// Gaze seconds per level button. Indexes 0 to 2 match mLevel_0_Button to mLevel_2_Button,
		/// mButtonAnimator and mCansParticle.
		/// </summary>
		private float[]						mWatchTimer = new float[3];
		/// <summary>
		/// Effects already switched on in this run, so each one fires at most once until
		/// SetStartParameters clears the list.
		/// </summary>
		private List<GameObject>			mActivatedVFX = new List<GameObject> ();

		private AudioSource mAudioSource;

		private SelectedLevel				mSelectedLevel;
		private GameObject					mTrackingObject;
		private CarController				mCarController;
		private MainSoundController			mMainSoundController;
		private Animation					mCurrentRaceAnimation;
		/// <summary>
		/// Fixed pose the car is returned to when the player goes back to level selection.
		/// </summary>
		private readonly Vector3 			cCarStartPosition = new Vector3 (170, 31.65f, 445);
		private readonly Vector3 			cCarStartRotation = new Vector3 (0, -180, 0);

		public GameState( IStateData stateData ) : base(stateData) {
			
			mStateSceneName = "mainScene";
		}
			
		protected override void OnActivate() {
			
			base.OnActivate();

			// Needs a GameObject named "SceneUIData" in the loaded scene. GameObject.Find returns
			// null when there is none, and the GetComponent call on that null would then throw.
			mUIData = GameObject.Find( "SceneUIData" ).GetComponent<SceneUIData> ();
			// A new sound controller is made on each activation, but the car controller is made
			// only once and reused.
			mMainSoundController = new MainSoundController (mUIData);
			if (mCarController == null) {
				
				mCarController = new CarController (mUIData, mMainSoundController, mUIData.CommonUIData.mCar);
			}
			// Must come after both controllers exist, because SetStartParameters calls into them.
			SetStartParameters ();
			mAudioSource = mUIData.CommonUIData.mOVRCamera.GetComponent<AudioSource> ();
			// The None state does nothing in Update, so input is ignored until the coroutine below
			// switches to SelectLevelState after 2 seconds.
			mGameState = GameStates.None;

			AppRoot.Instance.StartCoroutine( SetSelectLevelState (2f) );


		}

		public override void Update() {

			base.Update ();
			
			// Space abandons the current race or end screen and returns to selection. It is
			// ignored during the startup delay and while already selecting.
			if (Input.GetKeyDown (KeyCode.Space)) 
			{
				if (mGameState == GameStates.SelectLevelState || mGameState == GameStates.None) 
				{
					return;
				}

				GoToSelectionMenu ();
			}

			// Debug toggles: F shows or hides the FPS text, and L switches the main light's
			// shadows between none and hard.
			if(Input.GetKeyDown(KeyCode.F))
			{
				if(mUIData.CommonUIData.mFPSText.activeInHierarchy)
				{
					mUIData.CommonUIData.mFPSText.SetActive(false);
				}
				else
				{
					mUIData.CommonUIData.mFPSText.SetActive(true);
				}
			}

			if(Input.GetKeyDown(KeyCode.L))
			{
				if(mUIData.CommonUIData.mMainLight.shadows == LightShadows.None)
				{
					mUIData.CommonUIData.mMainLight.shadows = LightShadows.Hard;
				}
				else
				{
					mUIData.CommonUIData.mMainLight.shadows = LightShadows.None;
				}
			}



			switch(mGameState)
			{
			case GameStates.None:
				
				break;
			case GameStates.SelectLevelState:
				// Runs every frame while selecting. DisableEndScreen only does work while the end
				// screen is visible, and the race audio is kept stopped.
				DisableEndScreen ();

				CheckInput ();

				mMainSoundController.StopAudio ();
				break;
			case GameStates.Game:
				
				// Per race frame, the code checks gaze collection, then effect distances, then
				// whether the race animation has ended.
				CheckCollectablesPosition ();
				CheckVFXPosition ();

				CheckRaceAnimation ();
				break;
			case GameStates.EndRace:
				// EnableEndScreen acts only on the first frame, because it checks whether the end
				// screen is already active.
				EnableEndScreen ();
				break;
			default:
				break;
			}
		}

		public override void OnTriggerEnter (GameObject go, Collider other)
		{
			base.OnTriggerEnter (go, other);

			// The camera entering water turns on the underwater effect and leaving it turns it off
			// (see OnTriggerExit). The car entering water only spawns a splash.
			if (go == mUIData.CommonUIData.mOVRCamera && other.tag == cWaterTagName) 
			{
				mCarController.ActivateUnderWaterEffect (true);

			}

			if (go == mUIData.CommonUIData.mCar && other.tag == cWaterTagName) 
			{
				mCarController.InstantiateWaterSplash ();

			}
		}


		public override void OnTriggerExit (GameObject go, Collider other)
		{
			base.OnTriggerExit (go, other);

			if (go == mUIData.CommonUIData.mOVRCamera && other.tag == cWaterTagName) 
			{
				mCarController.ActivateUnderWaterEffect (false);

			}
		}

	
		private void CheckRaceAnimation()
		{
			// The race is over as soon as the rail animation stops playing. StartCountdown assigns
			// mCurrentRaceAnimation before it switches to the Game state, so the field is set
			// here.
			if(!mCurrentRaceAnimation.isPlaying)
			{
				mGameState = GameStates.EndRace;
			}
		}

		IEnumerator SetSelectLevelState(float timeToSet)
		{
			yield return new WaitForSeconds (timeToSet);

			mGameState = GameStates.SelectLevelState;

		}

		/// <summary>
		/// positionIndex, 0 to 2 as passed by CheckInput, indexes the parallel per-level arrays
		/// below. The mLevelSelected guard makes a level start only once per selection.
		/// </summary>
		private void SetStartPosition(int positionIndex)
		{
			if (mLevelSelected) 
			{
				return;
			}

			// The one-off selection sound replaces the looping "selecting" clip. CheckInput does
			// not stop the audio once a level is selected, so this sound plays through.
			mAudioSource.clip = mUIData.CommonUIData.mSelectLevel_sound;
			mAudioSource.Play();
			EnableLevelSelectionUI (false);
			mUIData.CommonUIData.mVFXParent [positionIndex].gameObject.SetActive (true);
			mUIData.CommonUIData.mCansParent [positionIndex].gameObject.SetActive (true);
			mUIData.CommonUIData.mFruitsParent [positionIndex].gameObject.SetActive (true);
			mUIData.CommonUIData.mRails [positionIndex].SetActive (true);
		
			mUIData.CommonUIData.mLogosParent [positionIndex].gameObject.SetActive (true);
			// The body and both wheel sets get the same per-level texture.
			mUIData.CommonUIData.mCar.transform.Find (cCarBodyTransformName).GetComponent<MeshRenderer> ().material.mainTexture = mUIData.CommonUIData.mCarTextures [positionIndex];
			mUIData.CommonUIData.mCar.transform.Find (cCarFrontWheelsTransformName).GetComponent<MeshRenderer> ().material.mainTexture = mUIData.CommonUIData.mCarTextures [positionIndex];
			mUIData.CommonUIData.mCar.transform.Find (cCarRearWheelsTransformName).GetComponent<MeshRenderer> ().material.mainTexture = mUIData.CommonUIData.mCarTextures [positionIndex];
			SetListOfCollectables (positionIndex);

			// Each fruit and can gets its own bobbing coroutine, which ends when the item is
			// deactivated.
			foreach(Transform fruit in mUIData.CommonUIData.mFruitsParent[positionIndex])
			{
				AppRoot.Instance.StartCoroutine( AnimateCollectableFruit( fruit ) );
			}

			foreach(Transform fruit in mUIData.CommonUIData.mCansParent[positionIndex])
			{
				AppRoot.Instance.StartCoroutine( AnimateCollectableFruit( fruit ) );
			}


			AppRoot.Instance.StartCoroutine(StartCountdown (positionIndex));
		}

		private void EnableLevelSelectionUI(bool activate)
		{
			mUIData.CommonUIData.mLevel_0_Button.gameObject.SetActive( activate );
			mUIData.CommonUIData.mLevel_1_Button.gameObject.SetActive( activate );
			mUIData.CommonUIData.mLevel_2_Button.gameObject.SetActive( activate );
			mUIData.CommonUIData.mGUICanvas.SetActive (!activate);
		}

		IEnumerator StartCountdown(int index)
		{
			mUIData.CommonUIData.mCountText.gameObject.SetActive (true);
			// The rail animation plays for a single frame and then stops, before the car is
			// attached and the countdown runs.
			mUIData.CommonUIData.mRailsAnim [index].GetComponent<Animation> ().Play ();
			yield return 0;
			mUIData.CommonUIData.mRailsAnim [index].GetComponent<Animation> ().Stop ();
			mUIData.CommonUIData.mGUICanvas.SetActive(true);

			// The car becomes a child of the rail's auto/AutoHolder node. With local position and
			// rotation zeroed, it follows the rail animation exactly.
			mUIData.CommonUIData.mCar.transform.parent = mUIData.CommonUIData.mRailsAnim [index].transform.Find (cAutoTransformName + cSlashSymbol + cAutoHolderTransformName);
			mUIData.CommonUIData.mCar.transform.localPosition = Vector3.zero;
			mUIData.CommonUIData.mCar.transform.localEulerAngles = Vector3.zero;

			mUIData.CommonUIData.mBankOVGCameraLogoImage.gameObject.SetActive (false);

			for(int i = 0; i < cCountdownText.Length; i++)
			{
				mUIData.CommonUIData.mCountText.text = cCountdownText[i];
				yield return new WaitForSeconds(1f);
			}
			mUIData.CommonUIData.mCountText.gameObject.SetActive (false);

			// The animation is stored before mGameState becomes Game, because CheckRaceAnimation
			// reads it on the first Game frame.
			mCurrentRaceAnimation = mUIData.CommonUIData.mRailsAnim [index].GetComponent<Animation> ();
			mCurrentRaceAnimation.Play ();
			mCarController.CanUpdateSpeed = true;
			mCarController.UpdateCar ();
			mGameState = GameStates.Game;


		}

		/// <summary>
		/// Re-activates items hidden by an earlier collection, so every item of the level can be
		/// collected again. Effects are listed but hidden, so that CheckVFXPosition can reveal them
		/// as the camera approaches.
		/// </summary>
		private void SetListOfCollectables(int index)
		{
			foreach(Transform fruit in mUIData.CommonUIData.mFruitsParent[index])
			{
				if(!fruit.gameObject.activeInHierarchy)
				{
					fruit.gameObject.SetActive(true);
				}
				mCollectables.Add (fruit);
			}
			foreach(Transform can in mUIData.CommonUIData.mCansParent[index])
			{
				if(!can.gameObject.activeInHierarchy)
				{
					can.gameObject.SetActive(true);
				}
				mCollectables.Add (can);
			}
			foreach(Transform vfx in mUIData.CommonUIData.mVFXParent[index])
			{
				mVFX.Add (vfx);
				vfx.gameObject.SetActive (false);
			}

		}

		/// <summary>
		/// Example, with the eye looking along (0,0,1): an item at offset (5,0,20) is about 14° off
		/// the gaze and about 20.6 away, so it counts as in view. An item at offset (10,0,10) is
		/// 45° off the gaze, so it does not. Inactive items, such as ones already collected, never
		/// count.
		/// </summary>
		private bool IsItemInView(Transform collectable)
		{
			Vector3 eyeForward = mUIData.CommonUIData.mCenterEyeAnchor.transform.forward;
			Vector3 eyeToCollectable = collectable.transform.position - mUIData.CommonUIData.mCenterEyeAnchor.transform.position;
			float angle = Vector3.Angle (eyeToCollectable, eyeForward);
			bool isInView = angle < cAngleToCollectFruit && Vector3.Dot( eyeToCollectable, eyeForward ) > 0;

			bool wasDistanceOk = Vector3.Distance (mUIData.CommonUIData.mCenterEyeAnchor.transform.position, collectable.transform.position) < cDistanceToCollect;
			if(isInView && wasDistanceOk && collectable.gameObject.activeInHierarchy)
				return true;

			return false;
		}

		private void CheckCollectablesPosition()
		{


			// With nothing tracked, the first in-view item in list order is picked. After that,
			// the null check skips the rest of the loop.
			foreach(Transform collectable in mCollectables)
			{

				if (IsItemInView (collectable) && mTrackingCollectable == null) 
				{
					mTrackingCollectable = collectable;
					AppRoot.Instance.StartCoroutine( CheckTrackingCollectable(mTrackingCollectable));
				}
			}
		}

		/// <summary>
		/// Runs once per frame until the item leaves view or more than 0.5 s of watching has built
		/// up. Leaving view resets the timer, so the watching must be unbroken. The spin added each
		/// frame is 100 × timer degrees, so the item turns faster the longer it is watched.
		/// </summary>
		private IEnumerator CheckTrackingCollectable(Transform collectable)
		{

			mTrackingTimer = 0;

			while (true) 
			{
				if (!IsItemInView (collectable)) 
				{
					mTrackingCollectable = null;
					mTrackingTimer = 0f;
					Debug.Log("not collected "+ collectable.name);
					yield break;
				}

				mTrackingTimer += Time.deltaTime;

				Vector3 collectableAngle = collectable.localEulerAngles;
				collectableAngle.y += (100.0f * mTrackingTimer);

				collectable.localEulerAngles = collectableAngle;

				if(mTrackingTimer > cTimeToCollect)
				{
					Debug.Log("collected "+ collectable.name);
					AudioClip clip;
					// Any item not tagged Fruits is scored and sounded as a can.
					if (collectable.tag == cFruitsTagName) {
						mScoreCount += cFruitScoreCount;
						clip = mUIData.CommonUIData.mPickUpFruit_sound;

					} else {
						mScoreCount += cCanScoreCount;
						clip = mUIData.CommonUIData.mPickUpCan_sound;

					}

					AudioSource.PlayClipAtPoint(clip, collectable.position, 1f);
					mUIData.CommonUIData.mScoreText.text = string.Empty + mScoreCount;
					// Deactivating the item ends its bobbing coroutine and keeps IsItemInView from
					// matching it again.
					collectable.gameObject.SetActive(false);
					// The particle index follows SelectedLevel's order: 0 for Pineapple, 1 for
					// Apple and 2 for Orange.
					if(mSelectedLevel == SelectedLevel.Pineapple)
					{
						UnityEngine.Object.Instantiate(mUIData.CommonUIData.mDestroyCollectableParticle[0], collectable.position, Quaternion.identity);
					}
					if(mSelectedLevel == SelectedLevel.Apple)
					{
						UnityEngine.Object.Instantiate(mUIData.CommonUIData.mDestroyCollectableParticle[1], collectable.position, Quaternion.identity);
					}
					if(mSelectedLevel == SelectedLevel.Orange)
					{
						UnityEngine.Object.Instantiate(mUIData.CommonUIData.mDestroyCollectableParticle[2], collectable.position, Quaternion.identity);
					}

					// Clearing the shared tracking fields lets CheckCollectablesPosition pick the
					// next item on the next frame.
					mTrackingCollectable = null;
					mTrackingTimer = 0f;
					yield break;
				}

				yield return new WaitForEndOfFrame ();
			}
		}

		private void CheckVFXPosition()
		{
			foreach (Transform vfx in mVFX) 
			{
				if (Vector3.Distance (vfx.position, mUIData.CommonUIData.mOVRCamera.transform.position) < cDistanceToEnableVFX) 
				{
					// The mActivatedVFX check stops an effect that DisableEffect has switched off
					// from being switched on again in the same run.
					if (!vfx.gameObject.activeInHierarchy && !mActivatedVFX.Contains (vfx.gameObject)) 
					{
						vfx.gameObject.SetActive (true);
						mActivatedVFX.Add (vfx.gameObject);

						AppRoot.Instance.StartCoroutine (DisableEffect (vfx.gameObject));
	
					}
				}
			}
		}

		/// <summary>
		/// Polls once per frame and hides the effect once the camera is more than 45 units away.
		/// </summary>
		IEnumerator DisableEffect(GameObject vfx)
		{
			while (true) 
			{
				if (Vector3.Distance (vfx.transform.position, mUIData.CommonUIData.mOVRCamera.transform.position) > cDistanceToEnableVFX) 
				{
					vfx.SetActive (false);
					yield break;
				}

				yield return new WaitForEndOfFrame ();
			}
		}



		 
		/// <summary>
		/// Gaze selection: a ray from the center eye hits at most one button. That button's timer
		/// grows by the frame time while the other two reset to 0, and a hit on anything else
		/// resets all three. If the ray hits nothing, the timers and visuals keep their last
		/// values.
		/// </summary>
		private void CheckInput()
		{

			if(mUIData == null)
			{
				return;
			}

			Vector3 fwd = mUIData.CommonUIData.mCenterEyeAnchor.forward;
			Ray ray = new Ray(mUIData.CommonUIData.mCenterEyeAnchor.position, fwd);
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit, float.PositiveInfinity))
			{
				if(hit.collider.gameObject == mUIData.CommonUIData.mLevel_0_Button)
				{
					mWatchTimer[0] += Time.deltaTime;
					mWatchTimer[1] = 0;
					mWatchTimer[2] = 0;
					// The clip is assigned every frame, but Play is called only when nothing is
					// playing, so the selecting sound is not restarted each frame.
					mAudioSource.clip = mUIData.CommonUIData.mSelectingLevel_sound;

					if(!mAudioSource.isPlaying)
					{
						mAudioSource.Play();
					}

					// Each button passes its own fixed value to WaterLevelManager while it is
					// being gazed at.
					WaterLevelManager.Instance.setWaterLevel (30);
				}
				else if(hit.collider.gameObject == mUIData.CommonUIData.mLevel_1_Button)
				{
					mWatchTimer[0] = 0;
					mWatchTimer[1] += Time.deltaTime;
					mWatchTimer[2] = 0;
					mAudioSource.clip = mUIData.CommonUIData.mSelectingLevel_sound;

					if(!mAudioSource.isPlaying)
					{
						mAudioSource.Play();
					}

					WaterLevelManager.Instance.setWaterLevel (28);
				}
				else if(hit.collider.gameObject == mUIData.CommonUIData.mLevel_2_Button)
				{
					mWatchTimer[0] = 0;
					mWatchTimer[1] = 0;
					mWatchTimer[2] += Time.deltaTime;
					mAudioSource.clip = mUIData.CommonUIData.mSelectingLevel_sound;

					if(!mAudioSource.isPlaying)
					{
						mAudioSource.Play();
					}

					WaterLevelManager.Instance.setWaterLevel (20);
				}
				else
				{
					mWatchTimer[0] = 0;
					mWatchTimer[1] = 0;
					mWatchTimer[2] = 0;
					// The audio is stopped only before a level is picked, so the selection sound
					// started by SetStartPosition is not cut off.
					if(!mLevelSelected)
					{
						mAudioSource.Stop();
					}
				}




				// Animator speed equals seconds of gaze, so a button's animation speeds up the
				// longer it is watched and freezes at speed 0 when the gaze is reset.
				mUIData.CommonUIData.mButtonAnimator[0].speed = mWatchTimer[0];
				mUIData.CommonUIData.mButtonAnimator[1].speed = mWatchTimer[1];
				mUIData.CommonUIData.mButtonAnimator[2].speed = mWatchTimer[2];

	
				mUIData.CommonUIData.mCansParticle[0].transform.Rotate( Vector3.forward * Time.deltaTime * mWatchTimer[0] * 200f);
				mUIData.CommonUIData.mCansParticle[1].transform.Rotate( Vector3.forward * Time.deltaTime * mWatchTimer[1] * 200f);
				mUIData.CommonUIData.mCansParticle[2].transform.Rotate( Vector3.forward * Time.deltaTime * mWatchTimer[2] * 200f);

				// A button's particle is visible only while its timer is non-zero.
				mUIData.CommonUIData.mCansParticle[0].SetActive(mWatchTimer[0]!=0);
				mUIData.CommonUIData.mCansParticle[1].SetActive(mWatchTimer[1]!=0);
				mUIData.CommonUIData.mCansParticle[2].SetActive(mWatchTimer[2]!=0);


				// Example: gazing at button 1 for 3 s plus one more frame makes mWatchTimer[1]
				// greater than 3 and starts level 1 (Apple). mLevelSelected is set after the call
				// so that the guard inside SetStartPosition lets this first call through.
				if(mWatchTimer[0] > cTimeToEnableLevel)
				{
					SetStartPosition (0);
					mSelectedLevel = SelectedLevel.Pineapple;
					mLevelSelected = true;

				}
				if(mWatchTimer[1] > cTimeToEnableLevel)
				{
					SetStartPosition (1);
					mSelectedLevel = SelectedLevel.Apple;
					mLevelSelected = true;

				}
				if(mWatchTimer[2] > cTimeToEnableLevel)
				{
					SetStartPosition (2);
					mSelectedLevel = SelectedLevel.Orange;
					mLevelSelected = true;
				}
			}
		}

		/// <summary>
		/// Detaches the car from the rail and puts it back at its fixed start pose, then resets the
		/// run and shows the selection UI again.
		/// </summary>
		private void GoToSelectionMenu()
		{
			mUIData.CommonUIData.mCar.transform.parent = null;
			mUIData.CommonUIData.mCar.transform.position = cCarStartPosition;
			mUIData.CommonUIData.mCar.transform.eulerAngles = cCarStartRotation;
				
			SetStartParameters ();
			mGameState = GameStates.SelectLevelState;
			mUIData.CommonUIData.mBankOVGCameraLogoImage.gameObject.SetActive (true);
			EnableLevelSelectionUI (true);
		}

		/// <summary>
		/// Resets all per-run state. It is called both on activation and when returning to
		/// selection. mCarController and mMainSoundController must already exist.
		/// </summary>
		private void SetStartParameters()
		{
			mCollectables.Clear();
			mVFX.Clear ();
			mScoreCount = 0;
			mUIData.CommonUIData.mScoreText.gameObject.SetActive (true);
			mUIData.CommonUIData.mScoreText.text = string.Empty + mScoreCount;
			mActivatedVFX.Clear();
			for (int i = 0; i < mWatchTimer.Length; i++) {
				
				mWatchTimer [i] = 0;
			}
				
			for(int j = 0; j < mUIData.CommonUIData.mButtonAnimator.Length; j++)
			{
				mUIData.CommonUIData.mButtonAnimator [j].speed = 0;
			}
				

			for(int j = 0; j < mUIData.CommonUIData.mButtonAnimator.Length; j++)
			{
				mUIData.CommonUIData.mRailsAnim [j].GetComponent<Animation> ().Stop ();
			}

			// Hides the content of every level, and SetStartPosition re-enables only the chosen
			// one.
			EnableLevelsObjects (false);


			mLevelSelected = false;

			mTrackingCollectable = null;
			mTrackingTimer = 0;

			mCarController.CanUpdateSpeed = false;
			mCarController.SetStartParameters ();

			mMainSoundController.StopAudio ();


		}

		private void EnableLevelsObjects(bool activate )
		{
			for(int i = 0; i < mUIData.CommonUIData.mVFXParent.Length; i++)
			{
				mUIData.CommonUIData.mVFXParent [i].gameObject.SetActive (activate);
			}

			for(int i = 0; i < mUIData.CommonUIData.mCansParent.Length; i++)
			{
				mUIData.CommonUIData.mCansParent[i].gameObject.SetActive (activate);
			}

			for(int i = 0; i < mUIData.CommonUIData.mFruitsParent.Length; i++)
			{
				mUIData.CommonUIData.mFruitsParent[i].gameObject.SetActive (activate);
			}

			for(int i = 0; i < mUIData.CommonUIData.mCansParticle.Length; i++)
			{
				mUIData.CommonUIData.mCansParticle [i].gameObject.SetActive (activate);
			}

			for(int i = 0; i < mUIData.CommonUIData.mFruitsParent.Length; i++)
			{
				mUIData.CommonUIData.mRails [i].SetActive (activate);
			}
				
			for(int i = 0; i < mUIData.CommonUIData.mLogosParent.Length; i++)
			{
				mUIData.CommonUIData.mLogosParent[i].gameObject.SetActive (activate);
			}
				
			
		}

		private void EnableEndScreen()
		{
			if(!mUIData.CommonUIData.mEndScreen.gameObject.activeInHierarchy)
			{
				// The sprite is indexed by the SelectedLevel value, so the order of
				// mEndScreenSprites must match the enum.
				mUIData.CommonUIData.mEndScreen.sprite = mUIData.CommonUIData.mEndScreenSprites [(int)mSelectedLevel];
				mUIData.CommonUIData.mEndScreen.gameObject.SetActive (true);
				mUIData.CommonUIData.mEndScore.gameObject.SetActive (true);
				mUIData.CommonUIData.mEndScore.text = string.Empty + mScoreCount;
				mUIData.CommonUIData.mScoreText.gameObject.SetActive (false);

				AppRoot.Instance.StartCoroutine( InstantiateEndScreenFruits() );
			}
		}

		private void DisableEndScreen()
		{
			if(mUIData.CommonUIData.mEndScreen.gameObject.activeInHierarchy)
			{
				
				mUIData.CommonUIData.mEndScreen.gameObject.SetActive( false );
				mUIData.CommonUIData.mEndScore.gameObject.SetActive (   false );

			}
		}

		/// <summary>
		/// Spawns 8 fruits, one every 0.4 s, at the first end-screen point. Each fruit gets its own
		/// path coroutine.
		/// </summary>
		private IEnumerator InstantiateEndScreenFruits()
		{
			int selectedLevel = (int )mSelectedLevel;

			for(int i = 0; i < cMaxEndScreenFruitsCount; i++)
			{
				yield return new WaitForSeconds( cEndScreenFruitTimeToSpawn );
				GameObject fruit = UnityEngine.Object.Instantiate (mUIData.CommonUIData.mEndScreenFruitPrefab [selectedLevel], mUIData.CommonUIData.mEndScreenFruitPoints [0].position, Quaternion.identity) as GameObject;
				AppRoot.Instance.StartCoroutine(AnimateEndScreenFruit(fruit.transform));
			}
		}

		/// <summary>
		/// Moves the fruit toward the current point at 1.5 units per second while turning it 5° per
		/// frame. Coming within 0.1 of the point moves the target to the next one, wrapping back to
		/// index 0 after the last. The fruit is destroyed as soon as the state leaves EndRace.
		/// </summary>
		private IEnumerator AnimateEndScreenFruit(Transform fruit)
		{
			int currentIndex = 0;

			while (true) 
			{
				float step = cEndScreenFruitSpeed * Time.deltaTime;
				Vector3 pointToMove = mUIData.CommonUIData.mEndScreenFruitPoints [currentIndex].position;
				fruit.position = Vector3.MoveTowards (fruit.position, pointToMove, step);
				fruit.Rotate (Vector3.up, cEndScreenFruitRotateAngle);

				if (Vector3.Distance(fruit.position, pointToMove) < cEndScreenMinFruitDistanceToPoint) 
				{
					currentIndex++;
				}
					
				if (currentIndex >= mUIData.CommonUIData.mEndScreenFruitPoints.Length) 
				{
					currentIndex = 0;
				}

				if (mGameState != GameStates.EndRace) 
				{
					UnityEngine.Object.Destroy (fruit.gameObject);
					yield break;
				}


				yield return new WaitForEndOfFrame ();
			}
		}

		/// <summary>
		/// A random start delay of 0 to 1 s keeps items from bobbing in step. lerpDelta is elapsed
		/// time ÷ 0.5 s, and it restarts once it reaches cEndScreenFruitSpeed (1.5), that is every
		/// 0.75 s. When the item is deactivated, the coroutine puts it back at its original
		/// position and ends.
		/// </summary>
		private IEnumerator AnimateCollectableFruit(Transform fruit)
		{

			yield return new WaitForSeconds (UnityEngine.Random.Range( 0f, 1f ));

			Vector3 originPosition = fruit.position;

			float minPosY = originPosition.y - cCollectableFruitExtension;
			float maxPosY = originPosition.y + cCollectableFruitExtension;
			float lerpDelta = 0f;
			float startTime = Time.time;
			float animationTime = 0.5f;


			while (true) 
			{
				lerpDelta = ((Time.time - startTime)  * (1f / animationTime));
				float posY = Mathfx.Hermite (minPosY, maxPosY, lerpDelta);

				fruit.position = new Vector3 (fruit.position.x, posY, fruit.position.z);

				if (lerpDelta >= cEndScreenFruitSpeed) 
				{
					lerpDelta = 0;
					startTime = Time.time;
				}

				if (!fruit.gameObject.activeInHierarchy) 
				{
					fruit.position = originPosition;
					yield break;
				}



				yield return new WaitForEndOfFrame ();
			}


		}


		/// <summary>
		/// Bounces t between minLength and maxLength. Example: for min 2 and max 5, t = 4 gives
		/// Mathf.PingPong(4, 3) = 2, so the result is 4.
		/// </summary>
		private float PingPong ( float t,  float minLength,  float maxLength  ){
			return Mathf.PingPong (t, maxLength - minLength) + minLength;
		}


		/// <summary>
		/// Controls what Update does each frame. None covers the startup delay.
		/// </summary>
		private enum GameStates
		{
			None = 0,
			SelectLevelState,
			Game,
			EndRace
		}

		/// <summary>
		/// These values index mEndScreenSprites and mEndScreenFruitPrefab, and the literal indexes
		/// into mDestroyCollectableParticle follow the same order.
		/// </summary>
		private enum SelectedLevel
		{
			Pineapple = 0,
			Apple,
			Orange
		}
	}
}
