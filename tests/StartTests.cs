/*
 * Unit tests for app start-up and the state machine. RecordingState and RecordingController only
 * count the calls they receive, so the tests can check which state got which event and when. Tests
 * share static state such as Host, AppRoot.Instance, Input and the console writer. Because of
 * that, the assembly turns off parallel test runs.
 */
using Selsalin;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
	/// <summary>
	/// Counts the trigger events that its state hands on.
	/// </summary>
	public class RecordingController : ControllerBase
	{
		public int mEnters, mExits;

		public override void OnTriggerEnter(GameObject go, Collider other)
		{
			mEnters++;
		}

		public override void OnTriggerExit(GameObject go, Collider other)
		{
			mExits++;
		}
	}

	/// <summary>
	/// Counts its activations, deactivations, updates and UI actions, and registers a controller.
	/// </summary>
	public class RecordingState : StateBase
	{
		public int mActivations, mDeactivations, mUpdates;
		public GameObject mUiObject;
		/// <summary>
		/// A non-null default lets a test tell a null parameter that was passed apart from no call
		/// at all.
		/// </summary>
		public object mUiParam = "none";
		public RecordingController mController = new RecordingController();

		public RecordingState(IStateData data) : base(data)
		{
			mControllers.Add(mController);
		}

		public override void Update()
		{
			mUpdates++;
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
			// Differs from RecordingState only by naming a scene for the state.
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

		// The first splash shows for 4.5 s and the second for another 4.5 s. Then GameState runs
		// in mainScene.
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
	public void StateMachineRunsRequestsInTurnAndOnlyTheActiveStateGetsEvents()
	{
		Host.Reset();
		StateMachine machine = new StateMachine(new GameObject("Root").AddComponent<MonoBehaviour>());
		LoadingState loading = machine.AddState<LoadingState>(null);
		RecordingState recording = machine.AddState<RecordingState>(null);
		// Adding a state type a second time returns the first instance. With no current state, the
		// loading progress reads 1.
		Assert.Same(loading, machine.AddState<LoadingState>(null));
		Assert.Equal(1f, machine.CurrentStateLoadingProgress);

		machine.SetState<LoadingState>();
		machine.SetState<RecordingState>();
		// The two requests are queued, so progress drops to 0. The Update that follows neither
		// activates nor updates the loading state.
		Assert.Equal(0f, machine.CurrentStateLoadingProgress);
		machine.Update();
		Assert.Equal(0, loading.mUpdates);
		Assert.Equal(0, loading.mActivations);
		// One host step runs both requests in turn: the loading state is activated and deactivated
		// once, and the recording state becomes current.
		Host.Step(Program.cFrameTime);
		Assert.Equal(1, loading.mActivations);
		Assert.Equal(1, loading.mDeactivations);
		Assert.Same(recording, machine.CurrentState);

		// Setting the state that is already current activates it again at once, without
		// deactivating it.
		machine.SetState<RecordingState>();
		Assert.Equal(2, recording.mActivations);
		Assert.Equal(0, recording.mDeactivations);
		machine.Update();
		Assert.Equal(1, recording.mUpdates);

		// The active state hands trigger events to its controllers, and here only the exit counter
		// moves.
		recording.OnTriggerExit(null, null);
		Assert.Equal(0, recording.mController.mEnters);
		Assert.Equal(1, recording.mController.mExits);
	}
}
