/*
 * Keeps a CharacterController companion near Target. Each frame it turns toward the target and
 * flags left or right turning. It walks when beyond MIN_DISTANCE and teleports beside the target
 * when too far or when TeleportInstant is set. In the EPOS world a teleport can land on the
 * player's last safe position instead. LateUpdate adds a SimpleMove each frame while the
 * controller is enabled.
 */
using UnityEngine;

public class Follower : MonoBehaviour
{
    public float SPEED;
    public float MIN_DISTANCE;
    public float TELEPORT_DISTANCE;
    public bool StayStill;
    public bool TeleportInstant;
    public bool lookAtPlayerInCutscene;
    [HideInInspector]
    public bool IsMoving;
    [HideInInspector]
    public bool IsRotatingLeft;
    [HideInInspector]
    public bool IsRotatingRight;
    public Transform Target;
    private CharacterController m_pController;
    private float m_fOldRotationY;
    private float m_fRotPassed;
    private Quaternion m_kRotToReach;

    public static int GetBehaviourID()
    {
        return -1196216971;
    }

    private void Awake()
    {
        // The scene name overrides the inspector values; for example, teleporting starts beyond 9
        // units (81 squared).
        if (Application.loadedLevelName.Contains("Epos"))
        {
            this.MIN_DISTANCE = 5.2f;
            this.SPEED = 1f;
            this.TELEPORT_DISTANCE = 9f;
            this.TeleportInstant = true;
        }
        this.m_pController = this.GetComponent<CharacterController>();
        this.IsMoving = false;
        this.RotateTowardsTarget();
    }

    private void RotateTowardsTarget()
    {
        Vector3 forward = (this.transform.position - this.Target.position) * -1f;
        this.m_kRotToReach = Quaternion.LookRotation(forward);
        // The x and z parts of the look rotation are zeroed before blending, and the 3 x deltaTime
        // factor turns only part way each frame.
        this.transform.rotation = Quaternion.Slerp(this.transform.rotation, new Quaternion(0, this.m_kRotToReach.y, 0, this.m_kRotToReach.w), TimeManager.deltaTime * 3f);
    }

    private void Update()
    {
        if (CutscenesManager.Instance.InCutscene() && !this.lookAtPlayerInCutscene)
        {
            // During a cutscene, unless lookAtPlayerInCutscene is set, this only tells the
            // ElennaNPC to stop, once per frame.
            WorldGame.Instance.ElennaNPC.ElennaStop();
        }
        else if (!this.m_pController.enabled)
        {
            this.IsMoving = false;
        }
        else
        {
            this.IsMoving = false;
            this.IsRotatingLeft = false;
            this.IsRotatingRight = false;
            if (this.Target == null)
                return;
            Vector3 kToTarget = (this.Target.position - this.transform.position).normalized;
            float fRotationY = Quaternion.FromToRotation(this.transform.forward, kToTarget).eulerAngles.y;
            // Yaw runs from 0 to 360. A change of more than 1 degree since the last frame sets the
            // flag for that side and resets m_fRotPassed.
            float fRotDelta = this.m_fOldRotationY - fRotationY;
            this.m_fRotPassed += fRotDelta;
            if (fRotDelta < -1f)
            {
                this.IsRotatingLeft = false;
                this.IsRotatingRight = true;
                this.m_fRotPassed = 0f;
            }
            else if (fRotDelta > 1f)
            {
                this.IsRotatingLeft = true;
                this.IsRotatingRight = false;
                this.m_fRotPassed = 0f;
            }
            this.RotateTowardsTarget();
            this.m_fOldRotationY = fRotationY;
            // The squared distance is rounded before the comparison. A MIN_DISTANCE of 5.2 gives
            // 27.04, so a squared distance of 27.4 rounds to 27 and no step is taken.
            float fSqrDist = Mathf.Round(Vector3.SqrMagnitude(this.Target.position - this.transform.position));
            if (fSqrDist > this.MIN_DISTANCE * this.MIN_DISTANCE)
                this.Move();
            // A teleport happens when TeleportInstant is set, or when the follower is not
            // StayStill and is beyond TELEPORT_DISTANCE. Clearing TeleportInstant makes an instant
            // teleport fire once.
            if (!this.TeleportInstant && (this.StayStill || fSqrDist <= this.TELEPORT_DISTANCE * this.TELEPORT_DISTANCE))
                return;
            this.TeleportInstant = false;
            if (WorldGame.Instance.CurrentWorld == WorldGame.WorldType.EPOS)
            {
                // A zero LastSafePos counts as none stored, so the follower is placed behind and
                // to the right of the target.
                if (WorldGame.Instance.Player.LastSafePos == Vector3.zero)
                {
                    this.transform.position = this.Target.position - this.Target.forward * (this.MIN_DISTANCE + 0.5f) + Vector3.up * 0.2f + this.Target.right * 2.5f;
                }
                else
                {
                    float fSqrDistToSafePos = Mathf.Round(Vector3.SqrMagnitude(WorldGame.Instance.Player.LastSafePos - this.transform.position));
                    // A safe position more than MIN_DISTANCE away is cleared, and the spot beside
                    // the target is used instead.
                    if (fSqrDistToSafePos > this.MIN_DISTANCE * this.MIN_DISTANCE)
                    {
                        this.transform.position = this.Target.position - this.Target.forward * (this.MIN_DISTANCE + 0.5f) + Vector3.up * 0.2f + this.Target.right * 2.5f;
                        WorldGame.Instance.Player.LastSafePos = Vector3.zero;
                    }
                    else
                        this.transform.position = WorldGame.Instance.Player.LastSafePos;
                }
            }
            else
                this.transform.position = this.Target.position - this.Target.forward * (this.MIN_DISTANCE + 0.5f) + Vector3.up * 1.5f + this.Target.right * 2.5f;
            this.Move();
        }
    }

    private void Move()
    {
        if (!this.StayStill)
        {
            this.IsMoving = true;
            if (WorldGame.Instance.CurrentWorld == WorldGame.WorldType.EPOS)
                this.m_pController.Move((this.transform.position - this.Target.position) * -1f * this.SPEED * TimeManager.deltaTime);
            else
                this.m_pController.Move((this.transform.position - (this.Target.position + this.Target.transform.right * -3f)) * -1f * this.SPEED * TimeManager.deltaTime);
        }
        // Clearing the turn flags here means they only last through frames in which Move is not
        // called.
        this.IsRotatingLeft = false;
        this.IsRotatingRight = false;
    }

    private void LateUpdate()
    {
        if (!this.m_pController.enabled)
            return;
        this.m_pController.SimpleMove(Vector3.down * WorldGame.GRAVITY * TimeManager.deltaTime * 6f);
    }
}
