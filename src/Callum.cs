/*
 * Drives an NPC's animator from a small state value. While idle it re-rolls an idle clip every 3
 * to 6 seconds, while fishing and walking keep their clip until another state method is called.
 */
using UnityEngine;

public class Callum : MonoBehaviour
{
    public Animator CallumAnimator;
    public Callum.States State;
    private float nextIdleTimer;
    private float nextIdleTimeout;

    public enum States
    {
        IDLE,
        IDLE_1,
        IDLE_2,
        WALK,
        FISHING
    }

    public static int GetBehaviourID()
    {
        return -324751782;
    }

    private void OnEnable()
    {
        // Only IDLE and FISHING restart their clip on enable; any other state leaves the animator
        // as it is.
        if (this.State == Callum.States.IDLE)
            this.Idle();
        else if (this.State == Callum.States.FISHING)
            this.Fishing();
    }

    public void Idle()
    {
        this.State = Callum.States.IDLE;
        // This is a timestamp, and Update measures the time since it against nextIdleTimeout.
        this.nextIdleTimer = TimeManager.time;
        this.nextIdleTimeout = Random.Range(3f, 6f);
        string variation = string.Empty;
        // Clip odds: 4 in 5 plays plain Callum_stay, and the rest splits evenly, so Callum_stay1
        // and Callum_stay2 each get 10%.
        if (UnityEngine.Random.Range(0, 5) == 0)
        {
            variation = "2";
            if (UnityEngine.Random.Range(0, 2) == 0)
                variation = "1";
        }
        this.CallumAnimator.CrossFade("Callum_stay" + variation, 0.2f);
    }

    public void Fishing()
    {
        this.State = Callum.States.FISHING;
        this.CallumAnimator.CrossFade("Callum_fishing", 0.2f);
    }

    public void Walk()
    {
        this.State = Callum.States.WALK;
        this.CallumAnimator.CrossFade("Callum_walk", 0.2f);
    }

    private void Update()
    {
        if (this.State == Callum.States.FISHING || this.State == Callum.States.WALK || (double)TimeManager.time - (double)this.nextIdleTimer <= (double)this.nextIdleTimeout)
            return;
        this.Idle();
    }
}
