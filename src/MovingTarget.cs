/*
 * Moves this object through Path one waypoint at a time, advancing once it is within 0.5 units,
 * and can keep LookCamera aimed at LookTarget. MovingType decides what happens at the ends: stop,
 * reverse or restart.
 */
using UnityEngine;

public class MovingTarget : MonoBehaviour
{
    public MovingTarget.MovingTargetTypes MovingType;
    public MovingTarget.MoveStep[] Path;
    public Transform LookTarget;
    public Camera LookCamera;
    private MovingTarget.MoveStep m_pNextStep;
    private bool m_bReverse;
    private int m_iCurrentIndex = -1;

    public static int GetBehaviourID()
    {
        return -649597276;
    }

    private void Start()
    {
        // Starting at -1 makes the first NextStep land on index 0.
        this.m_iCurrentIndex = -1;
        this.NextStep();
    }

    private void Update()
    {
        if (Vector3.Distance(this.transform.position, this.m_pNextStep.MoveStepPos.position) < 0.5f)
        {
            this.NextStep();
        }
        else
        {
            // Lerp and Slerp close a fraction of the remaining gap each frame and slow down near
            // the point, while MoveTowards moves MoveSpeed units per second.
            if (this.m_pNextStep.MoveStepType == MovingTarget.MoveStep.MoveStepTypes.Lerp)
                this.transform.position = Vector3.Lerp(this.transform.position, this.m_pNextStep.MoveStepPos.position, TimeManager.deltaTime * this.m_pNextStep.MoveSpeed);
            else if (this.m_pNextStep.MoveStepType == MovingTarget.MoveStep.MoveStepTypes.Slerp)
                this.transform.position = Vector3.Slerp(this.transform.position, this.m_pNextStep.MoveStepPos.position, TimeManager.deltaTime * this.m_pNextStep.MoveSpeed);
            else if (this.m_pNextStep.MoveStepType == MovingTarget.MoveStep.MoveStepTypes.MoveTowards)
                this.transform.position = Vector3.MoveTowards(this.transform.position, this.m_pNextStep.MoveStepPos.position, TimeManager.deltaTime * this.m_pNextStep.MoveSpeed);
            if (this.LookTarget == null || this.LookCamera == null)
                return;
            this.LookCamera.transform.LookAt(this.LookTarget);
        }
    }

    private void NextStep()
    {
        if (this.m_bReverse)
            --this.m_iCurrentIndex;
        else
            ++this.m_iCurrentIndex;
        // The ends are -1 and Path.Length + 1. With 3 waypoints, index 2 is followed by 3, which
        // is out of range, so the step stays on waypoint 2. The next frame's NextStep then reaches
        // 4, which is the end.
        if (this.m_iCurrentIndex == -1 || this.m_iCurrentIndex == this.Path.Length + 1)
        {
            if (this.MovingType == MovingTarget.MovingTargetTypes.Once)
            {
                this.m_bReverse = false;
                this.enabled = false;
                return;
            }
            if (this.MovingType == MovingTarget.MovingTargetTypes.Loop)
            {
                this.m_bReverse = false;
                this.m_iCurrentIndex = 0;
            }
            else if (this.MovingType == MovingTarget.MovingTargetTypes.PingPong)
                this.m_bReverse = !this.m_bReverse;
        }
        // An out-of-range index, as right after a PingPong flip, leaves m_pNextStep unchanged.
        if (this.m_iCurrentIndex < 0 || this.m_iCurrentIndex > this.Path.Length - 1)
            return;
        this.m_pNextStep = this.Path[this.m_iCurrentIndex];
    }

    public enum MovingTargetTypes
    {
        Once,
        PingPong,
        Loop,
    }

    /// <summary>
    /// Settings for each waypoint: how to approach MoveStepPos and at what rate.
    /// </summary>
    [System.Serializable]
    public class MoveStep
    {
        public MovingTarget.MoveStep.MoveStepTypes MoveStepType;
        public Transform MoveStepPos;
        public float MoveSpeed;

        public enum MoveStepTypes
        {
            Lerp,
            Slerp,
            MoveTowards,
        }
    }
}
