// Stand-in for the Unity engine (built-in components and assets): rigidbody, colliders, renderers, camera, audio, animator, textures.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public float mass { get; set; } = 1f;

		// A force over the fixed step.
		public void AddForce(Vector3 force)
		{
			// Velocity changes at once here, whereas Unity applies the force during the next
			// physics step.
			velocity += force * (Time.fixedDeltaTime / mass);
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public Bounds bounds => this is BoxCollider b ? Box(transform, b.center, b.size) : Box(transform, Vector3.zero, Vector3.one);

		internal static Bounds Box(Transform transform, Vector3 center, Vector3 size)
		{
			Vector3 min = Vector3.one * float.MaxValue, max = -min;
			for (int i = 0; i < 8; i++)
			{
				Vector3 p = transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1)));
				min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
				max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
			}
			return new Bounds((min + max) * 0.5f, max - min);
		}

		internal Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class WheelCollider : Collider { }

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
	}

	public class Collision
	{
		internal Rigidbody body;
		public Collider collider { get; internal set; }
		public GameObject gameObject => body ? body.gameObject : collider.gameObject;
		public ContactPoint[] contacts { get; internal set; }
	}

	public class Renderer : Component
	{
		Material mat;

		public bool enabled { get; set; } = true;
		public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
		/// <summary>
		/// This is always a unit cube around the transform here, unlike Unity, which takes the
		/// bounds of the rendered mesh.
		/// </summary>
		public Bounds bounds => Collider.Box(transform, Vector3.zero, Vector3.one);
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		public void SetPosition(int index, Vector3 position) { }
		public void SetWidth(float start, float end) { }
	}

	public sealed class MeshFilter : Component
	{
		Mesh m;

		public Mesh mesh { get { return m ?? (m = new Mesh()); } set { m = value; } }
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Color[] colors { get; set; } = new Color[0];
	}

	public class Material : Object
	{
		public Color color { get; set; } = Color.white;
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		/// <summary>
		/// The size is ignored here, while Unity creates a texture of that width and height.
		/// </summary>
		public Texture2D(int width, int height) { }
	}

	public sealed class AudioClip : Object { }

	public sealed class AudioSource : Behaviour
	{
		public float volume { get; set; } = 1f;
		public AudioClip clip { get; set; }
		/// <summary>
		/// Nothing sounds in this stub: Play and Stop do nothing and PlayOneShot only logs the
		/// clip's name.
		/// </summary>
		public void Play() { }
		public void Stop() { }
		public void PlayOneShot(AudioClip clip) => Debug.Log("PlayOneShot " + (clip ? clip.name : "null"));
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	public struct AnimatorStateInfo
	{
		internal string name;
		public bool IsName(string name) => this.name == name;
	}

	public class Animator : Behaviour
	{
		[NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void SetBool(string name, bool value) => parameters[name] = value;
		public void SetFloat(string name, float value) => parameters[name] = value;
		public float GetFloat(string name) => parameters.TryGetValue(name, out object v) && v is float f ? f : 0f;
		/// <summary>
		/// This always reports "Idle" here, unlike Unity, which reports the controller's current
		/// state on that layer.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { name = "Idle" };
	}

	public sealed class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float aspect => (float)Screen.width / Screen.height;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
					foreach (Camera c in go.GetComponents<Camera>())
						if (c.enabled)
							return c;
				return null;
			}
		}

		internal float TanY => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);

		public Ray ScreenPointToRay(Vector3 pos)
		{
			float ty = TanY;
			Vector3 local = new Vector3((pos.x / Screen.width * 2 - 1) * ty * aspect, (pos.y / Screen.height * 2 - 1) * ty, 1f);
			Quaternion r = transform.rotation;
			return new Ray(transform.position + r * (local * nearClipPlane), r * local);
		}
	}
}
