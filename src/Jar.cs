/*
 * Holds two arrow-target behaviours. DestroyedJar scatters the broken jar's pieces and deletes
 * itself after five seconds. Jar handles a hit by paying gold or, rarely, a gem, spawning the
 * broken prefab, and then hiding or respawning. On respawn, ReactivateAfter hides the model and
 * collider for respawnTime, then Update regrows the model to startScale and re-enables the
 * collider.
 */
using UnityEngine;
using System.Collections;

public class DestroyedJar : MonoBehaviour
{
    public static int GetBehaviourID()
    {
        return -965548322;
    }

    private void Start()
    {
        GameAudioManager.Instance.PlaySoundRange("jara_break", 2);
        foreach (Rigidbody rb in this.transform.Find("jar_broke").gameObject.GetComponentsInChildren<Rigidbody>())
        {
            // Integer Range excludes its upper bound, so impulse parts are -2 to 1 and torque
            // parts are 5 to 7.
            rb.AddForce(new Vector3(UnityEngine.Random.Range(-2, 2), UnityEngine.Random.Range(-2, 2), UnityEngine.Random.Range(-2, 2)), ForceMode.Impulse);
            rb.AddTorque(new Vector3(UnityEngine.Random.Range(5, 8), UnityEngine.Random.Range(5, 8), UnityEngine.Random.Range(5, 8)), ForceMode.Impulse);
        }
        Destroy(this.gameObject, 5f);
    }
}

public class Jar : MonoBehaviour
{
    /// <summary>
    /// Four minutes, in seconds.
    /// </summary>
    private static readonly float respawnTime = 4f * 60f;
    public GameObject DestroyedJarPrefab;
    public int coinsPrize = 1;
    public bool respawnable = true;
    private bool respawning;
    private CapsuleCollider capsuleCollider;
    private Vector3 startScale;
    private GameObject gfxMdl;
    private ArrowTarget arrowTarget;

    public static int GetBehaviourID()
    {
        return -1237985303;
    }

    private void Awake()
    {
        this.gfxMdl = this.transform.Find("jar").gameObject;
        this.startScale = this.gfxMdl.transform.localScale;
        this.capsuleCollider = this.GetComponent<CapsuleCollider>();
        this.arrowTarget = this.GetComponent<ArrowTarget>();
        this.respawning = false;
    }

    private void Update()
    {
        if (!this.respawning)
            return;
        // Regrowth starts as soon as respawning is set, with no check on the player's position.
        // Scale grows 2 units per second, and x decides when it is complete.
        this.gfxMdl.transform.localScale = Vector3.MoveTowards(this.gfxMdl.transform.localScale, this.startScale, 2f * Time.deltaTime);
        if (this.gfxMdl.transform.localScale.x < this.startScale.x)
            return;
        this.respawning = false;
        this.gfxMdl.transform.localScale = this.startScale;
        this.capsuleCollider.enabled = true;
    }

    private void DestroyJar()
    {
        AchievementsManager.Instance.AddStep("DestroyWithBow", 1);
        if (!this.arrowTarget.UsedInBowChallenge)
            QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.BrokeJar, false);
        if (this.coinsPrize > 0)
        {
            int iGemProb = (int)BeastQuestDataLoader.Instance.GetConfigValue("Gem_Finding_Probability_Tapping");
            // The gem roll succeeds only when Range returns exactly 1. A config value of 20 gives
            // 1 in 20, while 1 or less can never succeed. CheckCanWinBigMold must also pass.
            bool bDropGem = UnityEngine.Random.Range(0, iGemProb) == 1 && GameData.CheckCanWinBigMold();
            if (bDropGem)
            {
                Vector3 kOffset = new Vector3(0.0f, 0.32f, 0.0f);
                EffectsManager.Instance.AddGemCoin(this.gameObject.transform.position + kOffset, 1, 0.5f);
                EffectsManager.Instance.ShakeEffect(CameraManager.ShakeTypes.MoreDown, 0.008f, 0.11f, 0.0f, 0.0f);
                GameAudioManager.Instance.PlaySound("Interface/get_diamond", 0.75f);
                AchievementsManager.Instance.AddStep("TapTapGem", 1);
                GameData.AddGems(1, true);
            }
            else
            {
                EffectsManager.Instance.AddCoin(this.gameObject.transform.position, 1, 0.3f);
                // Gold before the multiplier is 1 or 2, doubled on a 1-in-4 roll that also adds a
                // second coin effect, so the result is 1, 2 or 4.
                int iToGive = UnityEngine.Random.Range(1, 3);
                if (UnityEngine.Random.Range(0, 4) == 0)
                {
                    EffectsManager.Instance.AddCoin(this.gameObject.transform.position + new Vector3(0.0f, 0.25f, 0.0f), 1, 0.6f);
                    iToGive *= 2;
                }
                iToGive = GameData.ApplyCoinsMultiplier(iToGive);
                GameData.AddGold(iToGive, true, true);
            }
        }
        Instantiate(this.DestroyedJarPrefab, this.transform.position, Quaternion.identity);
        // A respawnable jar keeps its object active and hides only the model, with the wait run on
        // WorldGame. Otherwise the whole object is deactivated.
        if (this.respawnable)
            WorldGame.Instance.StartCoroutine(this.ReactivateAfter(Jar.respawnTime));
        else
            this.gameObject.SetActive(false);
    }

    private void OnHit()
    {
        this.DestroyJar();
    }

    private IEnumerator ReactivateAfter(float fTime)
    {
        this.capsuleCollider.enabled = false;
        this.gfxMdl.SetActive(false);
        yield return new WaitForSeconds(fTime);
        this.respawning = true;
        // The tiny starting scale lets Update grow the jar back, and ArrowTarget's Hit flag is
        // reset at the same time.
        this.gfxMdl.transform.localScale = Vector3.one * 0.001f;
        this.gfxMdl.SetActive(true);
        this.arrowTarget.Hit = false;
    }
}
