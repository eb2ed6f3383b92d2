/*
 * Launches fireballs on request, based on the requesting character's current attack move name. The
 * name selects the pooled fireball type from EposEffects, whether the start and target transforms
 * are the center pair or a random left or right pair, and an optional speed override. OnDisable
 * hides the first two projectiles.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;

public class EposFireballsManager : MonoBehaviour
    {
        protected GameplaysManager gameplaysManager;
        public EposFireball[] projectiles;
        public Transform startTrCenter;
        public Transform startTrLeft;
        public Transform startTrRight;
        public Transform fireball_target_center;
        public Transform fireball_target_left;
        public Transform fireball_target_right;
        /// <summary>
        /// Stamped with the master clock on each throw.
        /// </summary>
        protected float lastThrowTime = -1f;

        public static int GetBehaviourID()
        {
            return 1961989872;
        }
        private void OnInitBattle()
        {
        }

        void OnDisable()
        {
            // Indexes 0 and 1 directly, so the array needs at least two entries; null slots are
            // skipped.
            if (this.projectiles[0] != null)
            {
                this.projectiles[0].gameObject.SetActive(false);
            }
            if (this.projectiles[1] != null)
            {
                this.projectiles[1].gameObject.SetActive(false);
            }
        }

        private void OnProjectileThrowRequest(Character characterComp)
        {
            Debug.Log("epos projectile requrst "+characterComp.CurrentAttackMove.name);
            float totalTime = TimeManager.Instance.MasterSource.TotalTime;
            EposFireball fireball;
            if (characterComp.CurrentAttackMove.name.Contains("giant"))
            {
                fireball = EposEffects.Instance.GetGiantFireball().GetComponent<EposFireball>();
            }
            else
            {
                fireball = EposEffects.Instance.GetHellHoundFireball().GetComponent<EposFireball>();
            }
            // Center is the default; only moves whose name contains "LeftRight" pick a side.
            Transform targetPos = this.fireball_target_center;
            Transform startTr = this.startTrCenter;
            if (characterComp.CurrentAttackMove.name.Contains("LeftRight"))
            {
                // Random.Range(0, 2) returns 0 or 1, giving a 50/50 choice between the left and
                // right pairs.
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    targetPos = this.fireball_target_left;
                    startTr = this.startTrLeft;
                }
                else
                {
                    targetPos = this.fireball_target_right;
                    startTr = this.startTrRight;
                }
            }
            // Activated before Throw, so the fireball's Update runs from this frame.
            fireball.gameObject.SetActive(true);
            fireball.Throw(startTr, targetPos);
            // These overrides must follow Throw, which resets currentSpeed to startSpeed.
            // "wingFireballFast" is tested first because "wingFireball" also matches it.
            if (characterComp.CurrentAttackMove.name.Contains("wingFireballFast"))
            {
                fireball.currentSpeed = 20.7f;
            }
            else if (characterComp.CurrentAttackMove.name.Contains("wingFireball"))
            {
                fireball.currentSpeed = 15f;
            }

            this.lastThrowTime = totalTime;
        }

        private void Awake()
        {
            this.gameplaysManager = GameplaysManager.Instance;
        }
    }
