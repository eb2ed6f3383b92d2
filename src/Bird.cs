/*
 * Drives a bird's ambient behaviour. While its model is active it plays its 3D sound at spaced
 * intervals, and it keeps switching at random between two flight animations. A timer and a
 * crossfade flag decide when a new clip is chosen and when it is played outright.
 */
using UnityEngine;

public class Bird : MonoBehaviour
{
    public static int GetBehaviourID() { return -403590195; }

    AudioSource m_pAudio;
    Animator m_pAnimator;

    float m_fTimer;
    float m_fTimeout;

    float m_fSoundTimer;
    public float BirdSoundFrequency;

    string m_strAnim;

    bool m_bCrossFading;

    static float DISAPPEAR_DISTANCE = 11000;

    public GameObject gfxMdl;

    // Initialization
    void Start()
    {
        m_pAnimator = GetComponentInChildren<Animator>();

         m_fTimer = TimeManager.time;
        m_fSoundTimer = TimeManager.time;
        m_strAnim = "flyGlide";
        // The first call comes 10 to 14 seconds after start, because the int Random.Range excludes
        // 5.
        nextSoundTime = TimeManager.Instance.MasterSource.TotalTime + 10 + Random.Range(0, 5);
    }

    protected float nextSoundTime = -1;

    // Main loop
    void Update()
    {
        float dist = Vector3.SqrMagnitude(WorldGame.Instance.PlayerTransform.position - transform.position);

        if (gfxMdl.activeSelf)
        {
            float time = TimeManager.Instance.MasterSource.TotalTime;
            // A value that is not positive never triggers a sound.
            if (time > nextSoundTime && nextSoundTime > 0)
            {
                nextSoundTime = time + BirdSoundFrequency + Random.Range(0, 5);
                if (m_pAudio == null)
                {
                    // The AudioSource is looked up only on the first sound and is cached after
                    // that.
                    m_pAudio = GetComponentInChildren<AudioSource>();
                }
                GameAudioManager.Instance.Play3DSound(m_pAudio);
            }
        }

        float fDeltaTimer = TimeManager.time - m_fTimer;
        // m_fTimeout starts at 0, so the first Update already picks a clip.
        if (fDeltaTimer > m_fTimeout)
        {
            m_bCrossFading = false;
        }
        if (!m_bCrossFading)
        {
            // Each clip is held for 2 to 5 whole seconds before a new one is chosen.
            m_fTimeout = Random.Range(2, 6);

            m_fTimer = TimeManager.time;
            if (Random.Range(0, 2) == 0)
                m_strAnim = "flyGlide";
            else
                m_strAnim = "flyWings";

            m_bCrossFading = true;
            m_pAnimator.CrossFade(m_strAnim, 0.2f);
        }
        else if (fDeltaTimer > 0.4f)
        {
            m_pAnimator.Play(m_strAnim);
        }
    }
}
