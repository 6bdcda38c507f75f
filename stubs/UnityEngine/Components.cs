// Stand-in for the Unity engine (not the engine itself): animation and sound timing, and physics
// with boxes aligned to the axes. Art is blank: a clip is only a name and a length.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class AnimationState
	{
		public float time;
		public float speed = 1;
		internal bool playing;
	}

	/// <summary>Every clip is a blank placeholder 1 s long that plays once.</summary>
	public sealed class Animation : Component
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				// A name with no clip gets a fresh state in this stub, whereas Unity returns null
				// for a clip the Animation lacks.
				if (!states.TryGetValue(name, out AnimationState state))
					states[name] = state = new AnimationState();
				return state;
			}
		}

		/// <summary>Plays the clip from its start and stops the others.</summary>
		public void Play(string name)
		{
			foreach (AnimationState state in states.Values)
				state.playing = false;
			this[name].time = 0;
			this[name].playing = true;
		}

		public bool IsPlaying(string name) => states.TryGetValue(name, out AnimationState state) && state.playing;

		internal IEnumerable<string> Playing => states.Where(s => s.Value.playing).Select(s => s.Key);

		internal override void Tick(float deltaTime)
		{
			foreach (AnimationState state in states.Values)
				if (state.playing && (state.time += deltaTime * state.speed) >= 1 - 1e-4f)
					state.playing = false;
		}
	}

	public sealed class AudioClip : Object
	{
		internal readonly float length;

		public AudioClip(string name, float length = 1)
		{
			this.name = name;
			this.length = length;
		}
	}

	public sealed class AudioSource : Component
	{
		public AudioClip clip;
		public float pitch = 1;
		float played;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
			played = 0;
		}

		internal override void Tick(float deltaTime)
		{
			if (isPlaying && (played += deltaTime) >= clip.length - 1e-4f)
				isPlaying = false;
		}
	}

	public class Collider : Component { }

	/// <summary>A box aligned to the axes round transform.position + center.</summary>
	public sealed class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public bool isTrigger;

		internal Vector3 Min => transform.position + center - size / 2;
		internal Vector3 Max => transform.position + center + size / 2;
	}

	/// <summary>Feet at transform.position; the body is 0.5 round them and 2 high.</summary>
	public sealed class CharacterController : Collider
	{
		[NonSerialized] List<BoxCollider> touching = new List<BoxCollider>();

		public void Move(Vector3 motion)
		{
			Vector3 from = transform.position, to = from + motion;
			// Only the top of a solid box stops a downward move here, whereas Unity's controller
			// is also stopped by walls.
			if (motion.y < 0)
				foreach (BoxCollider box in Physics.Boxes(false))
					if (to.x >= box.Min.x && to.x <= box.Max.x && to.z >= box.Min.z && to.z <= box.Max.z && from.y >= box.Max.y - 1e-4f && to.y < box.Max.y)
						to.y = box.Max.y;
			transform.position = to;

			List<BoxCollider> now = Physics.Boxes(true).Where(box => box.go != go
				&& box.Min.x < to.x + 0.5f && box.Max.x > to.x - 0.5f && box.Min.y < to.y + 2 && box.Max.y > to.y
				&& box.Min.z < to.z + 0.5f && box.Max.z > to.z - 0.5f).ToList();
			List<BoxCollider> entered = now.Except(touching).ToList(), left = touching.Except(now).Where(box => box.go.Live).ToList();
			touching = now;
			foreach (BoxCollider box in entered)
				Touch(box, "OnTriggerEnter");
			foreach (BoxCollider box in left)
				Touch(box, "OnTriggerExit");
		}

		void Touch(BoxCollider trigger, string message)
		{
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
				Engine.Send(b, message, trigger);
			foreach (MonoBehaviour b in trigger.go.components.OfType<MonoBehaviour>().ToList())
				Engine.Send(b, message, this);
		}
	}

	/// <summary>Falls under gravity.</summary>
	public sealed class Rigidbody : Component
	{
		float fallSpeed;

		internal override void Tick(float deltaTime)
		{
			// Unlike Unity's body, this one never collides, so it falls without end.
			fallSpeed += 9.81f * deltaTime;
			transform.position -= Vector3.up * (fallSpeed * deltaTime);
		}
	}

	public struct RaycastHit
	{
		public Vector3 normal;
	}

	public static class Physics
	{
		internal static List<BoxCollider> Boxes(bool triggers) =>
			Engine.Objects.SelectMany(go => go.components.OfType<BoxCollider>()).Where(box => box.isTrigger == triggers).ToList();

		/// <summary>Hits the nearest solid box that the ray does not start inside, within maxDistance.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			bool hit = false;
			float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
			float length = direction.magnitude;
			foreach (BoxCollider box in Boxes(false))
			{
				float[] min = { box.Min.x, box.Min.y, box.Min.z }, max = { box.Max.x, box.Max.y, box.Max.z };
				float near = 0, far = maxDistance;
				int face = -1;
				for (int i = 0; i < 3; i++)
				{
					float step = d[i] / length;
					if (Math.Abs(step) < 1e-8f)
					{
						if (o[i] < min[i] || o[i] > max[i])
							far = -1;
						continue;
					}
					float t1 = (min[i] - o[i]) / step, t2 = (max[i] - o[i]) / step;
					if (Math.Min(t1, t2) > near)
					{
						near = Math.Min(t1, t2);
						face = i;
					}
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (face < 0 || near > far)
					continue;
				float[] normal = new float[3];
				normal[face] = d[face] > 0 ? -1 : 1;
				hitInfo.normal = new Vector3(normal[0], normal[1], normal[2]);
				maxDistance = near;
				hit = true;
			}
			return hit;
		}
	}
}
