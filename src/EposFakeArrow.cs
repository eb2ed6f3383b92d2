/*
 * Moves a decorative projectile in a straight line from a start transform toward a target point,
 * then hides it. Throw places it, aims it and starts both the flight and the trail coroutine.
 * Update advances it each frame until 0.7 s of the effects clock have passed, then plays a strike
 * sound and runs the disable coroutine. Trails are toggled in two frames, with their time zeroed
 * first, so that teleporting the object never draws a streak. throwStartTime and throwEndTime act
 * as the in-flight flags: a value of -1 means idle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EposFakeArrow : MonoBehaviour
    {
        protected Vector3 throwDir;
        protected float currentSpeed;
        protected float throwStartTime;
        /// <summary>
        /// Starts at -1 so Update's end check stays off until Throw sets a real end time.
        /// </summary>
        protected float throwEndTime = -1f;
        protected float currentDownAcc;
        /// <summary>
        /// Acceleration that Throw copies into acc at the start of every throw; nothing shown
        /// assigns it, so it keeps its default of 0.
        /// </summary>
        protected float baseAcc;
        /// <summary>
        /// Trail lifetime captured in Awake and restored after each zeroed launch frame.
        /// </summary>
        protected float trailRendererTime;
        public float acc;
        public float startSpeed = 3f;
        public float downAcc = 1f;
        public GameObject gfxMdl;

        public TrailRenderer[] trailRenderers;
        public ParticleSystem TrailFX;

        public static int GetBehaviourID()
        {
            return 1585821814;
        }

        public void Throw(Transform startTr, Vector3 targetPos)
        {
            this.gfxMdl.SetActive(true);
            base.transform.position = startTr.position;
            base.transform.rotation = startTr.rotation;
            // Normalized, so currentSpeed alone sets how fast the arrow moves along this
            // direction.
            this.throwDir = (targetPos - base.transform.position).normalized;
            this.acc = this.baseAcc;
            this.currentSpeed = this.startSpeed;
            this.currentDownAcc = 0f;
            this.throwStartTime = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;
            // Fixed 0.7 s lifetime; Update ends the flight once the effects clock reaches this
            // time.
            this.throwEndTime = this.throwStartTime + 0.7f;
            this.EnableTrails();
        }

        private void EnableTrails()
        {
            base.StartCoroutine(this.EnableFakeArrowCoroutine());
        }
        /// <summary>
        /// A TrailRenderer with time 0 keeps no points. Zeroing it before activation and restoring
        /// it only after the frame ends means the jump from the old position to startTr is never
        /// drawn as a trail.
        /// </summary>
        private IEnumerator EnableFakeArrowCoroutine()
        {
            foreach (TrailRenderer trailRenderer in trailRenderers)
            {
                trailRenderer.time = 0f;
                trailRenderer.gameObject.SetActive(true);
            }
            yield return new WaitForEndOfFrame();
            foreach (TrailRenderer trailRenderer in trailRenderers)
            {
                trailRenderer.time = trailRendererTime;
            }

        }

        private void DisableTrails()
        {
            int i = 0;
            while (i < this.trailRenderers.Length)
            {
                TrailRenderer trailRenderer = this.trailRenderers[i];
                trailRenderer.gameObject.SetActive(false);
                i++;
            }
        }

        /// <summary>
        /// Mirrors the enable sequence. The model is hidden and trail time zeroed now, and objects
        /// are deactivated only at the end of the frame, so the trails collapse instead of freezing
        /// in place.
        /// </summary>
        private IEnumerator DisableFakeArrowCoroutine()
        {
            this.gfxMdl.SetActive(false);
            int j = 0;
            while (j < this.trailRenderers.Length)
            {
                TrailRenderer trailRenderer = this.trailRenderers[j];
                trailRenderer.time = 0f;
                j++;
            }
            yield return new WaitForEndOfFrame();
            this.DisableTrails();
            base.gameObject.SetActive(false);
        }

        private void Awake()
        {
            // Only the first renderer's time is read and reused for every trail; with an empty
            // array the restore value stays 0.
            if (trailRenderers.Length > 0)
                trailRendererTime = trailRenderers[0].time;
            this.DisableTrails();
        }

        private void Update()
        {
            float totalTime = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;
            // throwStartTime is positive only between Throw and the end of the flight, so an idle
            // arrow is not moved.
            if (this.throwStartTime > 0f)
            {
                // Movement uses the master clock's delta, while the end check uses the
                // interpolated effects clock.
                float deltaTime = TimeManager.Instance.MasterSource.DeltaTime;
                this.currentSpeed += this.acc * deltaTime;
                base.transform.position += this.throwDir * this.currentSpeed * deltaTime;
                // Keeps the model facing its direction of travel.
                base.transform.LookAt(base.transform.position + this.throwDir);
            }
            if (this.throwEndTime > 0f && totalTime >= this.throwEndTime)
            {
                // Reset both times before starting the coroutine so that later frames neither move
                // the arrow nor restart the disable sequence.
                this.throwStartTime = -1f;
                this.throwEndTime = -1f;
                // Random.Range with ints excludes the maximum, so the suffix is 0, 1 or 2.
                GameAudioManager.Instance.PlaySound("sword_strikes" + UnityEngine.Random.Range(0, 3), false);

                base.StartCoroutine(this.DisableFakeArrowCoroutine());
                return;
            }
        }
    }
