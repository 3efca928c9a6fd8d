// Stand-in for the Unity engine: physics with sphere colliders, animation, audio, lights and materials, with no renderer or sound device behind them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public static class Physics
	{
		/// <summary>
		/// The nearest active sphere collider that the ray enters within maxDistance; a ray that
		/// starts inside a sphere does not hit it.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float nearest = maxDistance;
			foreach (GameObject go in GameObject.sAll)
			{
				SphereCollider sphere = go.GetComponent<SphereCollider>();
				if (sphere == null || !go.activeInHierarchy)
				{
					continue;
				}
				Vector3 toCentre = go.transform.position - ray.origin;
				float along = Vector3.Dot(toCentre, ray.direction);
				float distance = along - (float)Math.Sqrt(sphere.radius * sphere.radius - Vector3.Dot(toCentre, toCentre) + along * along);
				if (distance >= 0 && distance <= nearest)
				{
					nearest = distance;
					hitInfo.collider = sphere;
				}
			}
			return hitInfo.collider != null;
		}
	}

	public class Collider : Component
	{
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	public class Collision
	{
		public ContactPoint[] contacts;
	}

	public struct ContactPoint
	{
		public Vector3 normal;
	}

	/// <summary>
	/// Plays no keyframes: it only counts as playing from Play until Stop or until length seconds,
	/// set by the host, have passed.
	/// </summary>
	public class Animation : Component
	{
		public float length;
		private float mStartTime;
		private bool mPlaying;

		public bool isPlaying
		{
			get { return mPlaying && Time.time - mStartTime < length; }
		}

		public void Play()
		{
			mPlaying = true;
			mStartTime = Time.time;
		}

		public void Stop()
		{
			mPlaying = false;
		}
	}

	public class Animator : Component
	{
		public float speed = 1;
	}

	public class AudioClip : Object
	{
	}

	/// <summary>
	/// Plays from Play until Stop; there is no sound device.
	/// </summary>
	public class AudioSource : Component
	{
		public AudioClip clip;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
		}
	}

	public enum LightShadows
	{
		None,
		Hard
	}

	public class Light : Component
	{
		public LightShadows shadows;
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class Sprite : Object
	{
	}

	/// <summary>
	/// Holds textures and their offsets by property name; the main texture is "_MainTex".
	/// </summary>
	public class Material
	{
		private const string cMainTextureName = "_MainTex";
		private readonly Dictionary<string, Texture> mTextures = new Dictionary<string, Texture>();
		private readonly Dictionary<string, Vector2> mOffsets = new Dictionary<string, Vector2>();

		public Texture mainTexture
		{
			get { return GetTexture(cMainTextureName); }
			set { SetTexture(cMainTextureName, value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset(cMainTextureName); }
			set { SetTextureOffset(cMainTextureName, value); }
		}

		public void SetTexture(string name, Texture value)
		{
			mTextures[name] = value;
		}

		public Texture GetTexture(string name)
		{
			return mTextures.GetValueOrDefault(name);
		}

		public void SetTextureOffset(string name, Vector2 value)
		{
			mOffsets[name] = value;
		}

		public Vector2 GetTextureOffset(string name)
		{
			return mOffsets.GetValueOrDefault(name);
		}
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Projector : Component
	{
		public Material material = new Material();
	}
}
