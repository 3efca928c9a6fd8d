// Stand-in for the Unity engine: the host's frame loop, time, keys, scene loads and coroutine yields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Plays the engine's part: the example and the tests call Step for each frame.
	/// </summary>
	public static class Host
	{
		private class Routine
		{
			public IEnumerator mBody;
			public int mFrame;
			public float mUntil;
			public AsyncOperation mLoad;
			public bool mEndOfFrame;
		}

		private static readonly List<Routine> sRoutines = new List<Routine>();
		private static int sFrame;
		private static double sTime;
		private static bool sInEndOfFrame;

		/// <summary>
		/// One frame: advances the time, finishes a scene load, calls Start then Update on the
		/// behaviours active in the hierarchy, resumes the due coroutines and clears the pressed keys.
		/// </summary>
		public static void Step(float deltaTime)
		{
			sFrame++;
			sTime += deltaTime;
			Time.time = (float)sTime;
			Time.deltaTime = deltaTime;
			Application.FinishLoad();

			List<MonoBehaviour> behaviours = GameObject.sAll.Where(go => go.activeInHierarchy).SelectMany(go => go.Behaviours).ToList();
			foreach (MonoBehaviour behaviour in behaviours.Where(behaviour => !behaviour.mStarted))
			{
				behaviour.mStarted = true;
				behaviour.Send("Start", null);
			}
			foreach (MonoBehaviour behaviour in behaviours)
			{
				if (behaviour.gameObject.activeInHierarchy)
				{
					behaviour.Send("Update", null);
				}
			}

			Resume(false);
			Resume(true);
			Input.Clear();
		}

		/// <summary>
		/// Empties the world: objects, coroutines, time, keys and the loaded scene.
		/// </summary>
		public static void Reset()
		{
			GameObject.sAll.Clear();
			sRoutines.Clear();
			sFrame = 0;
			sTime = 0;
			Time.time = 0;
			Time.deltaTime = 0;
			Input.Clear();
			Application.Reset();
		}

		internal static void Run(IEnumerator body)
		{
			Advance(new Routine { mBody = body });
		}

		private static void Advance(Routine routine)
		{
			if (!routine.mBody.MoveNext())
			{
				return;
			}
			object wait = routine.mBody.Current;
			routine.mFrame = sFrame + 1;
			routine.mUntil = wait is WaitForSeconds ? Time.time + ((WaitForSeconds)wait).mSeconds : 0;
			routine.mLoad = wait as AsyncOperation;
			routine.mEndOfFrame = wait is WaitForEndOfFrame;
			if (routine.mEndOfFrame && !sInEndOfFrame)
			{
				routine.mFrame = sFrame;
			}
			sRoutines.Add(routine);
		}

		private static void Resume(bool endOfFrame)
		{
			sInEndOfFrame = endOfFrame;
			foreach (Routine routine in sRoutines.ToList())
			{
				if (routine.mEndOfFrame == endOfFrame && routine.mFrame <= sFrame && Time.time >= routine.mUntil && (routine.mLoad == null || routine.mLoad.isDone))
				{
					sRoutines.Remove(routine);
					Advance(routine);
				}
			}
			sInEndOfFrame = false;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public enum KeyCode
	{
		Space,
		F,
		L
	}

	public static class Input
	{
		private static readonly HashSet<KeyCode> sPressed = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key)
		{
			return sPressed.Contains(key);
		}

		/// <summary>
		/// The host presses the key for the next frame.
		/// </summary>
		public static void Press(KeyCode key)
		{
			sPressed.Add(key);
		}

		internal static void Clear()
		{
			sPressed.Clear();
		}
	}

	/// <summary>
	/// The host builds every scene's objects itself, so a load only names the scene; nothing is
	/// unloaded.
	/// </summary>
	public static class Application
	{
		private static AsyncOperation sLoading;

		public static string loadedLevelName { get; private set; } = string.Empty;

		public static AsyncOperation LoadLevelAsync(string name)
		{
			sLoading = new AsyncOperation { mSceneName = name };
			return sLoading;
		}

		internal static void FinishLoad()
		{
			if (sLoading != null)
			{
				loadedLevelName = sLoading.mSceneName;
				sLoading.isDone = true;
				sLoading = null;
			}
		}

		internal static void Reset()
		{
			sLoading = null;
			loadedLevelName = string.Empty;
		}
	}

	/// <summary>
	/// A scene load, done on the frame after it starts.
	/// </summary>
	public class AsyncOperation
	{
		internal string mSceneName;

		public bool isDone { get; internal set; }

		public float progress
		{
			get { return isDone ? 1f : 0f; }
		}
	}

	public class WaitForSeconds
	{
		internal readonly float mSeconds;

		public WaitForSeconds(float seconds)
		{
			mSeconds = seconds;
		}
	}

	public class WaitForEndOfFrame
	{
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}
}
