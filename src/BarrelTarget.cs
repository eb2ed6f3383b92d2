/*
 * Handles a breakable barrel hit by arrows. A hit pays coins and spawns a debris prefab, then
 * either removes the barrel or hides it for respawnTime. Respawn has two stages: ReactivateAfter
 * hides the model and colliders and waits, then Update regrows the model from near-zero scale
 * while the player is far away and restores the colliders at full size. The hit flag blocks repeat
 * payouts until regrowth finishes.
 */
using UnityEngine;
using System;
using System.Collections;

public class BarrelTarget : MonoBehaviour
{
    /// <summary>
    /// Three minutes, in seconds.
    /// </summary>
    private static readonly float respawnTime = 3f * 60f;
    public GameObject DestroyedPrefab;
    public int coinsPrize = 1;
    private bool hit;
    public bool respawnable = true;
    private bool respawning;
    private CapsuleCollider capsuleCollider;
    private SphereCollider sphereCollider;
    private Vector3 startScale;
    private GameObject gfxMdl;
    private ArrowTarget arrowTarget;

    public static int GetBehaviourID()
    {
        return 341350686;
    }

    private void Awake()
    {
        this.gfxMdl = this.transform.Find("battlefield_barrel").gameObject;
        this.startScale = this.gfxMdl.transform.localScale;
        this.capsuleCollider = this.GetComponent<CapsuleCollider>();
        this.sphereCollider = this.GetComponent<SphereCollider>();
        this.arrowTarget = this.GetComponent<ArrowTarget>();
        this.respawning = false;
        // Only a non-respawnable barrel outside the bow challenge sets its ArrowTarget to destroy
        // on hit.
        this.arrowTarget.DestroyOnHit = !this.respawnable && !this.arrowTarget.UsedInBowChallenge;
    }

    private void Update()
    {
        if (!this.respawning)
            return;
        float sqrDistance = Vector3.SqrMagnitude(WorldGame.Instance.PlayerTransform.position - this.transform.position);
        // Regrowth only advances while the player is at least 50 units away; 2500 is 50 squared.
        if (sqrDistance < 2500f)
            return;
        this.gfxMdl.transform.localScale = Vector3.MoveTowards(this.gfxMdl.transform.localScale, this.startScale, 2f * Time.deltaTime);
        // Scale grows by 2 units per second on each axis, and only x decides when regrowth is
        // complete.
        if (this.gfxMdl.transform.localScale.x < this.startScale.x)
            return;
        this.hit = false;
        this.respawning = false;
        this.gfxMdl.transform.localScale = this.startScale;
        this.capsuleCollider.enabled = true;
        this.sphereCollider.enabled = true;
    }

    private IEnumerator ReactivateAfter(float fTime)
    {
        this.capsuleCollider.enabled = false;
        this.sphereCollider.enabled = false;
        this.gfxMdl.SetActive(false);
        yield return new WaitForSeconds(fTime);
        this.respawning = true;
        // The near-zero scale gives Update something to grow from, and the colliders stay off
        // until it reaches startScale.
        this.gfxMdl.transform.localScale = Vector3.one * 0.001f;
        this.gfxMdl.SetActive(true);
        this.arrowTarget.Hit = false;
    }

    private void OnEnable()
    {
        this.hit = false;
    }

    private void DestroyBarrel()
    {
        if (this.hit)
            return;
        this.hit = true;
        AchievementsManager.Instance.AddStep("DestroyWithBow", 1);
        if (!this.GetComponent<ArrowTarget>().UsedInBowChallenge)
            QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.BrokeBarrel, false);
        if (this.coinsPrize > 0)
        {
            // This runs on GameManager, so the 4 or 5 coin effects (the integer upper bound is
            // exclusive) keep playing even if this object is destroyed below. The coroutine reads
            // coinsPrize on each pass.
            GameManager.Instance.StartCoroutine(this.GiveCoins(UnityEngine.Random.Range(4, 6), this.gameObject.transform.position));
            // The stored prize is replaced by 10 to 15 before the payout. It stays positive, so a
            // respawned barrel pays again.
            this.coinsPrize = UnityEngine.Random.Range(10, 16);
            int iToGive = GameData.ApplyCoinsMultiplier(this.coinsPrize);
            GameData.AddGold(iToGive, true, true);
        }
        GameObject destroyedBarrel = Instantiate(this.DestroyedPrefab, this.transform.position, Quaternion.identity);
        Destroy(destroyedBarrel, 5f);
        if (!this.arrowTarget.UsedInBowChallenge && this.respawnable)
        {
            WorldGame.Instance.StartCoroutine(this.ReactivateAfter(BarrelTarget.respawnTime));
        }
        else
        {
            // Bow-challenge barrels are only deactivated, which keeps the object; other
            // non-respawning barrels are destroyed.
            if (this.arrowTarget.UsedInBowChallenge)
            {
                this.gameObject.SetActive(false);
            }
            else
            {
                Destroy(this.gameObject);
            }
        }
    }

    private IEnumerator GiveCoins(int iToGive, Vector3 kPos)
    {
        int iGiven = iToGive;
        while (iGiven-- > 0)
        {
            GameAudioManager.Instance.PlaySound("money_rocks", false);
            EffectsManager.Instance.AddCoin(kPos, this.coinsPrize, UnityEngine.Random.Range(0.3f, 0.5f));
            yield return new WaitForSeconds(0.05f);
        }
    }

    private void OnHit()
    {
        this.DestroyBarrel();
    }
}
