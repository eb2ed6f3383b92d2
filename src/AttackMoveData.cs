/*
 * Adds only public fields to MoveData and no methods, so every value here is tuning data set on
 * the instance.
 */
using UnityEngine;

// An attack: its clips (charge, attack, return, being blocked), its hit windows in the attack clip's normalized time,
// the evade that avoids it, its damage kind, and the camera moves and shake that go with it.
public class AttackMoveData : MoveData
{
	/// <summary>
	/// Clip names default to empty and speeds to 1; beingBlockedAnim has no speed field of its own.
	/// </summary>
	public string chargeAnim = string.Empty;
	public float chargeAnimSpeed = 1f;
	public string attackAnim = string.Empty;
	public float attackAnimSpeed = 1f;
	public string attackReturnAnim = string.Empty;
	public float attackReturnAnimSpeed = 1f;
	public string beingBlockedAnim = string.Empty;

	public bool isSecondPartOfCombo;
	public bool singleLongMove;
	public float chargeWaitTime;
	public float whiffLockTime;
	public float blockLockTime = 0.1f;
	public float hitLockTime = 0.1f;

	public Character.EvadeDirections correctEvade = Character.EvadeDirections.Left;
	public Character.EvadeDirections firstHitZone = Character.EvadeDirections.Center;
	/// <summary>
	/// By default the attack has a first window from 0.5 to 0.6 in the attack clip, while the
	/// second zone is None and its window spans 0 to 0.
	/// </summary>
	public Character.EvadeDirections secondHitZone = Character.EvadeDirections.None;
	public float firstHitMinTime = 0.5f;
	public float firstHitMaxTime = 0.6f;
	public float secondHitMinTime;
	public float secondHitMaxTime;
	public float beingBlockedAnticipation;
	/// <summary>
	/// Both bounds default to -1, below any normalized clip time, unlike the hit windows' positive
	/// defaults.
	/// </summary>
	public float rallentyMinCheckTime = -1f;
	public float rallentyMaxCheckTime = -1f;

	public PlayerFightLogic.HitDirections hitDirection;
	public PlayerFightLogic.HitTypes hitType;
	public PlayerFightLogic.PlayerAttackTypes playerAttackType;
	public int shieldDamage = 10;

	public CameraManager.ShakeTypes shakeType = CameraManager.ShakeTypes.None;
	public float shakeIntensity;
	public float shakeDuration;
	public float shakeSmoothStart;
	public float shakeSmoothEnd;
	public GameObject groundSmashFx;
	public Vector3 effectOffset;

	/// <summary>
	/// interpDuration (0.5) sits with targetOffset and sourceOffset, and interpDurationAttack (0.3)
	/// with the attack pair. interpDurationReturn (0.5) and sourceOffsetHeavyHit stand alone.
	/// </summary>
	public bool lockCamera;
	public Vector3 targetOffset;
	public Vector3 sourceOffset;
	public float interpDuration = 0.5f;
	public Vector3 targetOffsetAttack;
	public Vector3 sourceOffsetAttack;
	public float interpDurationAttack = 0.3f;
	public float interpDurationReturn = 0.5f;
	public Vector3 sourceOffsetHeavyHit;
}
