// Stand-in for the Unity 5 engine's components (UnityEngine): sphere colliders with raycasts and
// trigger enters, the animator with the animation events the host registers, the nav mesh agent,
// audio that records what it played, and the camera.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger;
	}

	// Centred on its object.
	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform => collider.transform;
	}

	public static class Physics
	{
		internal static readonly HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>();

		// The nearest collider on the layers of the mask that the ray enters within the distance;
		// a ray that starts inside a collider does not hit it.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit { distance = maxDistance };
			Vector3 dir = direction.normalized;
			foreach (SphereCollider c in Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0)) {
				Vector3 toCentre = c.transform.position - origin;
				float along = Vector3.Dot(toCentre, dir);
				float outside = Vector3.Dot(toCentre, toCentre) - c.radius * c.radius;
				float gap = along * along - outside;
				if (outside <= 0f || gap < 0f) continue;
				float distance = along - (float)System.Math.Sqrt(gap);
				if (distance < 0f || distance > hitInfo.distance) continue;
				hitInfo = new RaycastHit { collider = c, distance = distance, point = origin + dir * distance };
			}
			return hitInfo.collider != null;
		}

		// Sends OnTriggerEnter to both objects when two colliders, one a trigger, start to overlap.
		internal static void Step()
		{
			List<SphereCollider> all = Colliders();
			List<(SphereCollider, SphereCollider)> now = new List<(SphereCollider, SphereCollider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
					if ((all[i].isTrigger || all[j].isTrigger)
						&& Vector3.Distance(all[i].transform.position, all[j].transform.position) < all[i].radius + all[j].radius)
						now.Add(all[i].GetInstanceID() < all[j].GetInstanceID() ? (all[i], all[j]) : (all[j], all[i]));
			foreach ((SphereCollider a, SphereCollider b) in now.Where(pair => !touching.Contains(pair))) {
				if (a) a.gameObject.Deliver("OnTriggerEnter", b);
				if (b) b.gameObject.Deliver("OnTriggerEnter", a);
			}
			touching.Clear();
			touching.UnionWith(now);
		}

		static List<SphereCollider> Colliders() => Engine.All().SelectMany(t => t.gameObject.components.OfType<SphereCollider>()).ToList();
	}

	public class Animator : Behaviour
	{
		// The host's clips: for each trigger, the animation events (method and argument) and
		// their time after it.
		public Dictionary<string, List<(float time, string method, object value)>> events = new Dictionary<string, List<(float, string, object)>>();
		public readonly List<string> triggers = new List<string>();
		public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		// A new trigger ends the clip that played, and its pending events with it.
		public void SetTrigger(string name)
		{
			triggers.Add(name);
			Engine.timers.RemoveAll(t => t.owner == this);
			if (events.TryGetValue(name, out var clip))
				foreach ((float time, string method, object value) in clip)
					Engine.Schedule(time, 0f, this, null, () => gameObject.SendMessage(method, value));
		}

		public void ResetTrigger(string name) => triggers.Remove(name);
		public void SetBool(string name, bool value) => bools[name] = value;
	}

	// Walks straight to its destination, facing the way it goes.
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float stoppingDistance;
		Vector3? destination;

		public bool hasPath => enabled && destination.HasValue;
		public float remainingDistance => hasPath ? Vector3.Distance(transform.position, destination.Value) : 0f;

		public bool SetDestination(Vector3 target)
		{
			destination = target;
			return true;
		}

		void Update()
		{
			Vector3 way = destination.GetValueOrDefault(transform.position) - transform.position;
			float left = way.magnitude - stoppingDistance;
			if (left <= 0f) return;
			transform.forward = way;
			transform.position += way.normalized * Mathf.Min(speed * Time.deltaTime, left);
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public readonly List<AudioClip> played = new List<AudioClip>();

		public void Play() => played.Add(clip);
		public void PlayOneShot(AudioClip clip, float volumeScale) => played.Add(clip);
	}

	public static class AudioListener
	{
		public static bool pause;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
	}

	public class Mesh : Object { }
}
