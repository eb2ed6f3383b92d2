/*
 * Runs a small ambient creature. It idles and now and then runs to a random point near where it
 * spawned. It flees when the player comes within 2 units or taps it, then hides, leaves effects
 * and respawns 180 seconds later. An FSM keyed on States calls an enter and an exec callback,
 * driven from Update. FixedUpdate moves the rigidbody toward m_kNextPos while movable and
 * m_bUpdatePhy are set. Beyond 70 units from the player the model is hidden and the rigidbody made
 * kinematic, which also stops FixedUpdate movement.
 */
using UnityEngine;
using System;
using KGFUtils;
using DALTETEC.Core;
using Facebook.MiniJSON;

public class Critter : MonoBehaviour
{
	/// <summary>
	/// Seconds on the master time source between Escape hiding the creature and OnRespawn showing
	/// it again.
	/// </summary>
	static float RESPAWN_DELAY = 180.0f;
	/// <summary>
	/// Stored squared so it can be compared with SqrMagnitude directly; the real distance is 70
	/// units.
	/// </summary>
	static float DISAPPEAR_DISTANCE = 70.0f * 70.0f;

	public GameObject CustomMold;
	public bool AddMold = true;
	public float SPEED;
	public GameObject gfxMdl;
	public bool StayOnEscape = false;
	public float EscapeDelay;
	public bool AddPuff = true;
	public string escapeSound;
	public float escapeSoundVolume = 1.0f;
	public float escapeSoundDelay = 0;
	public string runSound;
	public bool isRunSound3D = false;
	public float runSoundVolume = 1.0f;
	public float runSoundDelay = 0;
	public string moldSound;
	public float moldSoundVolume = 1.0f;
	public float moldSoundDelay = 0;
	public bool runNoLoop = false;
	bool movable = false;
	public bool escapeJustOnIdle = false;
	/// <summary>
	/// Set by OnTap when escapeJustOnIdle is on and the creature is running; RunExec turns it into
	/// an escape once the run ends.
	/// </summary>
	bool haveToEscape = false;
	
	Animator m_pAnimator;
	float m_fActionTimer = -1f;
	float m_fAnimTimer = -1f;
	public float nextActionTimeMin = 3f;
	public float nextActionTimeMax = 8f;
	/// <summary>
	/// Seconds to wait from m_fActionTimer before Update starts another run.
	/// </summary>
	float m_fNextActionTimeout = 0f;
	
	float m_fAlpha;
	public float nextPosDistMin = -1f;
	public float nextPosDistMax = -1f;
	Vector3 m_kNextPos;
	/// <summary>
	/// Spawn anchor: every random run target is picked around this point, so wandering stays near
	/// where the creature was placed.
	/// </summary>
	Vector3 m_kFixedPos;
	float respawnTime = -1f;
	
	public enum States
	{
		IDLE = 0, 
		WALK,
		RUN,
		ESCAPE
	};

	FSMObject<WorldPlayer, States> fsm;
	bool m_bDisappearing;
	bool m_bUpdatePhy;
	SkinnedMeshRenderer m_pRenderer;
	int runHash;

	public static int GetBehaviourID() { return 1230992813; }



	void Awake()
	{
	
		runHash = Animator.StringToHash("Base Layer.run");
		m_kFixedPos = transform.position;
		m_pRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
		m_pAnimator = GetComponentInChildren<Animator>();
		m_fActionTimer = TimeManager.Instance.MasterSource.TotalTime;
		// The integer overload of Random.Range excludes its maximum, so the first run comes after
		// 0 or 1 second.
		m_fNextActionTimeout = UnityEngine.Random.Range(0,2);


		fsm.timeSource = TimeManager.Instance.MasterSource;

		fsm.AddState(States.IDLE, IdleEnter, IdleExec, VoidFun);
		fsm.AddState(States.RUN, RunEnter, RunExec, VoidFun);
		fsm.AddState(States.ESCAPE, EscapeEnter, EscapeExec, VoidFun);



		fsm.State = States.IDLE;


	}


