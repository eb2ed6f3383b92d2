/*
 * Holds the main camera at a stored pose, which it either jumps to or eases toward.
 * OnSetStartTransform aims for a transform's exact pose. OnSetToGameplayCamera aims for a position
 * looking at a point, rolled by a skew. Update rebuilds the pose from the start values on every
 * frame, blends toward the end pose while an ease runs, and then adds the camera manager's noise
 * to both position and aim. OnStopCutsceneCamera cancels the ease, which leaves the camera at the
 * pose the ease began from.
 */
using UnityEngine;

public class SpamBubblesCamera : CameraType {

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
    /// A value of -1 means no ease is running. The two setters stamp the master clock here when
    /// they start an ease.
    /// </summary>
    protected float easingStartTime = -1;

    #endregion

    #region MonoBehaviour functions
    void OnEnable() {

    }

    public void OnReset() {
        // Takes the pose of this component's own transform, not the camera's, as the base pose
        // Update will show.
        startPosition = transform.position;
        startRotation = transform.rotation;
    }

    public void OnSetStartTransform(Transform startTr, CameraManager.EasingTypes _easingType, float _easingDuration) {
        toGameplayCamera = false;

        // With EasingTypes.None the camera jumps at once and the ease is cleared. Otherwise the
        // current camera pose becomes the start of an ease toward startTr.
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

    public void OnSetToGameplayCamera(Transform sourceTr, Transform lookAtTr, CameraManager.EasingTypes _easingType, float _easingDuration, float skew) {
        toGameplayCamera = true;

        if (_easingType == CameraManager.EasingTypes.None) {
            cameraGO.transform.position = sourceTr.position;

            cameraGO.transform.LookAt(lookAtTr.position);

            // Multiplying on the right rolls the camera about its own forward axis after LookAt
            // has aimed it.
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

            // The camera is put at the destination only to work out the skewed end rotation. The
            // start pose is restored straight after, so no jump shows this frame.
            cameraGO.transform.position = sourceTr.position;

            cameraGO.transform.LookAt(lookAtTr.position);

            Quaternion skewRotation = Quaternion.AngleAxis(skew, Vector3.forward);
            cameraGO.transform.rotation *= skewRotation;

            // LookRotation of the camera's present forward and up vectors gives back its current
            // rotation, which includes the skew.
            endRotation = Quaternion.LookRotation(cameraGO.transform.forward, cameraGO.transform.up);

            cameraGO.transform.position = startPosition;
            cameraGO.transform.rotation = startRotation;
            //if transition to cutscene transition smoothly
            cameraManager.SendMessage("OnResetSmoothdamp");
        }
    }

    void OnStopCutsceneCamera() {
        // Update goes back to startPosition, so the camera returns to where the ease started
        // instead of stopping partway.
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

    // Use this for initialization
    void Start() {

    }
    // Update is called once per frame
    void Update() {
        if (!enabled) {
            return;
        }

        //set inital position
        cameraGO.transform.position = startPosition;
        cameraGO.transform.rotation = startRotation;

        if (easingStartTime >= 0) {
            float easingValue = cameraManager.GetEasingValue(easingType, easingStartTime, easingDuration);
            cameraGO.transform.position = Vector3.Lerp(startPosition, endPosition, easingValue);
            cameraGO.transform.rotation = Quaternion.Lerp(startRotation, endRotation, easingValue);

            // When the ease is done, the end pose becomes the new start, so the camera stays there
            // on later frames.
            if (easingValue >= 1) {
                easingStartTime = -1;
                startPosition = endPosition;
                startRotation = endRotation;
            }
        }

        //with some random noise
        cameraGO.transform.position += cameraManager.Noise;

        // The aim point one unit ahead, plus noise, keeps almost the same heading with a little
        // jitter. Passing the current up vector keeps the roll.
        cameraGO.transform.LookAt(cameraGO.transform.position + cameraGO.transform.forward + cameraManager.Noise, cameraGO.transform.up);
    }
    #endregion


    #region functions
    #endregion
}
