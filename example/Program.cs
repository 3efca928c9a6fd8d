using Selsalin;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Reflection;

/// <summary>
/// The host's part: builds in code what the scenes would hold, then steps frames at 60 a second
/// with scripted gaze and keys, and prints what happens.
/// </summary>
public static class Program
{
	public const float cFrameTime = 1f / 60f;
	/// <summary>
	/// The rail clips carry the car this many units a second, for cRideTime seconds.
	/// </summary>
	public const float cRailSpeed = 10f;
	public const float cRideTime = 15f;

	private static CommonUIData sUIData;
	private static string[] sShownTexts = new string[3];

	/// <summary>
	/// Empties the world, then builds the boot object, the splash scene and the main scene.
	/// </summary>
	public static CommonUIData BuildScenes()
	{
		Host.Reset();
		new GameObject("Boot").AddComponent<AppRoot>();
		GameObject splashRoot = new GameObject("SplashRoot");
		SplashSceneView view = splashRoot.AddComponent<SplashSceneView>();
		Load(view, "_splash5DQuads", Make("5DQuads", Vector3.zero, splashRoot).transform);
		Load(view, "_splashSelsalinQuads", Make("SelsalinQuads", Vector3.zero, splashRoot).transform);

		// The car, "God", is what the player rides with; it faces -z, and the items lie 20 units
		// beside its path, out of view while looking ahead.
		Vector3 start = new Vector3(170, 31.65f, 445);
		Vector3 eye = start + Vector3.up;
		CommonUIData ui = new CommonUIData();
		ui.mCar = Make("God", start, null);
		ui.mCar.transform.eulerAngles = new Vector3(0, -180, 0);
		foreach (string part in new[] { "Body", "FrontWheels", "RearWheels" })
		{
			Make(part, start, ui.mCar).AddComponent<MeshRenderer>();
		}
		ui.mOVRCamera = Make("OVRCameraRig", eye, ui.mCar);
		ui.mCenterEyeAnchor = Make("CenterEyeAnchor", eye, ui.mOVRCamera).transform;
		foreach (GameObject rider in new[] { ui.mCar, ui.mOVRCamera })
		{
			rider.AddComponent<AudioSource>();
			rider.AddComponent<TriggerInput>();
		}

		GameObject[] buttons = MakeThree(i => Make("Level_" + i + "_Button", new Vector3(160 + 10 * i, 40, 425), null));
		ui.mLevel_0_Button = buttons[0];
		ui.mLevel_1_Button = buttons[1];
		ui.mLevel_2_Button = buttons[2];
		ui.mButtonAnimator = MakeThree(i => buttons[i].AddComponent<Animator>());
		foreach (GameObject button in buttons)
		{
			button.AddComponent<SphereCollider>().radius = 2;
		}
		ui.mRails = MakeThree(i => Make("Rail_" + i, start, null));
		ui.mRailsAnim = MakeThree(i => Make("RailAnim_" + i, start, null));
		foreach (GameObject rail in ui.mRailsAnim)
		{
			rail.transform.eulerAngles = new Vector3(0, -180, 0);
			rail.AddComponent<Animation>().length = cRideTime;
			Make("AutoHolder", start, Make("auto", start, rail));
		}
		ui.mFruitsParent = MakeThree(i => Group("Fruits_" + i, "Fruits", new Vector3(150, eye.y, 385), new Vector3(150, eye.y, 355)));
		ui.mCansParent = MakeThree(i => Group("Cans_" + i, "Cans", new Vector3(190, eye.y, 325)));
		ui.mVFXParent = MakeThree(i => Group("VFX_" + i, "Untagged", new Vector3(170, eye.y, 385)));
		ui.mLogosParent = MakeThree(i => Group("Logos_" + i, "Untagged", new Vector3(170, 50, 300)));
		ui.mCansParticle = MakeThree(i => Make("CansParticle_" + i, buttons[i].transform.position, null));
		ui.mDestroyCollectableParticle = MakeThree(i => Prefab("CollectParticle_" + i));
		ui.mEndScreenFruitPrefab = MakeThree(i => Prefab("EndScreenFruit_" + i));
		ui.mEndScreenFruitPoints = MakeThree(i => Make("EndScreenPoint_" + i, new Vector3(i, 100, 0), null).transform);
		ui.mCarTextures = MakeThree(i => new Texture2D { name = "CarTexture_" + i });
		ui.mEndScreenSprites = MakeThree(i => new Sprite { name = "EndScreen_" + i });
		ui.mUnderWaterEffect = Make("UnderWaterEffect", eye, ui.mOVRCamera);
		ui.mUnderWaterEffect.SetActive(false);
		ui.mWaterSplashPrefab = Prefab("WaterSplash");

		ui.mSelectLevel_sound = new AudioClip { name = "SelectLevel" };
		ui.mSelectingLevel_sound = new AudioClip { name = "SelectingLevel" };
		ui.mPickUpFruit_sound = new AudioClip { name = "PickUpFruit" };
		ui.mPickUpCan_sound = new AudioClip { name = "PickUpCan" };
		ui.mCarRide_sound = new AudioClip { name = "CarRide" };
		ui.mMainLight = Make("MainLight", new Vector3(0, 200, 0), null).AddComponent<Light>();
		ui.mGUICanvas = Make("GUICanvas", eye, null);
		ui.mFPSText = Make("FPSText", eye, null);
		ui.mCountText = Make("CountText", eye, null).AddComponent<Text>();
		ui.mScoreText = Make("ScoreText", eye, null).AddComponent<Text>();
		ui.mEndScore = Make("EndScore", eye, null).AddComponent<Text>();
		ui.mEndScreen = Make("EndScreen", eye, null).AddComponent<Image>();
		ui.mEndScreen.gameObject.SetActive(false);
		ui.mBankOVGCameraLogoImage = Make("CameraLogo", eye, null).AddComponent<Image>();

		// The water lies behind the car, out of the buttons' line of sight.
		GameObject water = Make("Water", new Vector3(170, 0, 600), null);
		water.tag = "Water";
		water.AddComponent<SphereCollider>().radius = 5;
		water.AddComponent<WaterLevelManager>();
		water.AddComponent<MeshRenderer>();
		water.AddComponent<oceanScript>();

		Make("Clouds", new Vector3(0, 80, 0), null).AddComponent<SurroundClouds>();
		Make("Fish", new Vector3(100, 10, 100), null).AddComponent<FishMovements>().maxDist = 5;
		GameObject caustics = Make("Caustics", new Vector3(170, 50, 400), null);
		caustics.AddComponent<Projector>();
		AnimatedProjector projector = caustics.AddComponent<AnimatedProjector>();
		projector.frames = MakeThree(i => new Texture2D { name = "Caustics_" + i });
		projector.fps = 4;
		ui.mGUICanvas.AddComponent<ButtonInput>();

		Load(new GameObject("SceneUIData").AddComponent<SceneUIData>(), "_commonUIData", ui);
		sUIData = ui;
		sShownTexts = new string[3];
		return ui;
	}

