/*
 * On enable, plays the idle cutscene clip if State is IDLE. Otherwise the Animator is left
 * unchanged.
 */
using UnityEngine;

public class Tom : MonoBehaviour
{
    public Animator Anim;
    public Tom.States State;

    public enum States
    {
        NONE,
        IDLE
    }

    public static int GetBehaviourID()
    {
        return -1289364772;
    }

    private void OnEnable()
    {
        if (this.State != Tom.States.IDLE)
            return;
        this.Anim.Play("Pla_idle_cutscene");
    }
}
