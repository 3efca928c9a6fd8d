/*
 * A plain serializable holder of references with no behaviour of its own: SceneUIData keeps one in
 * a private serialized field and hands it out through ICommonUIData, so controllers reach each
 * object as uiData.CommonUIData followed by the field name, and Program fills it by reflection as
 * a scene load would.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// The main scene's objects, assets and UI that GameState, CarController and MainSoundController
/// use; per-level arrays follow the level buttons' order.
/// </summary>
[Serializable]
public class CommonUIData
{
	public GameObject			mCar;
	public GameObject			mOVRCamera;
	public GameObject			mFPSText;
	public GameObject			mGUICanvas;
	public GameObject			mLevel_0_Button;
	public GameObject			mLevel_1_Button;
	public GameObject			mLevel_2_Button;
	public Transform			mCenterEyeAnchor;
	public Light				mMainLight;

	public AudioClip			mSelectLevel_sound;
	public AudioClip			mSelectingLevel_sound;
	public AudioClip			mPickUpFruit_sound;
	public AudioClip			mPickUpCan_sound;
	public AudioClip			mCarRide_sound;

	public Transform[]			mVFXParent;
	public Transform[]			mCansParent;
	public Transform[]			mFruitsParent;
	public Transform[]			mLogosParent;
	public Transform[]			mEndScreenFruitPoints;

	public GameObject[]			mRails;
	public GameObject[]			mRailsAnim;
	public GameObject[]			mCansParticle;
	public GameObject[]			mDestroyCollectableParticle;
	public GameObject[]			mEndScreenFruitPrefab;
	/// <summary>
	/// CarController shows or hides this with SetActive, and its SetStartParameters starts it
	/// hidden.
	/// </summary>
	public GameObject			mUnderWaterEffect;
	/// <summary>
	/// Used as a template: CarController clones it at the car's current position with an identity
	/// rotation.
	/// </summary>
	public GameObject			mWaterSplashPrefab;

	public Texture2D[]			mCarTextures;
	public Animator[]			mButtonAnimator;

	public Text					mCountText;
	public Text					mScoreText;
	public Text					mEndScore;
	public Image				mEndScreen;
	public Image				mBankOVGCameraLogoImage;
	public Sprite[]				mEndScreenSprites;
}
