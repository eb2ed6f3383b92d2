/*
 * Places the camera from per-slice anchor transforms, picked with the battle data's current slice
 * index, and blends the bottom, normal and top anchors using resistValue from OnUpdateResistValue.
 * Two pairs of offsets are added to every anchor. One pair is eased by OnMoveTargetAndSource, with
 * directions taken from the beast's transform, and the other by OnMoveTargetAndSourcePlayer, with
 * directions from the player's transform, and each pair has its own easing clock. The camera is
 * then rolled by the slice's skew.
 */
using UnityEngine;

public class ResistCamera : CameraType {

    #region variables
    protected GameObject playerGO;
    protected GameObject beastGO;
    protected GameObject cameraGO;
    protected Transform playerTr;
    protected CameraManager cameraManager;
    protected BattleData currentBattleData;

    /// <summary>
    /// These arrays, the targets and skews are read in parallel at the slice index minus one. Each
    /// one needs an entry for every slice that can occur.
    /// </summary>
    public Transform[] sources;
    public Transform[] sourcesTop;
    public Transform[] sourcesBottom;
    public Transform[] targets;
    public Transform[] targetsTop;
    public Transform[] targetsBottom;
    public float[] skews;

    protected CameraManager.EasingTypes playerEasingType;
    protected float playerEasingDuration;
    protected CameraManager.EasingTypes easingType;
    protected float easingDuration;

    public Vector3 targetOffset = Vector3.zero;
    public Vector3 sourceOffset = Vector3.zero;

    public Vector3 targetOffsetTo = Vector3.zero;
    public Vector3 sourceOffsetTo = Vector3.zero;

    protected Vector3 startTargetOffset = Vector3.zero;
    protected Vector3 startSourceOffset = Vector3.zero;

    public Vector3 playerTargetOffset = Vector3.zero;
    public Vector3 playerSourceOffset = Vector3.zero;

    public Vector3 playerTargetOffsetTo = Vector3.zero;
    public Vector3 playerSourceOffsetTo = Vector3.zero;

    protected Vector3 playerStartTargetOffset = Vector3.zero;
    protected Vector3 playerStartSourceOffset = Vector3.zero;

    protected float playerEasingStartTime = -1;
    protected float easingStartTime = -1;

    /// <summary>
    /// At 0.5 the camera sits exactly on the normal anchors, while 0 and 1 give the bottom and top
    /// anchors.
    /// </summary>
    protected float resistValue = 0.5f;
    #endregion

    #region MonoBehaviour functions
    /// <summary>
    /// Clears both pairs of offsets and both eases, so every activation starts from the bare
    /// anchors.
    /// </summary>
    void OnEnable() {

        playerTargetOffset = Vector3.zero;
        playerSourceOffset = Vector3.zero;

        targetOffset = Vector3.zero;
        sourceOffset = Vector3.zero;

        playerEasingStartTime = -1;
        easingStartTime = -1;
    }

    public void OnMoveTargetAndSource(Vector3 newTargetOffset, Vector3 newSourceOffset, CameraManager.EasingTypes easeType, float duration) {

        startTargetOffset = targetOffset;
        startSourceOffset = sourceOffset;

        easingType = easeType;
        // The local offsets are turned into world directions once, at the moment of the call. If
        // the beast turns afterwards, the stored target does not follow it.
        targetOffsetTo = beastGO.transform.TransformDirection(newTargetOffset);
        sourceOffsetTo = beastGO.transform.TransformDirection(newSourceOffset);

        easingDuration = duration;

        easingStartTime = TimeManager.Instance.MasterSource.TotalTime;
    }

    public void OnMoveTargetAndSourcePlayer(Vector3 newTargetOffset, Vector3 newSourceOffset, CameraManager.EasingTypes easeType, float duration) {

        playerStartTargetOffset = playerTargetOffset;
        playerStartSourceOffset = playerSourceOffset;

        playerEasingType = easeType;

        // The same as the beast version, but the directions come from the player's transform and
        // the values go into the separate player offset pair.
        playerTargetOffsetTo = playerGO.transform.TransformDirection(newTargetOffset);
        playerSourceOffsetTo = playerGO.transform.TransformDirection(newSourceOffset);

        playerEasingDuration = duration;

        playerEasingStartTime = TimeManager.Instance.MasterSource.TotalTime;
    }

