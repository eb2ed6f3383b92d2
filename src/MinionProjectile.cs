/*
 * Flies a thrown projectile from a start transform toward a target point and hides it when its
 * flight ends. Throw places and aims the object and starts the flight. Update moves it each frame,
 * spins its model and, after a block bounce, adds a growing drop. OnTriggerEnter reacts only to
 * colliders named as projectile colliders: a player dagger tells a minion to die, while other
 * projectiles count as evaded, hit the player, or bounce off a block. Both handlers set
 * throwEndTime, and Update deactivates the object once that time passes.
 */
using System;
using UnityEngine;

public class MinionProjectile : MonoBehaviour
{
	/// <summary>
	/// Unit flight direction, set by Throw and replaced when the projectile bounces off a block.
	/// </summary>
	protected Vector3 throwDir = Vector3.zero;
	public float startSpeed = 3f;
	protected float currentSpeed;
	public float acc;
	/// <summary>
	/// A value above zero means the projectile is in flight; -1 means it is not moving.
	/// </summary>
	protected float throwStartTime = -1f;
	/// <summary>
	/// Time at which Update hides and deactivates the object; -1 means no end is scheduled.
	/// </summary>
	protected float throwEndTime = -1f;
	public float downAcc = 1f;
	protected float currentDownAcc;
	public AttackMoveData attackMoveData;
	protected GameObject playerGO;
	protected Character playerCharComp;
	protected GameplaysManager gameplaysManager;
	public GameObject gfxMdl;
	/// <summary>
	/// Inspector value of acc saved in Awake, because the dagger overload of Throw overwrites acc.
	/// </summary>
	protected float baseAcc;
	protected bool bouncing;
	public bool bounceOnBlock;
	protected bool isPlayerDagger;
	protected bool isQteProjectile;
	public ParticleSystem TrailFX;

	public static int GetBehaviourID()
	{
		return 1915196194;
	}

	void OnTriggerEnter(Collider other)
	{
		if (!other.name.Contains("projectiles_collider"))
		{
			return;
		}

		if (GameplaysManager.Instance.completedBattle)
		{
			return;
		}

		float gameTime = TimeManager.Instance.MasterSource.TotalTime;

		// Minion colliders react only to a player dagger still in flight; minion projectiles pass
		// through them. OnDieQte goes to the collider's parent.
		if (other.name.Contains("minion"))
		{
			if (isPlayerDagger && throwStartTime > 0f)
			{
				throwStartTime = -1;
				throwEndTime = gameTime;
				Effects.AddCachedEffect(transform.position, EffectsManager.Instance.Fx_Snow_puff, 2.6f, true);
				other.transform.parent.SendMessage("OnDieQte");
			}

			return;
		}

		bool evaded = false;

		// Evasion is checked only for moves whose first hit zone is Center. During KillQTE
		// gameplay, any projectile not marked as the QTE one counts as evaded.
		if (attackMoveData.firstHitZone == Character.EvadeDirections.Center)
		{
			evaded = (playerCharComp.IsEvading() || playerCharComp.IsHitDuringEvading() ||
				   (gameplaysManager.currentGameplayType == GameplaysManager.GameplayTypes.KillQTE && !isQteProjectile));
		}

		if (evaded)
		{
			// An evaded projectile keeps flying for one more second before Update disables it.
			throwEndTime = TimeManager.Instance.MasterSource.TotalTime + 1f;
			if (playerCharComp.IsEvading())
			{
				gameplaysManager.SendMessage("OnComboEvade");
			}
		}
		else
		{
			GameplaysManager.HitByBeastData data;

			data.beastGO = null;
			data.hitByMove = attackMoveData;
			data.characterComp = null;

			// The hit is reported even when the player blocks; the block only decides what the
			// projectile does next.
			playerGO.SendMessage("OnNotifyHit", data);

			if (playerCharComp.IsBlocking())
			{
				if (bounceOnBlock)
				{
					// Sideways axis perpendicular to the flight, used for the random left or right
					// spread.
					Vector3 deltaDir = Vector3.Cross(throwDir, Vector3.up);
					float horDir = UnityEngine.Random.Range(-0.6f, 0.6f);
					float verDir = 0.75f + UnityEngine.Random.Range(0f, 0.1f);
					float backDir = 0.55f;

					// Outside Fight, a throw along (0,0,1) bounces to (0,0.89,-0.18), which
					// normalizes to about (0,0.98,-0.2): almost straight up, slower and dropping
					// faster.
					if (gameplaysManager.currentGameplayType != GameplaysManager.GameplayTypes.Fight)
					{
						horDir = 0f;
						verDir = 0.89f;
						currentSpeed *= 0.45f;
						backDir = 0.18f;
						currentDownAcc += 0.49f;
					}
					else
					{
						currentSpeed *= 0.6f;
						GameAudioManager.Instance.PlaySound("Nanook/Goblin/goblin_knife_bounce", false);
					}

					throwDir = -throwDir * backDir + Vector3.up * verDir + deltaDir * horDir;
					throwDir.Normalize();

					// bouncing turns on the drop in Update for the 2.25 s before the projectile is
					// hidden.
					throwEndTime = gameTime + 2.25f;
					bouncing = true;
				}
				else
				{
					throwEndTime = gameTime;
				}
			}
			else
			{
				// With no block, the flight stops at once, and Update hides the object on its next
				// pass.
				throwStartTime = -1;
				throwEndTime = gameTime;
			}
		}
	}

