/*
 * Keeps a child Animator frozen on the first frame of animName. Awake finds and stops it, OnEnable
 * resets it to that start pose, and OnPlayAnimation runs the clip from the start at animSpeed.
 */
using UnityEngine;

public class AnimatedObject : MonoBehaviour
{
    public string animName;
    public float animSpeed = 1f;
    protected Animator animatorComp;

    public static int GetBehaviourID()
    {
        return 1734840811;
    }

    private void OnEnable()
    {
        this.OnGoToStartState();
    }

    private void OnPlayAnimation()
    {
        this.animatorComp.enabled = true;
        this.animatorComp.Play(this.animName, 0, 0.0f);
        this.animatorComp.speed = this.animSpeed;
    }

    private void OnGoToStartState()
    {
        this.animatorComp.enabled = true;
        this.animatorComp.Play(this.animName, 0, 0.0f);
        this.animatorComp.speed = 1f;
        // With speed at 1, Update(0) applies the first frame's pose at once. Setting speed to 0
        // afterwards holds it there.
        this.animatorComp.Update(0.0f);
        this.animatorComp.speed = 0.0f;
    }

    private void Awake()
    {
        // Awake runs before OnEnable, so animatorComp is set before OnGoToStartState uses it.
        this.animatorComp = this.GetComponentInChildren<Animator>();
        this.animatorComp.speed = 0.0f;
    }

    private void Start()
    {
    }
}
