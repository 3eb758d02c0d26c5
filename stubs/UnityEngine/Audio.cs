// Stand-in for the Unity engine (not Unity itself): AudioClip and AudioSource (no sound is made; playback is timed only).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		float m_Length = 1f;

		public AudioClip() { }

		// seconds; placeholders last one second
		public float length { get { return m_Length; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;

		bool m_Playing;
		bool m_Paused;
		float m_StartTime;      // unscaled time at which position 0 plays
		float m_PausedPosition;
		float m_OneShotEnd = float.NegativeInfinity;

		static float Now { get { return Time.unscaledTime; } }
		float ClipLength { get { return clip != null ? clip.length : 0f; } }

		// true from Play until Stop/Pause or, when not looping, until the clip's length has passed
		public bool isPlaying
		{
			get
			{
				if (m_Paused) return false;
				if (Now < m_OneShotEnd) return true;
				if (!m_Playing || clip == null) return false;
				return loop || Now - m_StartTime < ClipLength;
			}
		}

		// playback position in seconds
		public float time
		{
			get
			{
				if (m_Paused) return m_PausedPosition;
				if (!m_Playing || clip == null) return 0f;
				float t = Now - m_StartTime;
				if (t < 0f) return 0f;
				float len = ClipLength;
				if (len <= 0f) return 0f;
				return loop ? t % len : Mathf.Min(t, len);
			}
		}

		public void Play() { PlayDelayed(0f); }

		public void PlayDelayed(float delay)
		{
			m_Playing = true;
			m_Paused = false;
			m_StartTime = Now + delay;
		}

		public void PlayOneShot(AudioClip clip)
		{
			if (clip == null) return;
			m_OneShotEnd = Mathf.Max(m_OneShotEnd, Now + clip.length);
		}

		public void Stop()
		{
			m_Playing = false;
			m_Paused = false;
			m_OneShotEnd = float.NegativeInfinity;
		}

		public void Pause()
		{
			if (!m_Playing || m_Paused) return;
			m_PausedPosition = time;
			m_Paused = true;
		}

		public void UnPause()
		{
			if (!m_Paused) return;
			m_Paused = false;
			m_StartTime = Now - m_PausedPosition;
		}
	}
}