	void Update ()
	{
		float fTime = TimeManager.Instance.MasterSource.TotalTime;

		// While a respawn is pending, distance checks, the FSM and action timing are all skipped.
		if (respawnTime > 0.0f)
		{
			if (fTime > respawnTime)
				OnRespawn();
			return;
		}

		// Squared distance to the player, reused below for both the 70-unit cull and the 2-unit
		// escape check.
		float fDist = Vector3.SqrMagnitude(WorldGame.Instance.PlayerTransform.position - GetComponent<Rigidbody>().position);
		if (fDist > DISAPPEAR_DISTANCE)
		{
			if (gfxMdl.activeSelf == true)
			{
				gfxMdl.SetActive(false);
				GetComponent<Rigidbody>().isKinematic = true;
			}

			return;
		}
		else
		{
			if (gfxMdl.activeSelf == false)
			{
				gfxMdl.SetActive(true);
				GetComponent<Rigidbody>().isKinematic = false; //NECESSARIO PER FARE FUNZIONARE L'OnTAP GESTITO DA UN TOUCH!!!
			}
		}


		fsm.Update();

		if (State == States.ESCAPE)
			return;


		// 4.0 is a squared distance, so the player must be within 2 units.
		if (fDist < 4.0f)
		{
			if (escapeJustOnIdle == false || (escapeJustOnIdle == true && State == States.IDLE))
			{
				State = States.ESCAPE;
				return;
			}
		}

		// Example: timeout 5 and last action at 10 means a run starts once time passes 15, and a
		// new timeout is drawn between nextActionTimeMin and nextActionTimeMax.
		if(fTime - m_fActionTimer > m_fNextActionTimeout)
		{
			m_fActionTimer = fTime;
			m_fNextActionTimeout = UnityEngine.Random.Range(nextActionTimeMin, nextActionTimeMax);
			State = States.RUN;
		}
	}


	void OnEnable()
	{

		haveToEscape = false;
		m_bDisappearing = false;
		gfxMdl.SetActive(true);

		GetComponent<Rigidbody>().isKinematic = false;
		State = States.IDLE;

		if (fsm.timeSource == null)
			fsm.timeSource = TimeManager.Instance.MasterSource;
	}


	void OnRespawn()
	{

		gfxMdl.SetActive(true);
		GetComponent<Rigidbody>().isKinematic = false;
		State = States.IDLE;
		respawnTime = -1f;

		EffectsManager.Instance.AddCollectEffect(GetComponent<Rigidbody>().position);
	}

	public States State
	{
		get{ return fsm.State; }
		set{ fsm.State = value; }
	}

	
	// ------------------------------------------------------------------------
	
	void VoidFun(WorldPlayer pSelf, float fTime){}
	
	// ------------------------------------------------------------------------
	
	void IdleEnter(WorldPlayer pSelf, float fTime)
	{
		// Stored so IdleExec can hard-play "stay" once 0.3 seconds after the crossfade began.
		m_fAnimTimer = fTime;
		if (runNoLoop)
			m_pAnimator.CrossFade("stay", 0.4f);
		else
			m_pAnimator.CrossFade("stay", 0.2f);

		m_bUpdatePhy = false;
	}

	void IdleExec(WorldPlayer pSelf, float fTime)
	{
		if (runNoLoop == false && m_fAnimTimer > 0 && fTime - m_fAnimTimer > 0.3f)
		{
			m_pAnimator.Play("stay");
			m_fAnimTimer = -1;
		}
	}

	// ------------------------------------------------------------------------


	void RunEnter(WorldPlayer pSelf, float fTime)
	{
		// Runs play faster while disappearing.
		m_pAnimator.speed = m_bDisappearing ? 1.6f : 1.25f;
		if (runNoLoop == false)
			m_pAnimator.CrossFade("run", 0.1f);
		m_fAnimTimer = fTime;
		// A positive nextPosDistMin selects targets measured from the current position rather than
		// the spawn point.
		if (nextPosDistMin > 0.0f)
			m_kNextPos = GetRandomPosWithMinDist(m_kFixedPos, GetComponent<Rigidbody>().position, nextPosDistMin, nextPosDistMax);
		else
			m_kNextPos = GetRandomPos(m_kFixedPos);

		m_bUpdatePhy = true;

		// Looping runners move at once; runNoLoop runners stay still until RunExec plays "run"
		// after 0.2 seconds.
		movable = !runNoLoop;

		if (runSound != string.Empty) {

			if (isRunSound3D) {
				//ACQUISISCE IN GAMEAUDIOMANAGER
				gameObject.SendMessage("Run3DSound", runSoundDelay, SendMessageOptions.DontRequireReceiver);

			} else {
				GameAudioManager.Instance.PlaySoundDelayed (runSound, runSoundVolume, runSoundDelay);
			}

		}
		
	}



