using Selsalin;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
	/// <summary>
	/// Counts its activations, deactivations and UI actions.
	/// </summary>
	public class RecordingState : StateBase
	{
		public int mActivations, mDeactivations;
		public GameObject mUiObject;
		public object mUiParam = "none";

		public RecordingState(IStateData data) : base(data)
		{
		}

		protected override void OnActivate()
		{
			mActivations++;
		}

		protected override void OnDeactivate()
		{
			mDeactivations++;
		}

		public override bool OnUiAction(GameObject go, object param)
		{
			mUiObject = go;
			mUiParam = param;
			return true;
		}
	}

	public class LoadingState : RecordingState
	{
		public LoadingState(IStateData data) : base(data)
		{
			mStateSceneName = "loadingScene";
		}
	}

	[Fact]
	public void AppRootShowsBothSplashesThenStartsTheGameInTheMainScene()
	{
		Program.BuildScenes();
		Transform splashRoot = GameObject.Find("SplashRoot").transform;
		GameObject quads5D = splashRoot.Find("5DQuads").gameObject;
		GameObject quadsSelsalin = splashRoot.Find("SelsalinQuads").gameObject;

		Program.Run(0.1f);
		Assert.True(quads5D.activeSelf);
		Assert.False(quadsSelsalin.activeSelf);
		Program.Run(4.5f);
		Assert.False(quads5D.activeSelf);
		Assert.True(quadsSelsalin.activeSelf);
		Assert.IsType<SplashState>(AppRoot.Instance.StateMachine.CurrentState);
		Program.Run(4.5f);
		Assert.False(quadsSelsalin.activeSelf);
		Assert.IsType<GameState>(AppRoot.Instance.StateMachine.CurrentState);
		Assert.Equal("mainScene", Application.loadedLevelName);
	}

	[Fact]
	public void StateMachineRunsRequestsInTurnAndReactivatesTheCurrentState()
	{
		Host.Reset();
		StateMachine machine = new StateMachine(new GameObject("Root").AddComponent<MonoBehaviour>());
		LoadingState loading = machine.AddState<LoadingState>(null);
		RecordingState recording = machine.AddState<RecordingState>(null);
		Assert.Same(loading, machine.AddState<LoadingState>(null));
		Assert.Equal(1f, machine.CurrentStateLoadingProgress);

		machine.SetState<LoadingState>();
		machine.SetState<RecordingState>();
		Assert.Equal(0f, machine.CurrentStateLoadingProgress);
		Assert.Equal(0, loading.mActivations);
		Host.Step(Program.cFrameTime);
		Assert.Equal(1, loading.mActivations);
		Assert.Equal(1, loading.mDeactivations);
		Assert.Same(recording, machine.CurrentState);

		machine.SetState<RecordingState>();
		Assert.Equal(2, recording.mActivations);
		Assert.Equal(0, recording.mDeactivations);
	}
}
