/*
 * Drives the main camera during a quick-time sequence in one of two modes, chosen by the sign of
 * rotSpeed. While rotSpeed is negative, each frame starts from a stored start pose and may ease
 * toward an end pose set by OnSetStartTransform or OnSetToGameplayCamera, then the camera
 * manager's noise is added. After OnRotate makes rotSpeed non-negative, the camera orbits a
 * look-at point around the world Y axis, can be slowed by SetRotationSpeed or the 70 override, and
 * brakes to a stop after FinishRotation. Nothing moves until OnNotifyPlayerReadyQte sets
 * playerReady, which OnEnable clears.
 */
using UnityEngine;

public class KillQteCameraPirates : CameraType {

    #region variables

    protected GameObject playerGO;
    protected GameObject cameraGO;
    protected Transform playerTr;
    protected CameraManager cameraManager;

    protected CameraManager.EasingTypes easingType;
    protected float easingDuration;

    protected Transform startTransform;
    protected Transform endTransform;

    protected Vector3 startPosition;
    protected Vector3 endPosition;

    protected Quaternion startRotation;
    protected Quaternion endRotation;

    protected bool toGameplayCamera;

    /// <summary>
    /// A value of -1 means no ease is running, because Update eases only while this is zero or
    /// more.
    /// </summary>
    protected float easingStartTime = -1;

    protected float rotateAngle = -1;
    /// <summary>
    /// The initial -1 selects the static or eased branch in Update. Any value of zero or more
    /// selects the orbit branch, and that includes zero, where the camera keeps its orbit pose
    /// without turning.
    /// </summary>
    protected float rotSpeed = -1;

    protected Vector3 rotationStartVector;
    protected Vector3 rotationLookAtTarget;

    protected float rotAngle; //rotation that happens this frame per sec
    protected bool finishRotation;
    /// <summary>
    /// Sums the per-frame angles, which are all zero or negative. Once the sum reaches -142
    /// degrees, Update forces the speed down to 70.
    /// </summary>
    protected float sumOfRotation; // determining how far from
    protected bool playerReady;

    #endregion

    #region MonoBehaviour functions
    void OnEnable() {
        cameraManager.SendMessage("EndShakeImmediately");
        playerReady = false;
    }

    void OnNotifyPlayerReadyQte() {
        playerReady = true;
    }

    public void OnReset() {
        // Takes the pose of this component's own transform, not the camera's. The pose is used as
        // the base the next time the non-orbit branch runs.
        startPosition = transform.position;
        startRotation = transform.rotation;
    }

    public void OnRotate(Vector3 lookAtTarget) {
        rotationLookAtTarget = lookAtTarget;

        rotAngle = 0;
        sumOfRotation = 0;

        rotSpeed = 560f;

        // Stores the offset from the camera to the target. Update turns this vector and puts the
        // camera at the target minus the vector, so the orbit keeps the camera's distance to the
        // target.
        rotationStartVector = rotationLookAtTarget - cameraGO.transform.position;
    }

    public void OnSetStartTransform(Transform startTr, CameraManager.EasingTypes _easingType, float _easingDuration) {
        toGameplayCamera = false;

        // With EasingTypes.None the camera jumps to startTr. Otherwise it eases from its current
        // pose to startTr over _easingDuration.
        if (_easingType == CameraManager.EasingTypes.None) {
            cameraGO.transform.position = startTr.position;
            cameraGO.transform.rotation = startTr.rotation;

            startPosition = cameraGO.transform.position;
            startRotation = cameraGO.transform.rotation;

            easingStartTime = -1;
        } else {
            easingType = _easingType;
            easingDuration = _easingDuration;
            easingStartTime = TimeManager.Instance.MasterSource.TotalTime;

            startPosition = cameraGO.transform.position;
            startRotation = cameraGO.transform.rotation;

            // easing between start and the position on the ground
            endPosition = startTr.position;
            endRotation = startTr.rotation;

            //if transition to cutscene transition smoothly
            cameraManager.SendMessage("OnResetSmoothdamp");
        }
    }

