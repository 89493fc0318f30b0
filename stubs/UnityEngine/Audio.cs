// Stands in for the engine's audio: clips carry a length and sources keep what is set on them; nothing
// is heard.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; }
	}

	/// <summary>
	/// Plays nothing, but counts as playing for the clip's length (for ever when looping).
	/// </summary>
	public class AudioSource : Behaviour
	{
		private float _startedAt = float.NaN;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool bypassEffects { get; set; }
		public bool bypassReverbZones { get; set; }

		public bool isPlaying
		{
			get
			{
				if (float.IsNaN(_startedAt) || clip == null)
					return false;
				return loop || Time.time < _startedAt + clip.length;
			}
		}

		public void Play()
		{
			_startedAt = Time.time;
		}

		public void PlayDelayed(float delay)
		{
			_startedAt = Time.time + delay;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}

		public void Stop()
		{
			_startedAt = float.NaN;
		}
	}
}
