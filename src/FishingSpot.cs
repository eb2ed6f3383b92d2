/*
 * Runs a clickable fishing spot in the open world. A click on its collider, paid for if it has a
 * cost, fades the player into a fishing scene with its own camera and HUD. GetFish then picks fish
 * from junk, normal and rare pools, using persisted streak counters that force normal or rare
 * results. Each catch spends a chance, and when none remain the spot hides and counts 5-second
 * ticks until it refills. m_bBusy serializes the enter and exit fades and the camera moves. Saved
 * keys are prefixed with the GameObject name, so two spots with the same name share their
 * counters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FishingSpot : MonoBehaviour
{
    /// <summary>
    /// Only stored in FishingSpotDifficulty; nothing in this class branches on it.
    /// </summary>
    public enum FishingSpotDifficulties
    {
        EASY,
        HARD,
        IMPOSSIBLE
    }

    /// <summary>
    /// Used both as the fade duration and as the wait after each fade. Entering fades the music out
    /// over half of it.
    /// </summary>
    private static readonly float FADE_SPEED = 0.8f;
    /// <summary>
    /// Length of one respawn tick, in TimeManager.time seconds. With FishingSpotRespawnTicks at 12,
    /// a hidden spot comes back after about 60 seconds.
    /// </summary>
    private static readonly float SECONDS_PER_TICK = 5f;

    [SerializeField]
    FishData[] Fishes_Junk;
    [SerializeField]
    FishData[] Fishes_Normal;
    [SerializeField]
    FishData[] Fishes_Rare;

    /// <summary>
    /// Static, so every spot shares these values, and each Start loads the same config values
    /// again. They are percent thresholds for GetFish's 0–100 roll.
    /// </summary>
    static float NORMAL_POOL_CHANCE;
    static float RARE_POOL_CHANCE;

    /// <summary>
    /// Chance count a fresh batch starts with; the live count is m_iFishingSpotChances.
    /// </summary>
    public int FishingSpotChances;
    public int FishingSpotRespawnTicks;
    public int FishingSpotCost;
    public FishingSpotDifficulties FishingSpotDifficulty;
    public float FishHookTimeWindow;

    public LayerMask Mask;

    public Material foamMaterial;
    public Material riverMaterial;

    [HideInInspector]
    public bool Enabled;
    [HideInInspector]
    public GameObject CurrentFishObject;

    /// <summary>
    /// A negative value means no rare cooldown is active. GetFish allows the rare pool only if this
    /// is negative or more than 120 seconds of TotalTime behind.
    /// </summary>
    public float lastRareTime = -1;
    float fishingStartTime = -1;

    /// <summary>
    /// True during the enter and exit fades and the camera moves. It blocks clicks, makes
    /// EnableSpot and DisableSpot return early, and makes the camera coroutines wait their turn.
    /// </summary>
    bool m_bBusy;
    /// <summary>
    /// While true, UpdateRespawn counts ticks toward refilling the spot.
    /// </summary>
    bool m_bRespawning;
    /// <summary>
    /// Set by TryDisable so the expired dialog appears once, during the next exit fade.
    /// </summary>
    bool m_bShowDialog;

    GameObject m_pCamera;
    FishingBobber m_pBobber;
    Transform m_pBobberTip;
    Transform m_kCamIdlePos, m_kCamActivePos, m_kRewardPos, m_kTomPos;
    float m_fRespawnTimer = 0;
    int m_iRespawnTicks = 0;
    /// <summary>
    /// Consecutive junk picks and picks since the last forced rare. Both are persisted after every
    /// GetFish.
    /// </summary>
    int m_iJunkTimes = 0;
    int m_iNonRareTimes = 0;
    /// <summary>
    /// Chances left in the current batch, persisted on every change.
    /// </summary>
    int m_iFishingSpotChances;
    BoxCollider m_pCollider;
    GameObject m_pFishIcon;

    public Transform m_kPlayerExitPos;

    public int totalCoinsEarned, totalGemsEarned, totalPotionsEarned, totalXpEarned;

    public static int GetBehaviourID()
    {
        return -2109919087;
    }

    void Start()
    {
        // Each child looked up here must exist. A missing FishIcon, BobberTip or Camera child
        // throws on this frame.
        m_pCollider = GetComponent<BoxCollider>();
        m_pFishIcon = transform.Find("FishIcon").gameObject;

        m_kCamIdlePos = transform.Find("CameraPosIdle");
        m_kCamActivePos = transform.Find("CameraPosActive");
        m_kRewardPos = transform.Find("CameraPosReward");
        m_kTomPos = transform.Find("TomPos");
        m_kPlayerExitPos = transform.Find("PlayerExitPos");

        m_pBobber = GetComponentInChildren<FishingBobber>();
        m_pBobberTip = m_pBobber.transform.Find("BobberTip");
        m_pBobber.gameObject.SetActive(false);

        m_pCamera = GetComponentInChildren<Camera>().gameObject;
        m_pCamera.SetActive(false);

        // Stored as strings and parsed back with int.Parse, defaulting to 0.
        m_iJunkTimes = int.Parse(DataManager.GetGenericData(name + "m_iJunkTimes", 0));
        m_iNonRareTimes = int.Parse(DataManager.GetGenericData(name + "m_iNonRareTimes", 0));

        RARE_POOL_CHANCE = BeastQuestDataLoader.Instance.GetConfigValue("Rare_Fishing_Prob");
        NORMAL_POOL_CHANCE = BeastQuestDataLoader.Instance.GetConfigValue("Normal_Fishing_Prob");

        // Loading first lets RespawnSpot decide from saved ticks and chances whether the spot
        // starts visible.
        LoadRespawn();
        RespawnSpot();
    }

    void Update()
    {
        // Respawn ticking runs before the busy and interaction checks, so it continues during
        // fades and menus.
        UpdateRespawn();

        if (m_bBusy)
            return;

        if (!WorldGame.CanInteractWithWorld())
            return;

        if (Input.GetMouseButtonDown(0) && !TimeManager.Instance.MasterSource.IsPaused)
        {
            if (!WorldGame.IsValidInput())
                return;

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // Every spot runs this same raycast, so each checks below that the hit collider
            // belongs to itself.
            if (Physics.Raycast(ray, out hit, 10f, Mask))
            {
                FishingSpot pFishingSpot = hit.collider.gameObject.GetComponent<FishingSpot>();
                if (pFishingSpot != null && pFishingSpot == this)
                {
                   
                    // Ignores clicks while a fishing session is already open or while camera input
                    // is off.
                    if (UIManager.Instance.ActivePageName != "FishingHUD" && WorldGame.Instance.Cam.InputEnabled)
                    {
                        if (FishingSpotCost > 0)
                        {
                            // The popup receives the names EnableSpot and OnCloseConfirmPopup plus
                            // this gameObject as callbacks. Gold is charged in EnableSpot, not
                            // here.
                            UIConfirmPopup pConfirmPopup = UIRoot.Instance.OpenPopup("ConfirmPopup").GetComponent<UIConfirmPopup>();
                            pConfirmPopup.Setup("Fish here ?", Item.ItemID.Gold, FishingSpotCost, "EnableSpot", "OnCloseConfirmPopup", gameObject);
                        }
                        else
                        {
                            EnableSpot();
                        }
                        
                    }

                }

            }

        }

    }

    void UpdateRespawn()
    {
        if (!m_bRespawning)
            return;

        // m_fRespawnTimer is not reset when respawning starts. The first tick therefore fires at
        // once if more than 5 seconds passed since the previous tick.
        if ((TimeManager.time - m_fRespawnTimer) < SECONDS_PER_TICK)
            return;

        m_fRespawnTimer = TimeManager.time;

        // Pre-increment: with FishingSpotRespawnTicks at 3, ticks 1 and 2 only save, and the third
        // resets to 0 and refills the chances. If FishingSpotChances is 0, RespawnSpot keeps the
        // spot hidden and the cycle repeats.
        if (++m_iRespawnTicks >= FishingSpotRespawnTicks)
        {
            m_iRespawnTicks = 0;
            m_iFishingSpotChances = FishingSpotChances;
            SaveRespawn();
            RespawnSpot();
        }
        else
        {
            // Saving every tick keeps partial respawn progress across reloads.
            SaveRespawn();
        }
    }

    void SaveRespawn()
    {
        DataManager.SetGenericData(name + "m_iRespawnTicks", m_iRespawnTicks);
        DataManager.SetGenericData(name + "m_iFishingSpotChances", m_iFishingSpotChances);

    }

    void LoadRespawn()
    {
        m_iRespawnTicks = int.Parse(DataManager.GetGenericData(name + "m_iRespawnTicks", 0));
        m_iFishingSpotChances = int.Parse(DataManager.GetGenericData(name + "m_iFishingSpotChances", FishingSpotChances));
    }

    void RespawnSpot()
    {
        // The spot stays hidden while a tick count is in progress or no chances are left.
        if (m_iRespawnTicks > 0 || m_iFishingSpotChances <= 0)
        {
            m_pFishIcon.SetActive(false);
            m_pCollider.enabled = false;
            m_bRespawning = true;
        }
        else
        {
            // Each fresh batch lifts the rare cooldown.
            lastRareTime = -1;
            m_pFishIcon.SetActive(true);
            m_pCollider.enabled = true;
            m_bRespawning = false;
        }
    }

    private void OnCloseConfirmPopup()
    {

    }

    public void RemoveChance()
    {
        // Persists immediately. At zero, hiding waits inside TryDisable, which also turns on
        // respawning.
        m_iFishingSpotChances--;

        SaveRespawn();

        if(m_iFishingSpotChances <= 0)
        {
            TryDisableSpot();
        }

    }

    public void QuitFishingSession()
    {
        // Waits 2 seconds and until the reward popup closes, then runs the exit fade and destroys
        // the held fish.
        GameManager.Instance.StartCoroutine(WaitForFishReward());
    }

    IEnumerator WaitForFishReward()
    {
        yield return new WaitForSeconds(2.0f);

        while (WorldGame.Instance.RewardPopup.gameObject.activeSelf)
        {
            yield return new WaitForEndOfFrame();
        }
        WorldGame.Instance.StartCoroutine(DisableFishingSpot());
        RemoveFish();
    }

    void TryDisableSpot()
    {
        StartCoroutine(TryDisable());
    }

    IEnumerator TryDisable()
    {
        // Waits for the reward popup so the spot does not disappear under it. DisableSpot returns
        // without exiting if a fade or camera move holds m_bBusy.
        yield return new WaitForSeconds(1.8f);

        while (WorldGame.Instance.RewardPopup.gameObject.activeSelf)
        {
            yield return new WaitForEndOfFrame();
        }

        m_bRespawning = true;
        m_pFishIcon.SetActive(false);
        m_pCollider.enabled = false;
        m_bShowDialog = true;

        DisableSpot();
    }

    public FishingBobber GetFishingBobber()
    {
        return m_pBobber;
    }

    public void EnableSpot()
    {
        // StartCoroutine runs EnableFishingSpot up to its first yield, so m_bBusy is set before
        // this returns. A second confirm therefore cannot charge gold twice.
        if (m_bBusy) return; // already called once

        if (FishingSpotCost > 0)
        {
            GameData.RemoveGold(FishingSpotCost);
            UIRoot.Instance.ClosePopup("ConfirmPopup");
        }

        WorldGame.Instance.StartCoroutine(EnableFishingSpot());
    }

    public void DisableSpot()
    {
        if (m_bBusy) return;  // already called once
        WorldGame.Instance.StartCoroutine(DisableFishingSpot());
    }

    /// <summary>
    /// Enter sequence: switch the music, fade to black, speed up the water materials, place the
    /// player and cameras, open FishingHUD, fade back in, then release m_bBusy.
    /// </summary>
    IEnumerator EnableFishingSpot()
    {
        m_bBusy = true;
        Enabled = true;

        fishingStartTime = TimeManager.time;
        totalCoinsEarned = 0;
        totalGemsEarned = 0;
        totalPotionsEarned = 0;
        totalXpEarned = 0;

        GameAudioManager.Instance.FadeOutMusic(FADE_SPEED / 2.0f);
        GameAudioManager.Instance.PlayMusicDelayed("Musics/music_fishing", FADE_SPEED / 2.0f, 0.68f);

        // Fade to black
        WorldGame.Instance.Cam.InputEnabled = false;

        UIRoot.Instance.FadeToBlack(FADE_SPEED);
       


        yield return new WaitForSeconds(FADE_SPEED);

        if (foamMaterial != null)
        {
            // These speeds pair with the ones DisableFishingSpot restores (0.39 and 0.165); change
            // both together.
            TexShiftManager.Instance.ChangeMaterial(foamMaterial, 1.0f, new Vector2(0, -0.08f), true);
        }
        if (riverMaterial != null)
        {
            TexShiftManager.Instance.ChangeMaterial(riverMaterial, 0.55f, new Vector2(0, 0.1f), true);
        }

        WorldGame.Instance.Player.transform.position = m_kTomPos.position;
        WorldGame.Instance.Player.transform.rotation = m_kTomPos.rotation;

        // Puts the main camera 2 units behind the player along the spot's forward axis while the
        // spot camera is active.
        WorldGame.Instance.Cam.transform.position = WorldGame.Instance.Player.transform.position - this.transform.forward * 2.0f;

        WorldGame.Instance.Player.State = WorldPlayer.States.FISHING_IDLE;
        m_pBobber.gameObject.SetActive(true);

        m_pCamera.SetActive(true);
        m_pCamera.transform.position = m_kCamIdlePos.position;
        m_pCamera.transform.rotation = m_kCamIdlePos.rotation;

        // Registers this spot as the active one before the HUD opens.
        WorldGame.Instance.CurrentFishingSpot = this;
        UIRoot.Instance.OpenPage("FishingHUD");
        // Fade back in
        UIRoot.Instance.FadeToTransparent(FADE_SPEED);
       
        yield return new WaitForSeconds(FADE_SPEED);

        m_bBusy = false;
    }

    IEnumerator DisableFishingSpot()
    {
        m_bBusy = true;

        // Exit sequence, mirroring the enter sequence. Enabled stays true until the fade back in
        // has finished.
        GameAudioManager.Instance.FadeOutMusic(FADE_SPEED);

        // Fade Away
        UIRoot.Instance.FadeToBlack(FADE_SPEED);

        

        yield return new WaitForSeconds(FADE_SPEED);

        if (foamMaterial != null)
        {
            TexShiftManager.Instance.ChangeMaterial(foamMaterial, 0.39f, new Vector2(0, -0.08f), true);
        }
        if (riverMaterial != null)
        {
            TexShiftManager.Instance.ChangeMaterial(riverMaterial, 0.165f, new Vector2(0, 0.1f), true);
        }

        UIManager.Instance.GoToPage("WorldHUD");

        m_pCamera.SetActive(false);

        WorldGame.Instance.Player.transform.position = m_kPlayerExitPos.position;
        WorldGame.Instance.Player.transform.rotation = m_kPlayerExitPos.rotation;
        WorldGame.Instance.Cam.InputEnabled = true;
        WorldGame.Instance.Player.State = WorldPlayer.States.IDLE;
        m_pBobber.gameObject.SetActive(false);

        WorldGame.Instance.Cam.Restore(0.0f, true);

        yield return new WaitForSeconds(0.2f);

        // The expired dialog opens 0.2 seconds into the black screen, before the fade back in.
        if(m_bShowDialog)
        {
            DialogsManager.Instance.ShowDialog("FishingSpotExpired",gameObject);
            m_bShowDialog = false;
        }

        // Fade back in
        UIRoot.Instance.FadeToTransparent(FADE_SPEED);

        
        yield return new WaitForSeconds(FADE_SPEED);

        GameAudioManager.Instance.PlayOpenWorldMusic();

        m_bBusy = false;
        Enabled = false;
    }

    public FishData GetFish()
    {
        FishData[] pList = Fishes_Junk;
        // The roll is tested against rare first, then normal, so the thresholds are cumulative.
        // With rare at 5 and normal at 60, a roll of 3 during the rare cooldown falls through to
        // normal, and a roll of 70 gives junk.
        float fRandom = UnityEngine.Random.Range(0f, 100f);
        float time = TimeManager.Instance.MasterSource.TotalTime;
        if (fRandom < RARE_POOL_CHANCE && ((time - lastRareTime) > 120f || lastRareTime < 0))
        {
            pList = Fishes_Rare;
        }
        else if (fRandom < NORMAL_POOL_CHANCE)
        {
            pList = Fishes_Normal;
        }

        // Counted from the rolled pool, before the overrides below. Two junk rolls in a row force
        // a normal fish.
        if (pList == Fishes_Junk)
            m_iJunkTimes++;
        else
            m_iJunkTimes = 0;

        if (m_iJunkTimes >= 2)
        {
            m_iJunkTimes = 0;
            pList = Fishes_Normal;
        }

        // While chances are still full, which is the first cast of a batch, the result is always
        // normal.
        if (m_iFishingSpotChances == FishingSpotChances)
        {
            pList = Fishes_Normal;
        }

        // A rolled rare leaves this counter unchanged; only the forced rare below resets it.
        // Fourteen non-rare picks in a row force a rare.
        if (pList != Fishes_Rare)
            m_iNonRareTimes++;

        if (m_iNonRareTimes > 13)
        {
            m_iNonRareTimes = 0;
            pList = Fishes_Rare;
        }

        DataManager.SetGenericData(name + "m_iNonRareTimes", m_iNonRareTimes);
        DataManager.SetGenericData(name + "m_iJunkTimes", m_iJunkTimes);

        // The integer Random.Range excludes its upper bound. An empty pool throws here.
        FishData pFishData = pList[UnityEngine.Random.Range(0, pList.Length)];
        // The weight is written onto the pooled FishData object itself, then rounded to one
        // decimal.
        pFishData.FishPounds = UnityEngine.Random.Range(FishData.MIN_POUNDS, FishData.MAX_POUNDS);
        pFishData.FishPounds = (float)Math.Round(pFishData.FishPounds, 1);

        Debug.Log("Fish is " + pFishData.FishType);
        Debug.Log("Pounds "+pFishData.FishPounds);
        return pFishData;
    }

    public void SetIdleCam()
    {
        m_pBobber.Reset();
        StartCoroutine(GoIdleCam());
    }

    public void SetActiveCam()
    {
        StartCoroutine(GoActiveCam());
    }

    /// <summary>
    /// Moves instantly and ignores m_bBusy, unlike the idle and active moves.
    /// </summary>
    public void SetRewardCam()
    {
        m_pCamera.transform.position = m_kRewardPos.transform.position;
        m_pCamera.transform.rotation = m_kRewardPos.transform.rotation;
    }

    /// <summary>
    /// Waits for m_bBusy, then eases toward the idle pose by deltaTime*6 per frame. The snap within
    /// 0.02 units also snaps the rotation, so the equality test can end the loop. GoActiveCam does
    /// the same at rate 8.
    /// </summary>
    IEnumerator GoIdleCam()
    {
        while (m_bBusy)
            yield return new WaitForEndOfFrame();

        m_bBusy = true;

        while (
            m_pCamera.transform.position != m_kCamIdlePos.transform.position ||
            m_pCamera.transform.rotation != m_kCamIdlePos.transform.rotation
            )
        {
            if (Vector3.Distance(m_pCamera.transform.position, m_kCamIdlePos.transform.position) < 0.02f)
            {
                m_pCamera.transform.position = m_kCamIdlePos.transform.position;
                m_pCamera.transform.rotation = m_kCamIdlePos.transform.rotation;
            }

            m_pCamera.transform.position = Vector3.Lerp(m_pCamera.transform.position, m_kCamIdlePos.transform.position, TimeManager.deltaTime * 6f);
            m_pCamera.transform.rotation = Quaternion.Lerp(m_pCamera.transform.rotation, m_kCamIdlePos.transform.rotation, TimeManager.deltaTime * 6f);

            yield return new WaitForEndOfFrame();
        }

        m_bBusy = false;
    }

    IEnumerator GoActiveCam()
    {
        while (m_bBusy)
            yield return new WaitForEndOfFrame();

        m_bBusy = true;

        while (
            m_pCamera.transform.position != m_kCamActivePos.transform.position ||
            m_pCamera.transform.rotation != m_kCamActivePos.transform.rotation
            )
        {
            if (Vector3.Distance(m_pCamera.transform.position, m_kCamActivePos.transform.position) < 0.02f)
            {
                m_pCamera.transform.position = m_kCamActivePos.transform.position;
                m_pCamera.transform.rotation = m_kCamActivePos.transform.rotation;
            }

            m_pCamera.transform.position = Vector3.Lerp(m_pCamera.transform.position, m_kCamActivePos.transform.position, TimeManager.deltaTime * 8f);
            m_pCamera.transform.rotation = Quaternion.Lerp(m_pCamera.transform.rotation, m_kCamActivePos.transform.rotation, TimeManager.deltaTime * 8f);
            yield return new WaitForEndOfFrame();
        }

        m_bBusy = false;
    }

    public void RetrieveBobber()
    {
        m_pBobber.Retrieve();
    }

    public void AddFish(GameObject pFish)
    {
        // Clones the prefab onto the bobber tip on the world's layer, scaled by the prefab's own
        // FishData size.
        CurrentFishObject = GameObject.Instantiate(pFish);
        KGFUtility.SetLayerRecursively(CurrentFishObject, WorldGame.Instance.gameObject.layer);
        CurrentFishObject.transform.parent = m_pBobberTip;
        CurrentFishObject.transform.localPosition = Vector3.zero;
        CurrentFishObject.transform.localScale = pFish.GetComponent<FishData>().GetFishSize();
    }

    public void RemoveFish()
    {
        // The reference is kept after Destroy; Unity's null check reports destroyed objects as
        // null, so a repeat call returns here.
        if (CurrentFishObject == null)
            return;

        GameObject.Destroy(CurrentFishObject);
    }

}
