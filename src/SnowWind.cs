/*
 * A trigger zone plays a wind particle effect when an object whose name contains "Player" enters
 * it. While that object stays inside, the effect replays every 20 to 30 seconds of master time.
 * Leaving hides the effect and cancels replays.
 */
using System;
using UnityEngine;


public class SnowWind : MonoBehaviour
{

    public ParticleSystem windFX;

    protected float nextReactivateTime = -1f;

    public int probability = -1;


    public static int GetBehaviourID()
    {
        return 1802314346;
    }
    

    void OnTriggerEnter(Collider other)
    {
        if ( !other.name.Contains("Player") ) {
            return;
        }

        if (probability < 0) {
            ActivateFx();
        } else {
            // Range(0, 100) yields 0 to 99, so the chance is probability percent. For example, 30
            // passes on 70 to 99; 0 never passes.
            if (UnityEngine.Random.Range( 0, 100 ) >= 100 - probability) {
                ActivateFx ();
            }
        }

        // Replays are scheduled even when the entry roll fails.
        nextReactivateTime = TimeManager.Instance.MasterSource.TotalTime + 20 + UnityEngine.Random.Range (0f, 10f);
    }

    private void OnTriggerExit(Collider other)
    {
        if ( !other.name.Contains("Player") ) {
            return;
        }

        windFX.gameObject.SetActive(false);

        nextReactivateTime = -1f;
    }

    void ActivateFx() {
        windFX.gameObject.SetActive(true);

        windFX.Play();
    }

    void Update () {
        if (nextReactivateTime > 0   ) {
            float currentTime = TimeManager.Instance.MasterSource.TotalTime;

            if (currentTime > nextReactivateTime ) {
                ActivateFx ();
                nextReactivateTime = currentTime + 20 + UnityEngine.Random.Range (0f, 10f);
            }
        }
    }

    
}
