/*
 * Each time the object is enabled, plays the Animator clip that matches State. With NONE, the
 * animation is left as it is.
 */
using UnityEngine;

public class Raymond : MonoBehaviour
{
    public Animator Anim;
    public Raymond.States State;

    public enum States
    {
        NONE,
        IDLE,
        SCARED
    }

    public static int GetBehaviourID()
    {
        return -611953470;
    }

    private void OnEnable()
    {
        if (this.State == Raymond.States.IDLE)
            this.Anim.Play("Raymond_Idle");
        else
        {
            // Only SCARED gets past this check.
            if (this.State != Raymond.States.SCARED)
                return;
            this.Anim.Play("Raymond_Scared");
        }
    }
}
