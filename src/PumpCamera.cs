/*
 * Puts the camera at sourceOffset and aims it at targetOffset, both given in the player's local
 * space through TransformPoint, with the camera manager's noise added to each.
 * OnMoveTargetAndSource eases both offsets from their current values to new ones. OnEnable brings
 * back the values that Awake copied from the inspector and cancels any ease that is running.
 */
using UnityEngine;

public class PumpCamera : CameraType {

    #region variables
    protected GameObject playerGO;
    protected GameObject beastGO;
    protected GameObject cameraGO;
    protected Transform playerTr;
    protected CameraManager cameraManager;
    protected BattleData currentBattleData;
    protected CameraManager.EasingTypes playerEasingType;
    protected float playerEasingDuration;
    protected CameraManager.EasingTypes easingType;
    protected float easingDuration;

    /// <summary>
    /// Awake fills these before any ease changes the public offsets, so every OnEnable goes back to
    /// the values set in the inspector.
    /// </summary>
    protected Vector3 defaultTargetOffsetBackup;
    protected Vector3 defaultSourceOffsetBackup;

    public Vector3 targetOffset = Vector3.zero;
    public Vector3 sourceOffset = Vector3.zero;

    public Vector3 targetOffsetTo = Vector3.zero;
    public Vector3 sourceOffsetTo = Vector3.zero;

    protected Vector3 startTargetOffset = Vector3.zero;
    protected Vector3 startSourceOffset = Vector3.zero;

    protected float easingStartTime = -1;
    #endregion

    #region MonoBehaviour functions
    void OnEnable() {

        targetOffset = defaultTargetOffsetBackup;
        sourceOffset = defaultSourceOffsetBackup;

        easingStartTime = -1;
    }

    public void OnMoveTargetAndSource(Vector3 newTargetOffset, Vector3 newSourceOffset, CameraManager.EasingTypes easeType, float duration) {

        // The ease starts from the current offsets, so a call made during another ease carries on
        // from where the camera is now.
        startTargetOffset = targetOffset;
        startSourceOffset = sourceOffset;

        easingType = easeType;
        targetOffsetTo = newTargetOffset;
        sourceOffsetTo = newSourceOffset;

        easingDuration = duration;

        easingStartTime = TimeManager.Instance.MasterSource.TotalTime;
    }

    void Awake() {
        currentBattleData = gameObject.GetComponent<BattleData>();
        beastGO = currentBattleData.mainBeastGO;

        playerGO = GameManager.Instance.playerGO;
        playerTr = playerGO.transform;
        cameraGO = GameObject.FindGameObjectWithTag("MainCamera");
        cameraManager = cameraGO.GetComponent<CameraManager>();

        defaultTargetOffsetBackup = targetOffset;
        defaultSourceOffsetBackup = sourceOffset;
    }

    // Update is called once per frame
    void Update() {
        if (!enabled) {
            return;
        }

        float easingValue = 0;

        if (easingStartTime >= 0) {
            easingValue = cameraManager.GetEasingValue(easingType, easingStartTime, easingDuration);
            targetOffset = Vector3.Lerp(startTargetOffset, targetOffsetTo, easingValue);
            sourceOffset = Vector3.Lerp(startSourceOffset, sourceOffsetTo, easingValue);

            // After a completed ease the offsets stay at their target values until the next call
            // or re-enable.
            if (easingValue >= 1) {
                easingStartTime = -1;
            }
        }

        // The offsets are local to the player. For example, a sourceOffset of (0, 2, -5) keeps the
        // camera 2 units above and 5 units behind the player as the player turns.
        cameraGO.transform.position = playerGO.transform.TransformPoint(sourceOffset) + cameraManager.Noise;

        cameraGO.transform.LookAt(playerGO.transform.TransformPoint(targetOffset) + cameraManager.Noise, Vector3.up);

    }
    #endregion


    #region functions
    #endregion
}
