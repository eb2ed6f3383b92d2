// Stand-in for UnityEngine.ParticleSystem (Unity engine): keeps whether it plays and emits and its start size; simulates no particles.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		private bool m_bPlaying;
		private bool m_bEnableEmission = true;
		private float m_fStartSize = 1f;

		public bool isPlaying
		{
			get { return m_bPlaying; }
		}

		public bool enableEmission
		{
			get { return m_bEnableEmission; }
			set { m_bEnableEmission = value; }
		}

		public float startSize
		{
			get { return m_fStartSize; }
			set { m_fStartSize = value; }
		}

		public void Play()
		{
			Play(true);
		}

		// withChildren: the particle systems of the children too, as in Unity.
		public void Play(bool withChildren)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				// Stays true until Stop; a Unity system that does not loop stops on its own.
				system.m_bPlaying = true;
			}
		}

		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				system.m_bPlaying = false;
			}
		}

		// Removes the emitted particles: there are none to remove here.
		public void Clear()
		{
		}

		private ParticleSystem[] Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
		}
	}
}