    //if no skew make skew 0
    public void OnSetToGameplayCamera(Transform sourceTr, Transform lookAtTr, CameraManager.EasingTypes _easingType, float _easingDuration, float skew) {
        toGameplayCamera = true;

        if (_easingType == CameraManager.EasingTypes.None) {
            cameraGO.transform.position = sourceTr.position;

            cameraGO.transform.LookAt(lookAtTr.position);

            // Multiplying on the right applies the turn about the camera's own forward axis, so
            // skew only rolls the view after LookAt has aimed it.
            Quaternion skewRotation = Quaternion.AngleAxis(skew, Vector3.forward);
            cameraGO.transform.rotation *= skewRotation;

            startPosition = cameraGO.transform.position;
            startRotation = cameraGO.transform.rotation;

            easingStartTime = -1;
        } else {
            easingType = _easingType;
            easingDuration = _easingDuration;
            easingStartTime = TimeManager.Instance.MasterSource.TotalTime;

            startPosition = cameraGO.transform.position;
            startRotation = cameraGO.transform.rotation;

            endPosition = sourceTr.position;

            // The camera is briefly put at the destination so that LookAt and the skew can produce
            // the end rotation. The start pose is then restored, so nothing visibly jumps.
            cameraGO.transform.position = sourceTr.position;

            cameraGO.transform.LookAt(lookAtTr.position);

            Quaternion skewRotation = Quaternion.AngleAxis(skew, Vector3.forward);
            cameraGO.transform.rotation *= skewRotation;

            // LookRotation of the camera's own forward and up vectors gives back the rotation it
            // has right now, which records the skewed orientation.
            endRotation = Quaternion.LookRotation(cameraGO.transform.forward, cameraGO.transform.up);

            cameraGO.transform.position = startPosition;
            cameraGO.transform.rotation = startRotation;
            //if transition to cutscene transition smoothly
            cameraManager.SendMessage("OnResetSmoothdamp");
        }
    }

    void OnStopCutsceneCamera() {
        // Only stops the ease. Update then shows startPosition, which is the pose the ease began
        // from and not the point it had reached.
        easingStartTime = -1;
        //if transition to cutscene transition smoothly
        cameraManager.SendMessage("OnResetSmoothdamp");
    }

    void Awake() {
        playerGO = GameManager.Instance.playerGO;
        playerTr = playerGO.transform;
        cameraGO = GameObject.FindGameObjectWithTag("MainCamera");
        cameraManager = cameraGO.GetComponent<CameraManager>();
    }

    public void FinishRotation() {
        finishRotation = true;
    }

    public void SetRotationSpeed(float value) {
        rotSpeed = value;
    }

    // Update is called once per frame
    void Update() {
        if (!enabled || !playerReady) {
            return;
        }

        if (rotSpeed >= 0) {
            float deltaTime = TimeManager.Instance.MasterSource.DeltaTime;

            // The speed drops to 70 when time is nearly frozen, with a multiplier of 0.01 or less,
            // or once the orbit has covered 142 degrees. This check runs before braking, so inside
            // those conditions the speed is reset to 70 on every frame.
            if ((TimeManager.Instance.MasterSource.TimeMultiplier <= 0.01f) || (sumOfRotation <= -142f)) {
                rotSpeed = 70f;
            }

            if (finishRotation) {
                // Braking takes 700 per second from the speed. Starting from 560, which OnRotate
                // sets, the speed reaches zero after about 0.8 seconds of master time.
                rotSpeed -= (deltaTime * 700);
            }

            if (rotSpeed <= 0) {
                rotSpeed = 0;
            }

            //counting angle of rotation
            rotAngle = -rotSpeed * deltaTime;
            sumOfRotation += rotAngle;

            //rotation
            rotationStartVector = (Quaternion.Euler(0f, rotAngle, 0f) * rotationStartVector);
            cameraGO.transform.position = rotationLookAtTarget - rotationStartVector;
            // The aim point is moved 0.65 units along the player's forward, so the view leads
            // slightly ahead of the orbit centre.
            cameraGO.transform.LookAt(rotationLookAtTarget + (playerGO.transform.forward * 0.65f), Vector3.up);

        } else {
            //set inital position
            cameraGO.transform.position = startPosition;
            cameraGO.transform.rotation = startRotation;

            if (easingStartTime >= 0) {
                float easingValue = cameraManager.GetEasingValue(easingType, easingStartTime, easingDuration);
                cameraGO.transform.position = Vector3.Lerp(startPosition, endPosition, easingValue);
                cameraGO.transform.rotation = Quaternion.Lerp(startRotation, endRotation, easingValue);

                // When the ease finishes, the end pose becomes the new start, so the camera holds
                // there on later frames.
                if (easingValue >= 1) {
                    easingStartTime = -1;
                    startPosition = endPosition;
                    startRotation = endRotation;
                }
            }

            //with some random noise
            cameraGO.transform.position += cameraManager.Noise;

            // Aiming one unit along the current forward, plus noise, keeps the heading almost
            // unchanged while adding jitter. Passing the current up vector keeps the roll.
            cameraGO.transform.LookAt(cameraGO.transform.position + cameraGO.transform.forward + cameraManager.Noise, cameraGO.transform.up);
        }

    }
    #endregion


    #region functions
    #endregion
}
