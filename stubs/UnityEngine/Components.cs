// Plain stand-in for the Unity engine (UnityEngine): physics bodies and boxes, audio, cameras.
namespace UnityEngine
{
	/// <summary>Moves its object by velocity times deltaTime each frame.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
	}

	public class Collider : Component
	{
		public bool isTrigger;
	}

	/// <summary>An axis-aligned box at its object's world position; rotation and scale are ignored.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal bool Overlaps(BoxCollider other)
		{
			Vector3 d = transform.position + center - (other.transform.position + other.center);
			Vector3 s = (size + other.size) * 0.5f;
			return Mathf.Abs(d.x) < s.x && Mathf.Abs(d.y) < s.y && Mathf.Abs(d.z) < s.z;
		}
	}

	public class Collision
	{
		public Collider collider;
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	/// <summary>Plays until its clip's length has passed in real time; with no clip it stops on the next frame.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;
		private bool playing;
		private int playFrame;
		private float end;

		public bool isPlaying
		{
			get { return playing && (clip == null ? Time.frameCount == playFrame : loop || Time.unscaledTime < end); }
		}

		public void Play()
		{
			playing = true;
			playFrame = Time.frameCount;
			end = Time.unscaledTime + (clip == null ? 0 : clip.length);
		}

		public void Stop() { playing = false; }
	}

	public class Camera : Behaviour
	{
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
	}
}
