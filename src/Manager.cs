using UnityEngine;

// Singleton base of the game's managers: the instance registers itself in Awake; Get() finds it otherwise.
public class Manager<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T m_instance;

	public static T Get()
	{
		if (m_instance == null)
		{
			m_instance = Object.FindObjectOfType<T>();
		}
		return m_instance;
	}

	protected void Awake()
	{
		if (m_instance == null)
		{
			m_instance = this as T;
		}
	}
}
