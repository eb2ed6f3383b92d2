/*
 * Plays a random wing clip through the child AudioSource when EposWingSound runs.
 */
using UnityEngine;

public class EposWings : MonoBehaviour
{
	public AudioClip[] wingClips;

	protected AudioSource audioSource;

	public static int GetBehaviourID()
	{
		return -885256737;
	}

	private void EposWingSound()
	{
		// The modulo keeps the index in range; an empty array throws on division by zero.
		int clipIndex = UnityEngine.Random.Range(0, 10000) % wingClips.Length;
		audioSource.clip = wingClips[clipIndex];
		GameAudioManager.Instance.Play3DSound(audioSource);
	}

	private void Awake()
	{
		audioSource = GetComponentInChildren<AudioSource>();
	}
}
