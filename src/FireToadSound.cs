/*
 * Plays the toad's run clip through its own AudioSource at volume 0.4 via GameAudioManager when a
 * Run3DSound message arrives, either at once or after Update counts the given delay down.
 */
using UnityEngine;

public class FireToadSound : MonoBehaviour
{

	public AudioClip runAudioClip;

	private AudioSource audioSource;

	private float runDelay = -1;


	public static int GetBehaviourID() { return -681989690; }


	//EventSender on FireToad
	private void Run3DSound(float delay)
	{

		if (delay <= 0)
			PlayRun3DSound();
		else
			runDelay = delay;

	}

	private void PlayRun3DSound()
	{
		
		if (audioSource == null || runAudioClip == null)
			return;

		audioSource.clip = runAudioClip;
		audioSource.volume = 0.4f;
		GameAudioManager.Instance.Play3DSound (audioSource);

	}


	void Awake () 
	{
		audioSource = GetComponent<AudioSource> ();
	}

	void Update ()
	{
		// -1 means no sound is pending.
		if (runDelay > 0) {
			runDelay -= Time.deltaTime;
			if (runDelay <= 0) {
				runDelay = -1;
				PlayRun3DSound ();
			}
		}
	}


}
