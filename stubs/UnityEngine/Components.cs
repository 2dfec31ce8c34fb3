// Stand-in for the Unity 4 engine: the built-in components and assets the game's scripts call.
// Plain: no renderer, no collision detection, no physics solver; sounds and gizmos print a line.
using System;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Acceleration = 5,
	}

	/// <summary>No gravity and no contacts of its own: forces change velocity at the next fixed step, and each step moves by velocity.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;
		Vector3 acceleration;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => acceleration += mode == ForceMode.Acceleration ? force : force / mass;

		// Away from the centre, fading to nothing at the radius.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
		{
			Vector3 away = transform.position - explosionPosition;
			float distance = away.magnitude;
			if (distance > 0 && distance < explosionRadius)
			{
				AddForce(away / distance * explosionForce * (1 - distance / explosionRadius), mode);
			}
		}

		internal void Step()
		{
			velocity += acceleration * 0.02f;
			acceleration = Vector3.zero;
			transform.position += velocity * 0.02f;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public PhysicMaterial material;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	public class PhysicMaterial : Object
	{
	}

	public struct JointLimits
	{
		public float min, max;
	}

	public class HingeJoint : Component
	{
		public JointLimits limits;
	}

	public class Collision
	{
		internal Collision(GameObject other)
		{
			gameObject = other;
			rigidbody = other.GetComponent<Rigidbody>();
		}

		public GameObject gameObject { get; }
		public Rigidbody rigidbody { get; }
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool playOnAwake = true;
		float playingUntil = -1;

		public bool isPlaying => Time.time < playingUntil;

		public void Play()
		{
			if (clip != null)
			{
				Console.WriteLine("sound " + clip.name + " from " + name);
				playingUntil = Time.time + clip.length;
			}
		}
	}

	public class Material : Object
	{
		public Vector2 mainTextureOffset;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class TrailRenderer : Renderer
	{
	}

	public class Light : Behaviour
	{
	}

	public class ParticleSystem : Component
	{
	}

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 5;

		public static Camera main => Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.tag == "MainCamera");

		/// <summary>Orthographic, in the camera's own frame: orthographicSize is half the view's height.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float width = rect.width * Screen.width, height = rect.height * Screen.height;
			return new Vector3(rect.x * Screen.width + (local.x * height / (orthographicSize * width) + 1) * width / 2, rect.y * Screen.height + (local.y / orthographicSize + 1) * height / 2, local.z);
		}
	}

	public static class Gizmos
	{
		public static Color color;

		public static void DrawWireSphere(Vector3 center, float radius) => Console.WriteLine("gizmo wire sphere at " + center + " radius " + radius + " in " + color);
	}
}
