// Stand-in for UnityEngine.AnimatorStateInfo (Unity engine): the name hashes and normalized time of an Animator state.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		private int m_iFullPathHash;
		private int m_iShortNameHash;
		private float m_fNormalizedTime;
		private float m_fLength;
		private bool m_bLoop;

		internal AnimatorStateInfo(int fullPathHash, int shortNameHash, float normalizedTime, float length, bool loop)
		{
			m_iFullPathHash = fullPathHash;
			m_iShortNameHash = shortNameHash;
			m_fNormalizedTime = normalizedTime;
			m_fLength = length;
			m_bLoop = loop;
		}

		// Hash of "Base Layer.<state name>", as Animator.StringToHash gives it.
		public int nameHash { get { return m_iFullPathHash; } }
		public int fullPathHash { get { return m_iFullPathHash; } }
		public int shortNameHash { get { return m_iShortNameHash; } }
		public float normalizedTime { get { return m_fNormalizedTime; } }
		public float length { get { return m_fLength; } }
		public bool loop { get { return m_bLoop; } }

		public bool IsName(string name)
		{
			int hash = Animator.StringToHash(name);
			return hash == m_iFullPathHash || hash == m_iShortNameHash;
		}
	}
}