    public void OnResetPlayerTargetSource(CameraManager.EasingTypes easeType, float duration) {
        // Eases only the player pair back to zero. The beast pair stays as it is.
        OnMoveTargetAndSourcePlayer(Vector3.zero, Vector3.zero, easeType, duration);
    }

    void Awake() {
        currentBattleData = gameObject.GetComponent<BattleData>();
        beastGO = currentBattleData.mainBeastGO;

        playerGO = GameManager.Instance.playerGO;
        playerTr = playerGO.transform;
        cameraGO = GameObject.FindGameObjectWithTag("MainCamera");
        cameraManager = cameraGO.GetComponent<CameraManager>();
    }

    // Use this for initialization
    void Start() {

    }

    // listen to speed system output
    void OnUpdateResistValue(float _resistValue) {
        resistValue = _resistValue;
    }

    // Update is called once per frame
    void Update() {
        // Without an active slice the camera is left alone for this frame.
        if (currentBattleData.CurrentSliceData == null) {
            return;
        }

        if (!enabled) {
            return;
        }

        bool debug = false;

        if (debug) {
            sourceOffset = beastGO.transform.TransformDirection(GameObject.Find("tempSource").transform.localPosition);
            targetOffset = beastGO.transform.TransformDirection(GameObject.Find("tempTarget").transform.localPosition);
            easingStartTime = -1;
        }

        float easingValue = 0;

        //moving canera
        if (easingStartTime > 0) {
            easingValue = cameraManager.GetEasingValue(easingType, easingStartTime, easingDuration);
            targetOffset = Vector3.Lerp(startTargetOffset, targetOffsetTo, easingValue);
            sourceOffset = Vector3.Lerp(startSourceOffset, sourceOffsetTo, easingValue);

            if (easingValue >= 1) {
                easingStartTime = -1;
            }
        }

        // This runs on its own clock, so both eases can overlap. The local easingValue is simply
        // reused.
        if (playerEasingStartTime > 0) {
            easingValue = cameraManager.GetEasingValue(playerEasingType, playerEasingStartTime, playerEasingDuration);
            playerTargetOffset = Vector3.Lerp(playerStartTargetOffset, playerTargetOffsetTo, easingValue);
            playerSourceOffset = Vector3.Lerp(playerStartSourceOffset, playerSourceOffsetTo, easingValue);

            if (easingValue >= 1) {
                playerEasingStartTime = -1;
            }
        }

        // Slice numbers start at 1, so slice 1 reads entry 0.
        int sliceIdx = currentBattleData.CurrentSliceIdx - 1; //minus one because slices start from 1

        Vector3 src = sources[sliceIdx].position + sourceOffset + playerSourceOffset;
        Vector3 trg = targets[sliceIdx].position + targetOffset + playerTargetOffset;

        Vector3 srcTop = sourcesTop[sliceIdx].position + sourceOffset + playerSourceOffset;
        Vector3 trgTop = targetsTop[sliceIdx].position + targetOffset + playerTargetOffset;

        Vector3 srcBottom = sourcesBottom[sliceIdx].position + sourceOffset + playerSourceOffset;
        Vector3 trgBottom = targetsBottom[sliceIdx].position + targetOffset + playerTargetOffset;

        Vector3 srcPos;
        Vector3 trgPos;

        // A value of 0.75 gives t = 0.5, which is halfway from normal to top. A value of 0.25
        // gives t = 0.5, which is halfway from bottom to normal. Vector3.Lerp clamps t, so values
        // above 1 stay on top and values below 0 stay on the bottom.
        if (resistValue > 0.5f) { //lerp between top and normal
            srcPos = Vector3.Lerp(src, srcTop, (resistValue - 0.5f) * 2f);
            trgPos = Vector3.Lerp(trg, trgTop, (resistValue - 0.5f) * 2f);
        } else { //lerp between botton and normal
            srcPos = Vector3.Lerp(srcBottom, src, resistValue * 2f);
            trgPos = Vector3.Lerp(trgBottom, trg, resistValue * 2f);
        }

        cameraGO.transform.position = srcPos + cameraManager.Noise;

        cameraGO.transform.LookAt(trgPos + cameraManager.Noise);


        // Applied after LookAt, this rolls the view about the camera's own forward axis by the
        // angle set for the slice.
        Quaternion skewRotation = Quaternion.AngleAxis(skews[sliceIdx], Vector3.forward);

        cameraGO.transform.rotation *= skewRotation;
    }
    #endregion


    #region functions
    #endregion
}
