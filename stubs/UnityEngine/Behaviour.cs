// Stand-in for UnityEngine.Behaviour (Unity engine): a component that can be enabled and disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled != value)
				{
					m_enabled = value;
					OnEnabledChanged();
				}
			}
		}

		public bool isActiveAndEnabled { get { return m_enabled && m_gameObject.m_aih; } }

		internal virtual void OnEnabledChanged() { }
	}
}
