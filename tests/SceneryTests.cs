/*
 * Checks the background objects of the built scenes by running time forward and reading their
 * state. The ocean's texture offsets follow Time.time, and the clouds track the car. The fish
 * steers toward and picks targets near its start, and the projector cycles its frames. Canvas UI
 * actions are logged and handed to the current state.
 */
using Selsalin;
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SceneryTests
{
	[Fact]
	public void OceanScrollsItsTexturesWithTime()
	{
		Program.BuildScenes();
		Program.Run(1.5f);
		Material water = GameObject.Find("Water").GetComponent<Renderer>().material;
		// The main texture scrolls along x at time/100, and the detail map along y at time/80.
		Assert.Equal(new Vector2(Time.time / 100, 0f), water.mainTextureOffset);
		Assert.Equal(new Vector2(0f, Time.time / 80), water.GetTextureOffset("_DetailAlbedoMap"));
	}

	[Fact]
	public void CloudsFollowGodAtTheirOwnHeight()
	{
		CommonUIData ui = Program.BuildScenes();
		Program.Run(0.1f);
		// Clouds take the car's x and z a frame later but keep a height of 80.
		ui.mCar.transform.position = new Vector3(-20, 5, 30);
		Program.Run(0.1f);
		Assert.Equal(new Vector3(-20, 80, 30), GameObject.Find("Clouds").transform.position);
	}

	[Fact]
	public void FishSwimsLevelTowardItsTargetAndABumpKeepsItNearItsStart()
	{
		Program.BuildScenes();
		FishMovements fish = GameObject.Find("Fish").GetComponent<FishMovements>();
		Program.Run(0.1f);
		Vector3 target = new Vector3(105, 10, 100);
		// This collision sets the fish's target to (105, 10, 100), as the next assert shows.
		ContactPoint[] contacts = { new ContactPoint { normal = Vector3.forward }, new ContactPoint { normal = Vector3.right } };
		fish.gameObject.SendMessage("OnCollisionEnter", new Collision { contacts = contacts });
		Assert.Equal(target, fish.rndShift);

		float distance = Vector3.Distance(fish.transform.position, target);
		Program.Run(1f);
		// One second moves the fish about 1 unit nearer, at height 10, facing within 60° of the
		// target. Five seconds later it has a new level target within 5 units of its start.
		Assert.InRange(Vector3.Distance(fish.transform.position, target), distance - 1.01f, distance - 0.99f);
		Assert.Equal(10f, fish.transform.position.y);
		Assert.True(Vector3.Angle(fish.transform.forward, target - fish.transform.position) < 60);
		Program.Run(5f);
		Assert.NotEqual(target, fish.rndShift);
		Assert.Equal(10f, fish.rndShift.y);
		Assert.True(Vector3.Distance(fish.startingPoint, fish.rndShift) <= 5);
	}

	[Fact]
	public void ProjectorShowsItsFramesInTurnAndWraps()
	{
		Program.BuildScenes();
		GameObject caustics = GameObject.Find("Caustics");
		Texture2D[] frames = caustics.GetComponent<AnimatedProjector>().frames;
		Material material = caustics.GetComponent<Projector>().material;
		Program.Run(0.1f);
		Assert.Same(frames[0], material.GetTexture("_ShadowTex"));
		// Each 0.25 s shows the next frame, and after the third the first comes back.
		foreach (int index in new[] { 1, 2, 0 })
		{
			Program.Run(0.25f);
			Assert.Same(frames[index], material.GetTexture("_ShadowTex"));
		}
	}

	[Fact]
	public void ButtonInputLogsAPressAndHandsItToTheCurrentState()
	{
		CommonUIData ui = Program.BuildScenes();
		Program.Run(0.1f);
		StateMachine machine = AppRoot.Instance.StateMachine;
		StartTests.RecordingState state = machine.AddState<StartTests.RecordingState>(null);
		machine.SetState<StartTests.RecordingState>();
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		ui.mGUICanvas.SendMessage("OnUIAction", ui.mLevel_0_Button);
		Console.SetOut(console);
		Assert.Equal("Level_0_Button" + Environment.NewLine, log.ToString());
		// The "none" default of mUiParam makes this null check show that the canvas passed a null
		// parameter.
		Assert.Same(ui.mLevel_0_Button, state.mUiObject);
		Assert.Null(state.mUiParam);
	}
}
