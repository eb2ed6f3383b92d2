/*
 * Eases the sword model's Y scale toward 0.49 when a Block move is notified, and back to 1 for
 * other moves or on stop-blocking. It moves at 0.9 scale units per second of master time; a
 * scaleTo of -1 means idle.
 */
using UnityEngine;

public class PirateSwordScaler : MonoBehaviour
{
    protected float scaleTo = -1f;
    protected float currentScale;

    public GameObject swordMdl;

    public static int GetBehaviourID() { return -1684718563; }

    void OnNotifyBeastNewMove(MoveData moveData)
    {
        if (moveData.moveType == MoveData.MoveTypes.Block)
        {
            scaleTo = 0.49f;
        }
        else
        {
            scaleTo = 1f;
        }
        currentScale = swordMdl.transform.localScale.y;
    }

    void OnNotifyStopBlocking()
    {
        scaleTo = 1f;
        currentScale = swordMdl.transform.localScale.y;
    }

    void Update()
    {
        if (scaleTo > 0f)
        {
            float deltaTime = TimeManager.Instance.MasterSource.DeltaTime;
            currentScale = Mathf.MoveTowards(currentScale, scaleTo, deltaTime*0.9f);
            // MoveTowards returns the target exactly on arrival, so the zero test ends the easing.
            if (Mathf.Abs(scaleTo - currentScale) <= 0f)
                scaleTo = -1f;
            swordMdl.transform.localScale = new Vector3(1f, currentScale, 1f);
        }
    }
}
