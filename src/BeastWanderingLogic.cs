/*
 * Drives a beast's idle wandering from the master clock. Update waits for nextMoveTime, then
 * StartNewMove picks a random point inside the wander area, hands it to CharacterScriptedMovement
 * and schedules the next move. Between moves, UpdateRotation turns the beast toward targetPos.
 * When the parent spawner locks the beast, Awake pins it to the battle's first beast position, and
 * Update only holds it there facing the player or lookAtTarget. Timers use -1 as "not scheduled",
 * and OnEnable, OnDisable and OnRespawnBattle reset them.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization.Formatters.Binary;

public class BeastWanderingLogic : Logic
{		
	protected CharacterScriptedMovement characterScriptedMovement;
	protected GameObject wanderArea;
	
	protected Character character;
	protected CharacterAnimator characterAnim;
	
	public MoveData wanderMove;
	public MoveData stopMove;
	public GenericAnimData idleMove;
		
	/// <summary>
	/// Update ignores any value not above zero, so -1 means no move is pending.
	/// </summary>
	protected float nextMoveTime = -1;	
	protected float arrivalTime = -1;	
	protected bool firstMove = true;	
	protected Vector3 startPosition;	
	protected float advanceTime = -1;	
	protected float advanceAnimTime = -1;	
	protected bool rotCompleted;
	protected Vector3 targetPos;
	protected GameObject playerGO;

	public Transform lookAtTarget;
	
	protected bool stopped;
	
	public float wanderMoveSpeed = 5f;
	public float stopDuration = 10f;
	public float rotationSpeed = 2.5f;
	protected bool lookAtPlayer = true;

	protected bool lockPosition;
	
	protected bool willDoSpecialAnim;
	
	protected bool awakeDone;
	
	/// <summary>
	/// If the previous call set willDoSpecialAnim, this call only plays stopMove and waits
	/// stopDuration; otherwise it starts a walk to a new random target.
	/// </summary>
	void StartNewMove()
	{
		float curTime = TimeManager.Instance.MasterSource.TotalTime;
		
		if (willDoSpecialAnim)
		{
			character.CurrentMove = stopMove;
			character.SendMessage("OnStartNewMove");
			
			nextMoveTime = curTime + stopDuration;
			
			willDoSpecialAnim = false;
						
		}
		else
		{
			stopped = false;
						
			// Each axis is drawn from [-1, 1] and halved to [-0.5, 0.5] before it goes through the
			// wander area's transform, so targets fall inside that square of the area's local
			// space.
			Vector3 randomPos = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0, UnityEngine.Random.Range(-1f, 1f));
		
			randomPos = (wanderArea.transform.TransformPoint(randomPos * 0.5f));
			
			targetPos = new Vector3(randomPos.x, transform.position.y, randomPos.z);
			
			
			Vector3 dirpos = targetPos - 	transform.position;
			float angleMe = Vector3.Angle(dirpos, transform.forward);
		
			// A target closer than 1.5 units, or more than 100 degrees off the current facing, is
			// rerolled once; the second roll is used without being checked again.
			if (dirpos.magnitude < 1.5f || angleMe > 100)
			{
				randomPos = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0, UnityEngine.Random.Range(-1f, 1f));
			
				randomPos = (wanderArea.transform.TransformPoint(randomPos * 0.5f));
			}
			
		
			targetPos = new Vector3(randomPos.x, transform.position.y, randomPos.z);
		
			// Duration is distance over speed: a target 10 units away at wanderMoveSpeed 5 takes 2
			// seconds.
			float interpDuration = (targetPos - 	transform.position).magnitude / wanderMoveSpeed;
		
			arrivalTime = curTime + interpDuration;
		
			characterScriptedMovement.OnSetScriptedMovement(targetPos, transform.rotation, CameraManager.EasingTypes.EaseOutQuad, 
                                                        interpDuration, 
                                                        true, 
                                                        0, true, 0.92f, false
                                                        );
			
			// The usual wait is travel time plus stopDuration plus 0 to 3 seconds of jitter, for
			// example 2 + 10 + 1.4 = 13.4 seconds from now.
			nextMoveTime = TimeManager.Instance.MasterSource.TotalTime + stopDuration + interpDuration + UnityEngine.Random.Range(0f, 3f);

			
			if (stopMove != null)
			{
				// The int Range(0, 3) yields 0, 1 or 2, so one move in three is followed by the
				// stop animation. In that case the next call comes at arrival and plays stopMove
				// instead of walking.
				if (UnityEngine.Random.Range(0, 3) == 0)
				{
					willDoSpecialAnim = true;
					nextMoveTime = TimeManager.Instance.MasterSource.TotalTime + interpDuration;
				}
			}
			
			
			OnAdvanceAnim();			
			
			// Clearing rotCompleted lets Update resume turning toward the new target.
			rotCompleted = false;
		}
		
	}
	
	void OnAdvanceAnim()
	{
		character.CurrentMove = wanderMove;
		character.SendMessage("OnStartNewMove");
		
		advanceAnimTime = -1;
	}
	
	void OnAdvance()
	{
		
		float interpDuration = (targetPos - 	transform.position).magnitude / wanderMoveSpeed;
		
		characterScriptedMovement.OnSetScriptedMovement(targetPos, transform.rotation, CameraManager.EasingTypes.EaseOutQuad, 
                                                        interpDuration, 
                                                        false, 
                                                        0,  true, 0.92f,  true
                                                        );
		
		advanceTime = -1;
	}
	
	/// <summary>
	/// Re-enables the logic and puts the beast back at the position captured in Awake. The first
	/// wander starts half a second later, with no pending stop animation.
	/// </summary>
	void OnRespawnBattle()
	{
		this.enabled = true;
		transform.position = startPosition;
		nextMoveTime = TimeManager.Instance.MasterSource.TotalTime + 0.5f;
		
		willDoSpecialAnim = false;
	}
	
	void OnEnable()
	{
		// A dead character keeps its old idle data and timers, so no move is scheduled.
		if (character.IsDead) return;
		
		character.CurrentIdleData = idleMove;
		nextMoveTime = TimeManager.Instance.MasterSource.TotalTime + 0.5f;
		
		firstMove = true;
		
		stopped = false;
		
		willDoSpecialAnim = false;
	}	

	void OnDisable()
	{		
		// With every timer cleared, Update starts no moves. A live character is also sent to idle
		// and its scripted movement is halted; both messages tolerate having no receiver.
		nextMoveTime = -1;
		advanceAnimTime = -1;
		advanceTime = -1;
		
		if (!character.IsDead)
		{
			gameObject.SendMessage("OnIstantIdle", SendMessageOptions.DontRequireReceiver);
			characterScriptedMovement.SendMessage("OnStopImmediately", SendMessageOptions.DontRequireReceiver);
		}
	}
	

	void Awake()
	{
		characterScriptedMovement = gameObject.GetComponent<CharacterScriptedMovement>();
		
		character = gameObject.GetComponent<Character>();
		characterAnim = gameObject.GetComponent<CharacterAnimator>();
		
		// Needs a MonsterSpawner on this object or a parent. Its wanderArea and lock settings
		// decide which branch below runs.
		MonsterSpawner spawner = transform.GetComponentInParent<MonsterSpawner>();
		
		wanderArea = spawner.wanderArea;
			
		// A locked beast is placed at firstBeastPos. That comes from the spawner's battle prefab,
		// reparented under the spawner and zeroed, or else from BattleData on the direct parent.
		if (spawner.lockBeast)
		{			
			playerGO = GameManager.Instance.playerGO;			
			lockPosition = true;			
			lookAtPlayer = spawner.lookAtPlayer;

			if (spawner.battlePrefab != null)
			{
				spawner.battlePrefab.transform.parent = spawner.transform;
				spawner.battlePrefab.transform.localPosition = Vector3.zero;
				spawner.battlePrefab.transform.localRotation = Quaternion.identity;
				
				transform.position = spawner.battlePrefab.GetComponent<BattleData>().firstBeastPos.transform.position;
			}
			else
			{
				transform.position = transform.parent.GetComponent<BattleData>().firstBeastPos.transform.position;
			}
			
			
			if (wanderArea != null)
			{
				GameObject.Destroy(wanderArea);
				wanderArea = null;
			}
		}
		else
		{
			// A wandering beast keeps the area object for its transform, which StartNewMove uses
			// to map its random points, but the area loses its mesh components so it is not drawn.
			GameObject.Destroy(wanderArea.GetComponent<MeshFilter>());		
			GameObject.Destroy(wanderArea.GetComponent<MeshRenderer>());
		}
	
		// Captured after placement, so a locked beast or a respawn returns to the battle position.
		startPosition = transform.position;

		awakeDone = true;
	}
	
	void Update()
	{
		if (!this.enabled) return;		
		if (character.IsDead) return;
		
		if (lockPosition)
		{	
			if (lookAtPlayer)
			{
				// Setting the look point to the beast's own height keeps it from pitching toward
				// the player.
				Vector3 lookAtPoint = playerGO.transform.position;			
				lookAtPoint.y = transform.position.y;
				transform.LookAt(lookAtPoint);
			}
			else
			{
				if (lookAtTarget != null)
				{
					transform.LookAt(lookAtTarget.position);
				}
			}
			
			// Rewritten every frame so a locked beast stays at startPosition, and the wander
			// timers below are never checked.
			transform.position = startPosition;	
			return;
		}		
		
		float curTime = TimeManager.Instance.MasterSource.TotalTime;
		
		if (nextMoveTime > 0 && curTime > nextMoveTime)
		{
			StartNewMove();
		}
		
		
		if (!rotCompleted)
		{
			UpdateRotation();
		}
	}
	
	void UpdateRotation()
	{
		// normalized gives zero when the beast is effectively at the target, so the check below
		// stops turning only in that case.
		Vector3 newDir = (targetPos - transform.position).normalized;
		
		if (newDir.sqrMagnitude <= 0.1f)
		{
			return;
		}
	
		Quaternion newRot = Quaternion.LookRotation(newDir);
		
		// Combines the current rotation's x and z components with the target rotation's y and w.
		Quaternion res = new Quaternion(transform.rotation.x, 
                                        newRot.y, 
                                        transform.rotation.z, 
                                        newRot.w);
		
		// Unity's quaternion equality is approximate, so the per-frame lerp by DeltaTime times
		// rotationSpeed eventually counts as equal and sets rotCompleted.
		if (transform.rotation != res)
		{
			transform.rotation = Quaternion.Lerp(transform.rotation, 
                                                    res,
                                             TimeManager.Instance.MasterSource.DeltaTime * rotationSpeed);
		}
		else
		{
			rotCompleted = true;
		}
	}
}