	void RunExec(WorldPlayer pSelf, float fTime)
	{
		bool bWalkEnded = false;

		float fSqDist = Vector3.SqrMagnitude(m_kNextPos - GetComponent<Rigidbody>().position);
		// 5.0 is squared, so arriving within about 2.24 units ends the run.
		if (fSqDist <= 5.0f)
		{
			bWalkEnded = true;
		}
		
		// A non-looping run also ends once the run animation has played through once, at
		// normalized time 1.
		if (runNoLoop)
		{
			if (m_pAnimator.GetCurrentAnimatorStateInfo(0).nameHash == runHash)
			{
				if (m_pAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
				{
					bWalkEnded = true;
				}
			}
		}
		
		// A tap that arrived mid-run becomes an escape here instead of a return to idle.
		if (bWalkEnded)
		{
			movable = false;
			if (haveToEscape)
				State = States.ESCAPE;
			else
				State = States.IDLE;

			return;
		}
		
		if (m_fAnimTimer > 0 && fTime - m_fAnimTimer > 0.2f)
		{
			m_pAnimator.Play("run");
			m_fAnimTimer = -1;
			movable = true;
		}
	}


	// ------------------------------------------------------------------------
	
	void EscapeEnter(WorldPlayer pSelf, float fTime)
	{
		// Cleared so a pending tap from a run is not acted on twice.
		haveToEscape = false;
		if (runNoLoop == false)
			m_pAnimator.CrossFade("escape", 0.1f);

		m_fAnimTimer = fTime;
		if (StayOnEscape)
		{
			// StayOnEscape sinks the creature 0.45 units in place instead of fleeing.
			m_kNextPos = GetComponent<Rigidbody>().position + Vector3.down * 0.45f;
		}
		else
		{
			// Flee target lies 2.75 to 5 units away, on the side facing away from the player.
			m_kNextPos = GetEscapePos(GetComponent<Rigidbody>().position, 2.75f, 5.0f);
		}
		m_bUpdatePhy = true;

		if (escapeSound != string.Empty) {
			GameAudioManager.Instance.PlaySoundDelayed (escapeSound, escapeSoundVolume, escapeSoundDelay);
		}

		movable = !runNoLoop;

	}
	
	
	
	void EscapeExec(WorldPlayer pSelf, float fTime)
	{
	
		// From 0.1 seconds after entry until Escape fires, the escape animation runs at speed 1.8
		// and movement is allowed.
		if (m_fAnimTimer > 0 && fTime - m_fAnimTimer > 0.1f)
		{
			m_pAnimator.speed = 1.8f;
			m_pAnimator.Play("escape");
			movable = true;
		}

		// Resetting m_fAnimTimer to -1 makes Escape fire only once per escape.
		if (m_fAnimTimer > 0 && fTime - m_fAnimTimer > EscapeDelay)
		{
			m_fAnimTimer = -1;

			Escape();

			m_pAnimator.speed = 1f;

		}

	}

	void FixedUpdate()
	{
		// Hidden or culled creatures are kinematic and must not be moved here.
		if(GetComponent<Rigidbody>().isKinematic)
			return;

		if (!m_bUpdatePhy)
			return;
			
		if (movable && State != States.ESCAPE)
		{
			// Example: SPEED 2 and a 0.02 second fixed step move the creature 0.04 units toward
			// the target per step.
			GetComponent<Rigidbody>().MovePosition(Vector3.MoveTowards(GetComponent<Rigidbody>().position, m_kNextPos, SPEED * Time.fixedDeltaTime));
			UpdateRotation();
		}
		else if (State == States.ESCAPE && movable)
		{
			// Escaping moves at 1.5 times SPEED, and StayOnEscape keeps its facing.
			GetComponent<Rigidbody>().MovePosition(Vector3.MoveTowards(GetComponent<Rigidbody>().position, m_kNextPos, SPEED * 1.5f * Time.fixedDeltaTime));
			if (!StayOnEscape)
				UpdateRotation();
		}
	}


	void Escape()
	{	
		// Quest and achievement progress is chosen from the object name; Rabbit and FireToad are
		// exclusive, while Crab or Paguro is checked separately.
		if (name.Contains ("Rabbit")) {
			AchievementsManager.Instance.AddStep ("ScareRabbits", 1);
			QuestManager.Instance.Notify ("GenericTaskDone", QuestStep.GenericTaskTypes.ScareRabbit, false);
		}
		else if (name.Contains ("FireToad")) {
			QuestManager.Instance.Notify ("GenericTaskDone", QuestStep.GenericTaskTypes.ScareFireToad, false);
		}

		if (name.Contains ("Crab") || name.Contains ("Paguro")) {
			QuestManager.Instance.Notify ("GenericTaskDone", QuestStep.GenericTaskTypes.ScareCrabs, false);
		}
		
		if (AddPuff)
			EffectsManager.Instance.AddPuff( GetComponent<Rigidbody>().position + Vector3.down * 0.165f);
		EffectsManager.Instance.AddCollectEffect( GetComponent<Rigidbody>().position + Vector3.down * 0.165f);
		if (AddMold)
		{
			Vector3 vMoldPosition = GetComponent<Rigidbody>().position + Vector3.down * 0.15f;

			// Without a CustomMold the shared mold effect is used; otherwise a cached copy of the
			// custom one is placed and sent Reset.
			if (CustomMold == null)
			{
				EffectsManager.Instance.AddMold(vMoldPosition);
			}
			else
			{
				GameObject pCachedEffect = Effects.AddCachedEffect(vMoldPosition, CustomMold, 10.0f, true);
				pCachedEffect.SendMessage("Reset");
			}
			
		}

		if (moldSound != string.Empty) {
			GameAudioManager.Instance.PlaySoundDelayed (moldSound, moldSoundVolume, moldSoundDelay);
		}

		gfxMdl.SetActive(false);
		GetComponent<Rigidbody>().isKinematic = true;
		// Update now only waits for this time and then calls OnRespawn.
		respawnTime = TimeManager.Instance.MasterSource.TotalTime + RESPAWN_DELAY;

	}
	
	void UpdateRotation()
	{
		// After normalizing, the length is 1 or 0, so this check only skips the zero vector that
		// comes from standing on the target.
		Vector3 direction = ( (m_kNextPos) - GetComponent<Rigidbody>().position).normalized;
		if(direction.sqrMagnitude <= 0.1f)
			return;

		Quaternion dest = Quaternion.LookRotation(direction);
		// Keeps the rigidbody's current x and z components and takes y and w from the look
		// rotation.
		Quaternion newRot = new Quaternion(GetComponent<Rigidbody>().rotation.x, dest.y, GetComponent<Rigidbody>().rotation.z, dest.w);

		if (GetComponent<Rigidbody>().rotation != newRot)
		{
			// Eases toward the target at a factor of DeltaTime times 6 each physics step.
			GetComponent<Rigidbody>().rotation = Quaternion.Lerp(GetComponent<Rigidbody>().rotation, newRot, TimeManager.Instance.MasterSource.DeltaTime * 6);
		}
	}


	/// <summary>
	/// Offsets the start by fMin to fMax along forward or back and again along right or left,
	/// picking a side for each at random. With the defaults this lands 1.5 to 3.5 units out on each
	/// axis, using the creature's current facing.
	/// </summary>
	Vector3 GetRandomPos(Vector3 kStartPos, float fMin = 1.5f, float fMax = 3.5f)
	{
		Vector3 vPos = kStartPos;
		if (UnityEngine.Random.Range(0, 2) == 0)
			vPos += transform.forward * UnityEngine.Random.Range(fMin, fMax);
		else
			vPos += -transform.forward * UnityEngine.Random.Range(fMin, fMax);

		if (UnityEngine.Random.Range(0, 2) == 0)
			vPos += transform.right * UnityEngine.Random.Range(fMin, fMax);
		else
			vPos += -transform.right * UnityEngine.Random.Range(fMin, fMax);
		
		return vPos;
	}


	Vector3 GetRandomPosWithMinDist(Vector3 kStartPos, Vector3 kActualPos, float fMin = 1.5f, float fMax = 3.5f)
	{
		// Within 1 unit of the spawn point this falls back to a plain random point around it.
		if ((kStartPos - kActualPos).sqrMagnitude < 1.0f)
			return GetRandomPos(kStartPos, fMin, fMax);
		Vector3 kPos = GetRandomPos(kStartPos);
		// Otherwise it heads from the current position toward a random point around the spawn,
		// travelling fMin to fMax units.
		return kActualPos + (kPos - kActualPos).normalized * UnityEngine.Random.Range(fMin, fMax);
	}


	Vector3 GetEscapePos(Vector3 kStartPos, float fMin = 1.5f, float fMax = 3.5f)
	{
		Vector3 vPos = kStartPos;
		// Starts from the direction away from the player, then adds up to 1.25 of the horizontal
		// perpendicular; for example, adding 1 turns the path 45 degrees before it is
		// renormalized.
		Vector3 dir = (GetComponent<Rigidbody>().position - WorldGame.Instance.PlayerTransform.position);
		dir.Normalize();
		Vector3 dir2 = Vector3.Cross(dir, Vector3.up);
		dir += UnityEngine.Random.Range(-1.25f, 1.25f) * dir2;
		dir.Normalize();
		vPos += dir * UnityEngine.Random.Range(fMin, fMax);

		return vPos;
	}

	
	void OnTap()
	{
		// Taps are ignored while disappearing or already escaping.
		if (m_bDisappearing || State == States.ESCAPE)
			return;


		EffectsManager.Instance.AddCritterTap(transform.position);

		// With escapeJustOnIdle, a tap during a run is deferred until the run ends.
		if (escapeJustOnIdle == true && State == States.RUN)
			haveToEscape = true;
		else
			State = States.ESCAPE;

	}

}
