// Stand-in for the Unity engine: objects, components and behaviours, with no scene files behind them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	public class Object
	{
		public virtual string name { get; set; }

		/// <summary>
		/// A new, empty GameObject "name(Clone)" at the pose; components and children are not copied.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject clone = new GameObject(original.name + "(Clone)");
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return clone;
		}

		/// <summary>
		/// The components of that type on the active objects, one an object.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Component
		{
			return GameObject.sAll.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<T>()).Where(component => component != null).ToArray();
		}

		public static void Destroy(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null)
			{
				go.Remove();
			}
		}
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> sAll = new List<GameObject>();
		private readonly List<Component> mComponents = new List<Component>();
		private bool mActiveSelf = true;
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			sAll.Add(this);
		}

		public Transform transform { get; private set; }

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return mActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get { return mActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			mActiveSelf = value;
		}

		public T GetComponent<T>()
		{
			return mComponents.OfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// Adds the component, and calls a behaviour's Awake at once.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			mComponents.Add(component);
			(component as MonoBehaviour)?.Send("Awake", null);
			return component;
		}

		/// <summary>
		/// The first active object of that name.
		/// </summary>
		public static GameObject Find(string name)
		{
			return sAll.Find(go => go.name == name && go.activeInHierarchy);
		}

		/// <summary>
		/// Calls the named method, public or private, on each behaviour of the object.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (MonoBehaviour behaviour in mComponents.OfType<MonoBehaviour>().ToList())
			{
				behaviour.Send(methodName, value);
			}
		}

		internal IEnumerable<MonoBehaviour> Behaviours
		{
			get { return mComponents.OfType<MonoBehaviour>(); }
		}

		internal void Remove()
		{
			transform.parent = null;
			foreach (Transform child in transform)
			{
				child.gameObject.Remove();
			}
			sAll.Remove(this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public string tag
		{
			get { return gameObject.tag; }
		}

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool mStarted;

		/// <summary>
		/// Runs the routine to its first yield at once, then on as the host's frames make it due.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			Host.Run(routine);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			StartCoroutine(Repeat(methodName, time, repeatRate));
		}

		private IEnumerator Repeat(string methodName, float time, float repeatRate)
		{
			for (float next = Time.time + time; ; next += repeatRate)
			{
				while (Time.time < next)
				{
					yield return null;
				}
				Send(methodName, null);
			}
		}

		/// <summary>
		/// Calls a message method found by name, as the engine does; a missing one is skipped.
		/// </summary>
		internal void Send(string methodName, object value)
		{
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null)
			{
				object[] arguments = method.GetParameters().Length == 0 ? null : new[] { value };
				method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, arguments, null);
			}
		}
	}
}