	public void Throw(Transform startTr, Vector3 targetPos, bool _isQteProjectile)
	{
		gfxMdl.SetActive(true);

		bouncing = false;
		isPlayerDagger = false;
		isQteProjectile = _isQteProjectile;

		// Kinematic so that physics does not move it; Update sets the position directly.
		GetComponent<Rigidbody>().isKinematic = true;

		transform.position = startTr.position;
		transform.rotation = startTr.rotation;

		throwDir = targetPos - transform.position;
		throwDir.Normalize();

		// Restores the inspector acceleration in case a dagger throw replaced it.
		acc = baseAcc;

		currentSpeed = startSpeed;
		currentDownAcc = 0f;

		throwStartTime = TimeManager.Instance.MasterSource.TotalTime;
		throwEndTime = -1f;

		TrailFX.gameObject.SetActive(true);
		TrailFX.Clear();
		TrailFX.Play();
	}

	/// <summary>
	/// Overload for the player's dagger, which can kill minions in OnTriggerEnter.
	/// </summary>
	public void Throw(Transform startTr, Vector3 targetPos, float customAcc)
	{
		gfxMdl.SetActive(true);

		bouncing = false;
		isPlayerDagger = true;

		GetComponent<Rigidbody>().isKinematic = true;

		transform.position = startTr.position;
		transform.rotation = startTr.rotation;

		throwDir = targetPos - transform.position;
		throwDir.Normalize();

		acc = customAcc;

		currentSpeed = startSpeed;
		currentDownAcc = 0f;

		throwStartTime = TimeManager.Instance.MasterSource.TotalTime;
		throwEndTime = -1f;

		TrailFX.gameObject.SetActive(true);
		TrailFX.Clear();
		TrailFX.Play();
	}

	private void Awake()
	{
		playerGO = GameManager.Instance.playerGO;
		playerCharComp = playerGO.GetComponent<Character>();
		gameplaysManager = GameplaysManager.Instance;

		baseAcc = acc;
	}

	private void Update()
	{
		float gameTime = TimeManager.Instance.MasterSource.TotalTime;

		if (throwStartTime > 0)
		{
			float deltaTime = TimeManager.Instance.MasterSource.DeltaTime;

			// Speed grows by acc per second and the position moves by speed. With startSpeed 3 and
			// acc 0, it covers 3 units per second.
			currentSpeed += acc * deltaTime;
			transform.position = transform.position + throwDir * currentSpeed * deltaTime;

			// The spin starts only after the first 0.1 s of flight.
			if (gameTime - throwStartTime > 0.1f)
			{
				float rotSpeed = 580f;

				if (bouncing)
				{
					// While bouncing, the model spins the other way at 870 degrees per second.
					rotSpeed *= -1.5f;

					// The drop speed starts at currentDownAcc (0, or 0.49 after a bounce outside
					// Fight) and grows by downAcc per second.
					transform.position += Vector3.down * currentDownAcc * deltaTime;
					currentDownAcc += downAcc * deltaTime;
				}

				gfxMdl.transform.RotateAround(gfxMdl.transform.position + gfxMdl.transform.forward * 0.04f, gfxMdl.transform.right, rotSpeed * deltaTime);
			}
		}

		// Both timers are reset before deactivation, so the next Throw starts from a clean state.
		if (throwEndTime > 0 && gameTime >= throwEndTime)
		{
			gfxMdl.SetActive(false);
			TrailFX.gameObject.SetActive(false);

			throwStartTime = -1f;
			throwEndTime = -1f;

			gameObject.SetActive(false);
		}
	}

}
