// Stand-in for UnityEngine.AudioSource (Unity engine): keeps its clip, pitch, volume and whether it plays; makes no sound.
namespace UnityEngine
{
	public class AudioSource : AudioBehaviour
	{
		private AudioClip m_pClip;
		private float m_fPitch = 1f;
		private float m_fVolume = 1f;
		private bool m_bPlaying;

		public AudioClip clip
		{
			get { return m_pClip; }
			set { m_pClip = value; }
		}

		public float pitch
		{
			get { return m_fPitch; }
			set { m_fPitch = value; }
		}

		public float volume
		{
			get { return m_fVolume; }
			set { m_fVolume = value; }
		}

		// Playing from Play until Stop or Pause (no clip has a length here).
		public bool isPlaying
		{
			get { return m_bPlaying && m_pClip != null; }
		}

		public void Play()
		{
			m_bPlaying = true;
		}

		public void Stop()
		{
			m_bPlaying = false;
		}

		public void Pause()
		{
			m_bPlaying = false;
		}
	}
}
