using System.Collections;
using UnityEngine;

// The game's sounds and music, played through AudioSource components on its object: a few sources for sounds, used in
// turn, one for the music and one for a temporary music that pauses it. Clips come from Resources by their path
// (e.g. "Interface/click", "Musics/music_fishing").
public class GameAudioManager : Manager<GameAudioManager>
{
	public static GameAudioManager Instance { get { return Manager<GameAudioManager>.Get(); } }

	public int SoundSourcesCount = 8;
	public string OffgameMusic = "Musics/music_title";

	private AudioSource[] m_soundSources;
	private int m_iNextSource;
	private AudioSource m_pMusic;
	private AudioSource m_pTemporaryMusic;

	/// <summary>
	/// This hides the base Awake, which still runs first.
	/// </summary>
	private new void Awake()
	{
		base.Awake();
		// SoundSourcesCount must be at least 1, or PlaySoundWithPitch indexes an empty array.
		m_soundSources = new AudioSource[SoundSourcesCount];
		for (int i = 0; i < SoundSourcesCount; i++)
		{
			m_soundSources[i] = gameObject.AddComponent<AudioSource>();
		}
		m_pMusic = gameObject.AddComponent<AudioSource>();
		m_pTemporaryMusic = gameObject.AddComponent<AudioSource>();
	}

	public void PlaySound(string strName)
	{
		PlaySoundWithPitch(strName, 1f, 1f);
	}

	// bInterface marks the interface's own sounds (clicks, cash); they play like the others.
	public void PlaySound(string strName, bool bInterface)
	{
		PlaySoundWithPitch(strName, 1f, 1f);
	}

	public void PlaySound(string strName, float fVolume)
	{
		PlaySoundWithPitch(strName, fVolume, 1f);
	}

	// The pan is not applied: the sound plays centred.
	public void PlaySound(string strName, float fVolume, float fPan)
	{
		PlaySoundWithPitch(strName, fVolume, 1f);
	}

	public void PlaySoundWithPitch(string strName, float fVolume, float fPitch)
	{
		AudioSource pSource = m_soundSources[m_iNextSource];
		// Sources are taken in turn, so with 8 sources the 9th sound cuts off the 1st if it is
		// still playing.
		m_iNextSource = (m_iNextSource + 1) % m_soundSources.Length;
		pSource.Stop();
		// A path with no clip loads null, and the source then plays nothing.
		pSource.clip = Resources.Load<AudioClip>(strName);
		pSource.volume = fVolume;
		pSource.pitch = fPitch;
		pSource.Play();
	}

	public void PlaySoundDelayed(string strName, float fDelay)
	{
		StartCoroutine(PlayDelayed(strName, 1f, fDelay));
	}

	public void PlaySoundDelayed(string strName, float fVolume, float fDelay)
	{
		StartCoroutine(PlayDelayed(strName, fVolume, fDelay));
	}

	// One of the numbered sounds strName0 .. strName(iCount-1).
	public void PlaySoundRange(string strName, int iCount)
	{
		// The integer Random.Range leaves out its upper bound: iCount 3 gives strName0, strName1
		// or strName2.
		PlaySound(strName + Random.Range(0, iCount), 1f);
	}

	public void PlaySoundRange(string strName, int iCount, float fVolume)
	{
		PlaySound(strName + Random.Range(0, iCount), fVolume);
	}

	public void Play3DSound(AudioSource pSource)
	{
		pSource.Play();
	}

	private void PlayMusic(string strName, float fVolume)
	{
		m_pMusic.Stop();
		m_pMusic.clip = Resources.Load<AudioClip>(strName);
		m_pMusic.volume = fVolume;
		m_pMusic.Play();
	}

	public void PlayMusicDelayed(string strName, float fDelay, float fVolume)
	{
		StartCoroutine(PlayMusicAfter(strName, fDelay, fVolume));
	}

	// The world's own music, named after the loaded level (e.g. "Musics/music_nanook").
	public void PlayOpenWorldMusic()
	{
		// The level name is lowercased: level "Nanook" gives "Musics/music_nanook".
		PlayMusic("Musics/music_" + Application.loadedLevelName.ToLower(), 1f);
	}

	public void PlayOffgameMusic()
	{
		PlayMusic(OffgameMusic, 1f);
	}

	public void StopMusic()
	{
		m_pMusic.Stop();
	}

	public void FadeOutMusic(float fDuration)
	{
		// The fade starts from the current volume and stops the music when it reaches 0.
		StartCoroutine(FadeMusic(m_pMusic.volume, 0f, fDuration));
	}

	// The music starts after iDelay seconds at volume iStartVolume and rises to fVolume over fDuration.
	public void FadeInMusic(string strName, float fDuration, float fVolume, int iDelay, int iStartVolume)
	{
		// The start volume is an int, and the source volume runs from 0 to 1, so only 0 or 1 is a
		// meaningful start.
		StartCoroutine(FadeInMusicTask(strName, fDuration, fVolume, iDelay, iStartVolume));
	}

	public void PlayTemporaryMusic(string strName, float fVolume)
	{
		// The music is paused, not stopped, and keeps its clip for StopTemporaryMusic.
		m_pMusic.Pause();
		m_pTemporaryMusic.Stop();
		m_pTemporaryMusic.clip = Resources.Load<AudioClip>(strName);
		m_pTemporaryMusic.volume = fVolume;
		m_pTemporaryMusic.Play();
	}

	public void StopTemporaryMusic()
	{
		if (!m_pTemporaryMusic.isPlaying)
		{
			return;
		}
		m_pTemporaryMusic.Stop();
		if (m_pMusic.clip != null)
		{
			m_pMusic.Play();
		}
	}

	private IEnumerator PlayDelayed(string strName, float fVolume, float fDelay)
	{
		// WaitForSeconds counts scaled time, so a time scale of 0 holds the sound back.
		yield return new WaitForSeconds(fDelay);
		PlaySound(strName, fVolume);
	}

	private IEnumerator PlayMusicAfter(string strName, float fDelay, float fVolume)
	{
		yield return new WaitForSeconds(fDelay);
		PlayMusic(strName, fVolume);
	}

	private IEnumerator FadeInMusicTask(string strName, float fDuration, float fVolume, float fDelay, float fStartVolume)
	{
		yield return new WaitForSeconds(fDelay);
		PlayMusic(strName, fStartVolume);
		// The fade runs inside this coroutine, so it starts only once the music has started.
		yield return FadeMusic(fStartVolume, fVolume, fDuration);
	}

	private IEnumerator FadeMusic(float fFrom, float fTo, float fDuration)
	{
		float fTime = 0f;
		// A duration of 0 or less skips the loop and sets the end volume at once.
		while (fTime < fDuration)
		{
			m_pMusic.volume = Mathf.Lerp(fFrom, fTo, fTime / fDuration);
			yield return null;
			fTime += Time.deltaTime;
		}
		// The loop stops short of t = 1, so the end volume is set exactly here.
		m_pMusic.volume = fTo;
		if (fTo <= 0f)
		{
			m_pMusic.Stop();
		}
	}
}