	/// <summary>
	/// Steps frames for the given seconds. Each frame the eye looks at the target, or straight
	/// ahead without one, and a playing rail clip carries its "auto" forward.
	/// </summary>
	public static void Run(float seconds, Transform lookAt = null)
	{
		for (int frame = 0; frame < Math.Round(seconds / cFrameTime); frame++)
		{
			Transform eye = sUIData.mCenterEyeAnchor;
			eye.localRotation = Quaternion.identity;
			if (lookAt != null)
			{
				eye.rotation = Quaternion.LookRotation(lookAt.position - eye.position);
			}
			Host.Step(cFrameTime);
			foreach (GameObject rail in sUIData.mRailsAnim.Where(rail => rail.GetComponent<Animation>().isPlaying))
			{
				rail.transform.Find("auto").localPosition += Vector3.forward * (cRailSpeed * cFrameTime);
			}
			Text[] texts = { sUIData.mCountText, sUIData.mScoreText, sUIData.mEndScore };
			for (int i = 0; i < texts.Length; i++)
			{
				if (texts[i].text != sShownTexts[i])
				{
					sShownTexts[i] = texts[i].text;
					Console.WriteLine(string.Format("{0:F2}s {1}: {2}", Time.time, texts[i].name, sShownTexts[i]));
				}
			}
		}
	}

	public static void Main()
	{
		CommonUIData ui = BuildScenes();
		// The splash, then the main scene, whose level choice opens 2 s after GameState starts.
		Run(11.2f);
		// A brief look at the second button, then three steady seconds at the first.
		Run(1f, ui.mLevel_1_Button.transform);
		Run(3.2f, ui.mLevel_0_Button.transform);
		// The countdown; the ride then passes a fruit, a second fruit and a can beside the rail.
		Run(4.2f);
		Run(3.7f);
		Run(1f, ui.mFruitsParent[0].Find("Fruits_0_0"));
		Run(1.9f);
		Run(0.2f, ui.mFruitsParent[0].Find("Fruits_0_1"));
		Run(2.9f);
		Run(1f, ui.mCansParent[0].Find("Cans_0_0"));
		// The end screen, then back to the level choice.
		Run(8f);
		Input.Press(KeyCode.Space);
		Run(1f);
		// A press on the GUI canvas and a bump against the fish, as the engine would send them.
		ui.mGUICanvas.SendMessage("OnUIAction", ui.mLevel_0_Button);
		GameObject.Find("Fish").SendMessage("OnCollisionEnter", new Collision { contacts = new[] { new ContactPoint { normal = Vector3.right } } });
		Run(1f);
	}

	/// <summary>
	/// Three of a kind: one a level, or the end screen's points and the caustics' frames.
	/// </summary>
	private static T[] MakeThree<T>(Func<int, T> make)
	{
		return new[] { 0, 1, 2 }.Select(make).ToArray();
	}

	private static GameObject Make(string name, Vector3 position, GameObject parent)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		go.transform.parent = parent == null ? null : parent.transform;
		return go;
	}

	private static GameObject Prefab(string name)
	{
		GameObject prefab = new GameObject(name);
		prefab.SetActive(false);
		return prefab;
	}

	private static Transform Group(string name, string tag, params Vector3[] positions)
	{
		GameObject group = new GameObject(name);
		for (int i = 0; i < positions.Length; i++)
		{
			Make(name + "_" + i, positions[i], group).tag = tag;
		}
		return group.transform;
	}

	/// <summary>
	/// Sets a private serialized field, as Unity's scene loader would.
	/// </summary>
	private static void Load(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}
}
