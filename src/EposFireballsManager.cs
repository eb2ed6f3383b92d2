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
            EposFireball component;
            if (characterComp.CurrentAttackMove.name.Contains("giant"))
            {
                component = EposEffects.Instance.GetGiantFireball().GetComponent<EposFireball>();
            }
            else
            {
                component = EposEffects.Instance.GetHellHoundFireball().GetComponent<EposFireball>();
            }
            Transform targetPos = this.fireball_target_center;
            Transform startTr = this.startTrCenter;
            if (characterComp.CurrentAttackMove.name.Contains("LeftRight"))
            {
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
            component.gameObject.SetActive(true);
            component.Throw(startTr, targetPos);
            if (characterComp.CurrentAttackMove.name.Contains("wingFireballFast"))
            {
                component.currentSpeed = 20.7f;
            }
            else if (characterComp.CurrentAttackMove.name.Contains("wingFireball"))
            {
                component.currentSpeed = 15f;
            }

            this.lastThrowTime = totalTime;
        }

        private void Awake()
        {
            this.gameplaysManager = GameplaysManager.Instance;
        }
    }
