// Stand-in for Unity audio: no sound; an AudioSource's time runs on (real time) while it plays its clip.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	/// <summary>
	/// There is no loop flag, so playback always ends at the clip's length, and one-shots count
	/// toward isPlaying but never toward time.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		float m_Volume = 1f, m_Time, m_StartedAt, m_OneShotEnd;
		bool m_Playing, m_Paused;

		static float now => Time.realtimeSinceStartup;

		public float volume { get => m_Volume; set => m_Volume = Math.Clamp(value, 0f, 1f); }
		public bool isPlaying { get { Advance(); return m_Playing || now < m_OneShotEnd; } }

		public float time
		{
			get { Advance(); return m_Playing ? m_Time + now - m_StartedAt : m_Time; }
			set { m_Time = value; m_StartedAt = now; }
		}

		void Advance()
		{
			if (m_Playing && (clip == null || m_Time + now - m_StartedAt >= clip.length)) { m_Playing = false; m_Time = 0f; }
		}

		public void Play()
		{
			if (isPlaying) m_Time = 0f;
			m_Playing = clip != null;
			m_Paused = false;
			m_StartedAt = now;
		}

		public void Stop() { m_Playing = m_Paused = false; m_Time = 0f; m_OneShotEnd = 0f; }

		public void Pause()
		{
			if (!m_Playing) return;
			m_Time = time;
			m_Playing = false;
			m_Paused = true;
		}

		public void UnPause()
		{
			if (!m_Paused) return;
			m_Paused = false;
			m_Playing = clip != null;
			m_StartedAt = now;
		}

		public void PlayOneShot(AudioClip clip)
		{
			if (clip != null) m_OneShotEnd = Math.Max(m_OneShotEnd, now + clip.length);
		}
	}
}
