/*
 * Drives one fireball aimed at the player and decides on contact whether it hits or is dodged.
 * Throw resets its state, picks the extra acceleration for side targets and starts a 5 s lifetime.
 * Update moves it along throwDir on the master clock and deactivates it once throwEndTime passes.
 * OnTriggerEnter reacts only to the player's projectile collider. It judges a miss from the
 * player's evade, hit and block state and the current gameplay type. On a miss it extends the
 * flight by 1 s; on a hit it plays the shared explosion effect, notifies the player and ends the
 * flight on the next Update.
 */
using System;
using UnityEngine;

public class EposFireball : MonoBehaviour
    {
        protected Vector3 throwDir;
        public float currentSpeed;
        public float startSpeed = 3f;
        protected float throwStartTime;
        /// <summary>
        /// -1 means no flight is scheduled to end.
        /// </summary>
        protected float throwEndTime = -1f;
        protected float currentDownAcc;
        public float downAcc = 1f;
        protected GameObject playerGO;
        protected Character playerCharComp;
        protected GameplaysManager gameplaysManager;
        protected Transform currentTargetTr;
        /// <summary>
        /// Inspector value of acc captured in Awake, so Throw can undo the side-target boost.
        /// </summary>
        protected float baseAcc;
        public float acc;
        public AttackMoveData attackMoveData;
        public GameObject gfxMdl;
        public ParticleSystem TrailFX;
        protected bool bouncing;
        protected bool isPlayerDagger;
        protected bool isQteProjectile;

        public static int GetBehaviourID()
        {
            return -1692827965;
        }

        private void OnTriggerEnter(Collider other)
        {
            // Other colliders are ignored, so only contact with the player's projectile collider
            // can count as a hit or a miss.
            if (other.name.Contains("projectiles_collider"))
            {
                float totalTime = TimeManager.Instance.MasterSource.TotalTime;
                bool missed = false;
                // A center target is dodged by any evade or heavy-hit state. A target whose name
                // contains "left" or "right" needs the matching directional evade instead.
                if (!currentTargetTr.name.Contains("left") && !currentTargetTr.name.Contains("right"))
                {
                    missed = (this.playerCharComp.IsHitHeavy() || playerCharComp.IsEvading() || playerCharComp.IsHitDuringEvading() || this.gameplaysManager.currentGameplayType != GameplaysManager.GameplayTypes.Fight);
                }

                else
                {
                    Debug.Log("left or right ball" + this.currentTargetTr.name.Contains("left"));
                    bool leftOrRight;

                    if (this.currentTargetTr.name.Contains("left"))
                    {
                        // Only a fully committed evade in the same direction as the target counts;
                        // an evade the other way or a partial evade still gets hit.
                        leftOrRight = (this.playerCharComp.IsEvadingMax() && playerCharComp.EvadingDir == Character.EvadeDirections.Left);
                    }
                    else
                    {
                        leftOrRight = (this.playerCharComp.IsEvadingMax() && playerCharComp.EvadingDir == Character.EvadeDirections.Right);
                    }

                    // Outside Fight gameplay every fireball misses, whatever the evade result.
                    missed = (!leftOrRight || this.gameplaysManager.currentGameplayType != GameplaysManager.GameplayTypes.Fight);

                }

                // Objects whose name contains "Giant" skip the evade rules: they hit whenever the
                // gameplay type is Fight.
                if (base.transform.name.Contains("Giant"))
                {
                    missed = (this.gameplaysManager.currentGameplayType != GameplaysManager.GameplayTypes.Fight);

                }
                if (missed)
                {
                    // Keeps the fireball flying for one more second past the player instead of
                    // removing it at once.
                    this.throwEndTime = TimeManager.Instance.MasterSource.TotalTime + 1f;
                    if (this.playerCharComp.IsEvading())
                    {
                        // The evade is reported only when the player is actually evading, not for
                        // misses caused by the gameplay type alone.
                        this.gameplaysManager.SendMessage("OnComboEvade");
                        return;
                    }
                }
                else
                {
                    if (EposEffects.Instance.fireballExplosionFX != null)
                    {

                        Vector3 fxOffset = Vector3.zero;
                        // When the player blocks, the burst sits 0.2 up and 0.1 back toward the
                        // thrower, against the guard. Otherwise it sits 0.05 up and 0.1 forward
                        // along the flight.
                        if (playerCharComp.IsBlocking())
                        {
                            fxOffset = new Vector3(0f, 0.2f, 0f) - throwDir * 0.1f;
                        }
                        else
                        {
                            fxOffset = new Vector3(0f, 0.05f, 0f) + throwDir * 0.1f;
                        }
                        EposEffects.Instance.fireballExplosionFX.transform.position = base.transform.position + fxOffset;
                        ParticleSystem explosionParticles = EposEffects.Instance.fireballExplosionFX.GetComponent<ParticleSystem>();
                        explosionParticles.gameObject.SetActive(true);
                        // Stop and Clear before Play restart the shared effect from scratch, even
                        // if an earlier explosion is still playing.
                        explosionParticles.Stop();
                        explosionParticles.Clear();
                        explosionParticles.Play();
                    }
                    // Skips the notification while the player is already at the start of a hit
                    // reaction, so one impact is not sent twice.
                    if (!this.playerCharComp.IsHitStart())
                    {
                        GameplaysManager.HitByBeastData hitData = default(GameplaysManager.HitByBeastData);
                        hitData.beastGO = null;
                        hitData.hitByMove = this.attackMoveData;
                        hitData.characterComp = null;
                        this.playerGO.SendMessage("OnNotifyHit", hitData);
                    }
                    if (this.playerCharComp.IsBlocking())
                    {
                        // Setting throwEndTime to the current time makes the next Update's end
                        // check pass at once. Both branches therefore remove the fireball; only
                        // the non-blocking one also clears throwStartTime here.
                        this.throwEndTime = totalTime;
                        return;
                    }
                    else
                    {
                        this.throwStartTime = -1f;
                        this.throwEndTime = totalTime;
                    }
                }
            }
        }

        public void Throw(Transform startTr, Transform targetPos)
        {
            GameAudioManager.Instance.PlaySound("helldog_fire_ball", false);
            this.gfxMdl.SetActive(true);
            this.bouncing = false;
            this.isPlayerDagger = false;
            this.currentTargetTr = targetPos;
            // Kinematic, so the trigger still fires but physics does not move the body; Update
            // positions it directly.
            base.GetComponent<Rigidbody>().isKinematic = true;
            base.transform.position = startTr.position;
            base.transform.rotation = startTr.rotation;
            this.throwDir = (targetPos.position - base.transform.position).normalized;
            // Restored from baseAcc first, so side boosts never stack. For example, with acc 2 a
            // side throw gets 6.2 and the next center throw is back to 2.
            this.acc = this.baseAcc;
            if (targetPos.name.Contains("left") || targetPos.name.Contains("right"))
            {
                this.acc += 4.2f;
            }
            // Callers may overwrite currentSpeed after this call.
            this.currentSpeed = this.startSpeed;
            this.currentDownAcc = 0f;
            this.throwStartTime = TimeManager.Instance.MasterSource.TotalTime;
            // Fallback lifetime of 5 s, in case the fireball never reaches the player's collider.
            this.throwEndTime = this.throwStartTime + 5f;
        }

        private void Awake()
        {
            this.playerGO = GameManager.Instance.playerGO;
            this.playerCharComp = this.playerGO.GetComponent<Character>();
            this.gameplaysManager = GameplaysManager.Instance;
            // Must run before any Throw, since Throw resets acc from this value.
            this.baseAcc = this.acc;
        }

        private void Update()
        {
            float totalTime = TimeManager.Instance.MasterSource.TotalTime;
            if (this.throwStartTime > 0f)
            {
                float deltaTime = TimeManager.Instance.MasterSource.DeltaTime;
                this.currentSpeed += this.acc * deltaTime;
                base.transform.position += this.throwDir * this.currentSpeed * deltaTime;
                // During the first 0.1 s the fireball flies straight even when bouncing. After
                // that, currentDownAcc grows by downAcc per second and the fireball sinks faster
                // and faster.
                if (totalTime - this.throwStartTime > 0.1f)
                {
                    if (this.bouncing)
                    {
                        base.transform.position += Vector3.down * this.currentDownAcc * deltaTime;
                        this.currentDownAcc += this.downAcc * deltaTime;
                    }
                }
                base.transform.LookAt(base.transform.position + this.throwDir);
            }
            if (this.throwEndTime > 0f && totalTime >= this.throwEndTime)
            {
                this.gfxMdl.SetActive(false);
                this.throwStartTime = -1f;
                this.throwEndTime = -1f;
                // Deactivating stops Update, so the object stays idle until a manager reactivates
                // it and calls Throw.
                base.gameObject.SetActive(false);
            }
        }
    }
