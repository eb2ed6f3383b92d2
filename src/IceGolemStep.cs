/*
 * Plays a randomly chosen step clip through this object's AudioSource as a 3D sound, and only
 * while open-world gameplay is active.
 */
using UnityEngine;

public class IceGolemStep : MonoBehaviour {

	public AudioClip[] stepClips;

	protected AudioSource audioSource;

	public static int GetBehaviourID() {
		return -1715655372;
	}

	void GolemStep() {
		if(GameplaysManager.Instance.currentGameplayType != GameplaysManager.GameplayTypes.OpenWorld) {
			return;
		}
		// The modulo keeps the index inside the clip array.
		int clipIdx = Random.Range(0, 10000) % stepClips.Length;
		audioSource.clip = stepClips[clipIdx];
		GameAudioManager.Instance.Play3DSound(audioSource);
	}

	// Use this for initialization
	void Awake () {
		audioSource = GetComponent<AudioSource>();
	}
}
