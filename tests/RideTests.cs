/*
 * Drives the scenes through timed calls to Program.Run and checks what the ride shows.
 * Program.Run's optional second argument is the transform kept in view for that span. Each test
 * starts fresh from Program.BuildScenes and reaches the level choice through AtLevelChoice. Some
 * tests go on through Riding. Times in the comments below count from the ride start T0 given in
 * the class summary.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The ride through AppRoot in the example's scenes. A ride starts at T0; the level's first fruit
/// can be collected from T0+3.8 to T0+8.2 s, its can from T0+9.8 to T0+14.2 s, and it ends at
/// T0+15 s.
/// </summary>
public class RideTests
{
	/// <summary>
	/// Runs 11.2 s, which passes the two 4.5 s splashes (9 s in all), so the level buttons are up
	/// when this returns.
	/// </summary>
	private static CommonUIData AtLevelChoice()
	{
		CommonUIData ui = Program.BuildScenes();
		Program.Run(11.2f);
		return ui;
	}

	private static Transform Button(CommonUIData ui, int level)
	{
		// Level must be 0, 1 or 2; any other index throws from the array lookup.
		return new[] { ui.mLevel_0_Button, ui.mLevel_1_Button, ui.mLevel_2_Button }[level].transform;
	}

	/// <summary>
	/// Picks the level and waits out the countdown: the time is then about T0+0.27 s.
	/// </summary>
	private static CommonUIData Riding(int level)
	{
		CommonUIData ui = AtLevelChoice();
		// 3.1 s in view selects the level. The 4.2 s that follow cover the countdown, so T0 falls
		// about 3.93 s after the selection.
		Program.Run(3.1f, Button(ui, level));
		Program.Run(4.2f);
		return ui;
	}

	[Fact]
	public void SteadyGazeAtAButtonStartsItsLevelAndLookingAwayResetsIt()
	{
		CommonUIData ui = AtLevelChoice();
		Transform water = GameObject.Find("Water").transform;
		AudioSource eyeAudio = ui.mOVRCamera.GetComponent<AudioSource>();
		// Two seconds is not yet enough to select. The button animates faster, its particles are
		// on and the selecting sound plays, while the water stays at 28.
		Program.Run(2f, Button(ui, 1));
		Assert.Equal(28f, water.position.y);
		Assert.True(ui.mButtonAnimator[1].speed > 1.9f);
		Assert.True(ui.mCansParticle[1].activeSelf);
		Assert.Same(ui.mSelectingLevel_sound, eyeAudio.clip);
		Assert.True(eyeAudio.isPlaying);

		// A 0.1 s look away stops the animation and the sound. The next 2 s still leave the button
		// up, so the gaze time restarted rather than adding up to 4 s.
		Program.Run(0.1f, water);
		Assert.Equal(0f, ui.mButtonAnimator[1].speed);
		Assert.False(eyeAudio.isPlaying);
		Program.Run(2f, Button(ui, 1));
		Assert.True(ui.mLevel_1_Button.activeSelf);

		// 2 + 1.1 = 3.1 s of unbroken gaze selects level 1. All buttons hide and level 1's objects
		// come on while level 0's stay off. All three car parts take level 1's texture.
		Program.Run(1.1f, Button(ui, 1));
		Assert.False(ui.mLevel_0_Button.activeSelf || ui.mLevel_1_Button.activeSelf || ui.mLevel_2_Button.activeSelf);
		Assert.Same(ui.mSelectLevel_sound, eyeAudio.clip);
		Assert.All(new[] { ui.mVFXParent[1], ui.mCansParent[1], ui.mFruitsParent[1], ui.mRails[1].transform, ui.mLogosParent[1] }, level => Assert.True(level.gameObject.activeSelf));
		Assert.False(ui.mFruitsParent[0].gameObject.activeSelf);
		Assert.All(new[] { "Body", "FrontWheels", "RearWheels" }, part => Assert.Same(ui.mCarTextures[1], ui.mCar.transform.Find(part).GetComponent<MeshRenderer>().material.mainTexture));
	}

	[Fact]
	public void CountdownHangsTheCarFromTheRailThenTheRideStarts()
	{
		CommonUIData ui = AtLevelChoice();
		// Right after selection, the car hangs from the rail's AutoHolder at zero local offset.
		Program.Run(3.1f, Button(ui, 2));
		Assert.Same(ui.mRailsAnim[2].transform.Find("auto/AutoHolder"), ui.mCar.transform.parent);
		Assert.Equal(Vector3.zero, ui.mCar.transform.localPosition);
		Transform wheels = ui.mCar.transform.Find("FrontWheels");
		Quaternion wheelsRotation = wheels.localRotation;
		Vector3 carPosition = ui.mCar.transform.position;
		// The label changes once per second, starting from "3!" and ending at "GO!".
		foreach (string label in new[] { "3!", "2!", "1!", "GO!" })
		{
			Assert.Equal(label, ui.mCountText.text);
			Program.Run(1f);
		}

		// 4.5 s after selection the count text is gone. The rail animation now moves the car and
		// turns its wheels, and the ride sound plays.
		Program.Run(0.5f);
		Assert.False(ui.mCountText.gameObject.activeSelf);
		Assert.True(ui.mRailsAnim[2].GetComponent<Animation>().isPlaying);
		Assert.NotEqual(carPosition, ui.mCar.transform.position);
		Assert.NotEqual(wheelsRotation, wheels.localRotation);
		AudioSource carAudio = ui.mCar.GetComponent<AudioSource>();
		Assert.Same(ui.mCarRide_sound, carAudio.clip);
		Assert.True(carAudio.isPlaying);
	}

	[Fact]
	public void SteadyGazeCollectsFruitsAndCansButABriefLookDoesNot()
	{
		CommonUIData ui = Riding(0);
		Transform fruit = ui.mFruitsParent[0].Find("Fruits_0_0");
		Program.Run(3.7f);
		// This look spans T0+3.97 to T0+4.27, inside the fruit's window but too short. The 0.1 s
		// away that follows resets it.
		Program.Run(0.3f, fruit);
		Program.Run(0.1f);
		Assert.True(fruit.gameObject.activeSelf);
		Assert.Equal("0", ui.mScoreText.text);

		// One second of gaze, ending at T0+5.37, hides the fruit, scores 10 and spawns a collect
		// particle.
		Program.Run(1f, fruit);
		Assert.False(fruit.gameObject.activeSelf);
		Assert.Equal("10", ui.mScoreText.text);
		Assert.NotNull(GameObject.Find("CollectParticle_0(Clone)"));
		// The can is watched from T0+10.07 to T0+11.07, within its 9.8 to 14.2 s window. The score
		// goes from 10 to 30, so a can counts 20.
		Program.Run(4.7f);
		Program.Run(1f, ui.mCansParent[0].Find("Cans_0_0"));
		Assert.Equal("30", ui.mScoreText.text);
	}

	[Fact]
	public void EffectsComeOnNearTheCameraAndGoOffBehindIt()
	{
		CommonUIData ui = Riding(0);
		GameObject vfx = ui.mVFXParent[0].Find("VFX_0_0").gameObject;
		Assert.False(vfx.activeSelf);
		// The effect is on at T0+1.77 and off again at T0+10.77.
		Program.Run(1.5f);
		Assert.True(vfx.activeSelf);
		Program.Run(9f);
		Assert.False(vfx.activeSelf);
	}

	[Fact]
	public void EndScreenShowsTheScoreAndFruitsUntilSpace()
	{
		CommonUIData ui = Riding(1);
		// At T0+15.27 the ride is over. With nothing looked at, the score is 0, the sprite is
		// level 1's and the in-ride score is hidden.
		Program.Run(15f);
		Assert.True(ui.mEndScreen.gameObject.activeSelf);
		Assert.Same(ui.mEndScreenSprites[1], ui.mEndScreen.sprite);
		Assert.Equal("0", ui.mEndScore.text);
		Assert.False(ui.mScoreText.gameObject.activeSelf);
		Assert.Empty(EndScreenFruits());
		// End-screen fruits appear over time: one by 0.4 s and eight by 3.2 s, with at least one
		// already past x 0.5.
		Program.Run(0.4f);
		Assert.Single(EndScreenFruits());
		Program.Run(2.8f);
		Assert.Equal(8, EndScreenFruits().Length);
		Assert.Contains(EndScreenFruits(), fruit => fruit.position.x > 0.5f);

		// Space clears the fruits and the end screen and brings back the level buttons.
		Input.Press(KeyCode.Space);
		Program.Run(0.1f);
		Assert.Empty(EndScreenFruits());
		Assert.False(ui.mEndScreen.gameObject.activeSelf);
		Assert.True(ui.mLevel_1_Button.activeSelf);
	}

	private static Transform[] EndScreenFruits()
	{
		// Matching the clone name of level 1's fruit means this only finds fruits from level 1
		// rides.
		return Object.FindObjectsOfType<Transform>().Where(fruit => fruit.name == "EndScreenFruit_1(Clone)").ToArray();
	}

	[Fact]
	public void SpaceDuringTheRideResetsItButNotDuringTheCountdown()
	{
		CommonUIData ui = AtLevelChoice();
		// The pose at the level choice is kept so the reset below can be checked against it.
		Vector3 startPosition = ui.mCar.transform.position;
		Quaternion startRotation = ui.mCar.transform.rotation;
		Program.Run(3.1f, Button(ui, 0));
		// Space during the countdown is ignored, and the rail animation still starts.
		Input.Press(KeyCode.Space);
		Program.Run(4.2f);
		Assert.True(ui.mRailsAnim[0].GetComponent<Animation>().isPlaying);
		// Gazing from T0+3.97 to T0+4.97 scores 10, so the reset has a score to clear.
		Program.Run(3.7f);
		Program.Run(1f, ui.mFruitsParent[0].Find("Fruits_0_0"));
		Assert.Equal("10", ui.mScoreText.text);

		// The reset unparents the car and restores its pose, zeroes the score, hides the level and
		// brings back its button. It also stops the rail animation and the car sound.
		Input.Press(KeyCode.Space);
		Program.Run(1f);
		Assert.Null(ui.mCar.transform.parent);
		Assert.Equal(startPosition, ui.mCar.transform.position);
		Assert.Equal(startRotation, ui.mCar.transform.rotation);
		Assert.Equal("0", ui.mScoreText.text);
		Assert.False(ui.mFruitsParent[0].gameObject.activeSelf || ui.mRails[0].activeSelf);
		Assert.True(ui.mLevel_0_Button.activeSelf);
		Assert.False(ui.mRailsAnim[0].GetComponent<Animation>().isPlaying);
		Assert.False(ui.mCar.GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void FAndLToggleTheFPSTextAndTheShadows()
	{
		CommonUIData ui = AtLevelChoice();
		// One press of each key hides the FPS text and turns on hard shadows, and a second press
		// of each flips both back.
		Input.Press(KeyCode.F);
		Input.Press(KeyCode.L);
		Program.Run(0.1f);
		Assert.False(ui.mFPSText.activeSelf);
		Assert.Equal(LightShadows.Hard, ui.mMainLight.shadows);
		Input.Press(KeyCode.F);
		Input.Press(KeyCode.L);
		Program.Run(0.1f);
		Assert.True(ui.mFPSText.activeSelf);
		Assert.Equal(LightShadows.None, ui.mMainLight.shadows);
	}

	[Fact]
	public void WaterTriggersTheUnderwaterEffectAndTheSplash()
	{
		CommonUIData ui = AtLevelChoice();
		Collider water = GameObject.Find("Water").GetComponent<SphereCollider>();
		// A button's collider leaves the effect off; only the water's turns it on, and its exit
		// turns it off. The car entering the water spawns a splash.
		ui.mOVRCamera.SendMessage("OnTriggerEnter", ui.mLevel_0_Button.GetComponent<SphereCollider>());
		Assert.False(ui.mUnderWaterEffect.activeSelf);
		ui.mOVRCamera.SendMessage("OnTriggerEnter", water);
		Assert.True(ui.mUnderWaterEffect.activeSelf);
		ui.mOVRCamera.SendMessage("OnTriggerExit", water);
		Assert.False(ui.mUnderWaterEffect.activeSelf);
		ui.mCar.SendMessage("OnTriggerEnter", water);
		Assert.NotNull(GameObject.Find("WaterSplash(Clone)"));
	}
}
