/*
 * Makes a tappable world pickup that pays a random reward on each tap and deactivates after a set
 * number of taps, optionally coming back later. Start hooks the tap handler. OnTapGoldBag rolls
 * the reward, swaps the model for an animated copy and counts taps. Update runs a throttled
 * distance check that shows the model, its particles and its collider near the player, and grows
 * the model back after a respawn begun by ReactivateAfter.
 */
using UnityEngine;
using System.Collections;

public class GoldBag : MonoBehaviour
{
	/// <summary>
	/// Acts only as an on/off switch: above zero the bag is scheduled to return, but the delay
	/// comes from the gameplay manager's tapping-item range.
	/// </summary>
	public int	RespawnTime;
	
	/// <summary>
	/// Number of taps the bag takes before it deactivates, compared against m_iNumTaps after each
	/// tap's reward.
	/// </summary>
	public int	Value;

	public GameObject	GoldBagModel;
	
	/// <summary>
	/// Shared by all instances and filled only by the first Start to run.
	/// </summary>
	private static GoldBag[] m_aGoldBags = null;

	/// <summary>
	/// Taps since the last respawn; ReactivateAfter resets it to zero.
	/// </summary>
	private int m_iNumTaps;

	/// <summary>
	/// Full-size model scale captured in Start; the respawn animation grows the model back to it.
	/// </summary>
	private Vector3 m_kStartScale = Vector3.one;
	
	/// <summary>
	/// Time of the last distance check, used to limit checks to one per 0.2 seconds.
	/// </summary>
	private float m_fUpdateTimer;
	
	/// <summary>
	/// True from a respawn until the model has grown back; taps are ignored and distance checks
	/// skipped meanwhile.
	/// </summary>
	private bool m_bRespawning;
	
	public GameObject ParticleEffect;
	private GameObject pFX;

	public GameObject distanceFxPrefab;
	private GameObject pDisFX;

	/// <summary>
	/// Both limits are compared against squared distance, so they match about 31.6 and 69.3 world
	/// units.
	/// </summary>
	protected float PARTICLE_DISTANCE = 1000.0f;
	protected float ACTIVATE_DISTANCE = 4800.0f;
	protected Vector3 particlesPosition = Vector3.zero;
	protected Vector3 particlesRotation = Vector3.zero;
	protected Vector3 distanceEffectPosition = Vector3.zero;
	protected Vector3 distanceEffectRotation = Vector3.zero;
	protected float distanceEffectStartSize = 3f;

	/// <summary>
	/// Time at which the hidden model is shown again after a tap; -1 means nothing is pending.
	/// </summary>
	protected float reactivateBagTime = -1f;

	public static int GetBehaviourID()
	{return 2072677600;}
	
	// Use this for initialization
	void Start ()
	{
		if (m_aGoldBags == null)
		{
			m_aGoldBags = (GoldBag[])FindObjectsOfType(typeof(GoldBag));
		}

		m_kStartScale = GoldBagModel.transform.localScale;

		// The handler is registered by its name as a string, so renaming OnTapGoldBag breaks the
		// link.
		this.gameObject.GetComponent<OnTapSignal>().OnTap.AddTarget(this.gameObject, "OnTapGoldBag");

		// Offsets are in the bag's local space because Update parents the effects to it.
		particlesPosition = new Vector3(-0.025f, 0.16931f, 0.0f);
		particlesRotation = new Vector3(-90.0f, 0.0f, 0.0f);
		distanceEffectPosition = new Vector3(0.0f, 0.0f , 0.0f);
	}

	void OnTapGoldBag()
	{
		if(m_bRespawning)
		{
			return;
		}
		
		GameObject goPackedBag = null;
		// Keyed by the Item component's ID; with no animated copy the static model stays visible
		// and only the reward runs.
		WorldGame.Instance.AnimatedMolds.TryGetValue(this.gameObject.GetComponent<Item>().ID, out goPackedBag);
		if (goPackedBag != null)
		{
			// Toggling off then on restarts the copy even if it is still active from an earlier
			// tap.
			goPackedBag.SetActive(false);
			goPackedBag.SetActive(true);
			goPackedBag.transform.position = GoldBagModel.transform.position;
			goPackedBag.transform.rotation = GoldBagModel.transform.rotation;
			goPackedBag.transform.localScale = GoldBagModel.transform.localScale;
			GoldBagModel.SetActive (false);
			// Hide with a lag 
			reactivateBagTime = TimeManager.Instance.MasterSource.TotalTime + 0.15f;
		}

		// Generate pickable items
		bool DropCoins = false;
		
		// Integer Random.Range excludes its upper bound, so this hits with chance 1 in
		// itemFindingProb: a value of 20 gives 5 percent, and a value of 1 or less never hits.
		DropCoins = Random.Range(0, GameplaysManager.Instance.itemFindingProb)==1 && GameData.CheckCanWinBigMold();

		if(DropCoins)
		{
			#region DROP_ARTIFACTS
			// When no artifact drops, the rare roll falls back to a single gem.
			Artifact.ArtifactTypes eArtifact = ArtifactsManager.Instance.DropArtifactTapping();
			if (eArtifact != Artifact.ArtifactTypes.None)
			{
				EffectsManager.Instance.AddItemCoinCommon(base.gameObject.transform.position + new Vector3(0f, 0.33f, 0f), 1, 0.5f);
				EffectsManager.Instance.ShakeEffect(CameraManager.ShakeTypes.MoreDown,0.012f,0.11f,0.0f,0f);
				GameAudioManager.Instance.PlaySound("Interface/get_diamond", 0.75f);
				// Started on the game manager so the delay still completes if this bag deactivates
				// on this same tap.
				GameManager.Instance.StartCoroutine(WillOpenArtifactMenu(eArtifact));
			}
			else
			{
				EffectsManager.Instance.AddGemCoin(base.gameObject.transform.position + new Vector3(0f, 0.33f, 0f), 1, 0.5f);
				EffectsManager.Instance.ShakeEffect(CameraManager.ShakeTypes.MoreDown,0.01f,0.11f,0.0f,0f);
				GameAudioManager.Instance.PlaySound("Interface/get_diamond", 0.75f);
				AchievementsManager.Instance.AddStep("TapTapGem", 1);
				
				GameData.AddGems(1, true);
				
			}
			#endregion DROP_ARTIFACTS
		}
		else
		{
			bool dropPotion = false;
			int potionProb = (int)BeastQuestDataLoader.Instance.GetConfigValue("Potion_Finding_Probability_Tapping");
			// Compared with 0 rather than 1, so a config value of 1 or less always drops when
			// CheckCanWinBigMold allows it.
			dropPotion = Random.Range(0, potionProb)==0 && GameData.CheckCanWinBigMold();
			if(dropPotion)
			{
				EffectsManager.Instance.AddPotionCoin(base.gameObject.transform.position + new Vector3(0f, 0.32f, 0f), 1, 0.5f);
				EffectsManager.Instance.ShakeEffect(CameraManager.ShakeTypes.MoreDown,0.01f,0.11f,0.0f,0f);				
				GameAudioManager.Instance.PlaySound("Interface/potion_collect", 0.75f);
				GameData.AddPotions(1);
				AchievementsManager.Instance.AddStep("TapTapPotion", 1);
			}
			else
			{
				// Gems Finding Probability
				bool dropGem =false;			
				int gemProb = (int)BeastQuestDataLoader.Instance.GetConfigValue("Gem_Finding_Probability_Tapping");
				dropGem = Random.Range(0,gemProb)==0 && GameData.CheckCanWinBigMold();
				
				if(dropGem)
				{
					EffectsManager.Instance.AddGemCoin(base.gameObject.transform.position + new Vector3(0f, 0.32f, 0f), 1, 0.5f);
					EffectsManager.Instance.ShakeEffect(CameraManager.ShakeTypes.MoreDown,0.01f,0.11f,0.0f,0f);
					GameAudioManager.Instance.PlaySound("Interface/get_diamond", 0.75f);
					AchievementsManager.Instance.AddStep("TapTapGem", 1);
					
					GameData.AddGems(1, true);
				}
				else
				{
					int iGold;

					// The upper bound is excluded, so the base payout is 1 or 2 before the
					// multiplier.
					iGold = Random.Range(1, 3);
					
					iGold = GameData.ApplyCoinsMultiplier(iGold);
				
					EffectsManager.Instance.AddCoin(base.gameObject.transform.position, 1, 0.3f);
					EffectsManager.Instance.ShakeEffect(CameraManager.ShakeTypes.MoreDown,0.001f,0.1f,0.0f,0f);
					GameData.AddGold(iGold, true, true);
					
					AchievementsManager.Instance.AddStep("GoldBag", iGold);
					QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.GoldByTappingEnv, false); 
				}
			}
		}
			
		// The tap that brings the count to Value has already paid its reward above.
		if (++m_iNumTaps >= Value)
		{
			if (goPackedBag != null)
			{
				goPackedBag.SetActive(false);
			}
			
			// 1. Will Respawn
			if (this.RespawnTime > 0)
			{
				// The maximum is excluded, so the delay is a whole number of seconds from Min to
				// Max minus one.
				int MinTimeRespawnTapping = GameplaysManager.Instance.RespawnTime_Min_Tapping_Items;				
				int MaxTimeRespawnTapping = GameplaysManager.Instance.RespawnTime_Max_Tapping_Items;		
				// Run on the world instance because this object is deactivated just after, and
				// Unity stops coroutines on inactive objects.
				WorldGame.Instance.StartCoroutine(this.ReactivateAfter(Random.Range(MinTimeRespawnTapping, MaxTimeRespawnTapping)));				
			}
			
			// Deactivate gold bag
			this.gameObject.SetActive(false);
		}
		
		// Puff and sound play on every accepted tap, the last included.
		EffectsManager.Instance.AddPuff(this.transform.position);
		GameAudioManager.Instance.PlaySound("World/money_rocks", false);
	}

	/// <summary>
	/// Waits a second so the collection effect plays before the HUD shows the artifact.
	/// </summary>
	private IEnumerator WillOpenArtifactMenu (Artifact.ArtifactTypes eType)
	{
		yield return new WaitForSeconds(1f);
		WorldGame.Instance.GenericHUD.CollectedArtifact(eType);
		yield break;
	}
	
	/// <summary>
	/// Returns effects and clears references so the next enabling creates fresh ones; resetting
	/// reactivateBagTime keeps a pending reveal from firing later.
	/// </summary>
	void OnDisable()
	{
		if(pFX!=null)
		{
			pFX.SetActive(false);
			pFX = null;
		}

		if(pDisFX!=null)
		{
			pDisFX.SetActive(false);
			pDisFX = null;
		}

		reactivateBagTime = -1f;
	}
	
	// Update is called once per frame
	void Update()
	{
		// Grows the model at 1.5 scale units per second, so from zero to a start scale of 1 takes
		// about 0.67 seconds. The early return skips the distance check, leaving the collider off
		// until growth ends.
		if(m_bRespawning && GoldBagModel.activeSelf)
		{
			GoldBagModel.transform.localScale = Vector3.MoveTowards(GoldBagModel.transform.localScale, m_kStartScale, (1.5f * Time.deltaTime));
			// Only the x axis is checked, so growth ends when x arrives even for non-uniform
			// scales.
			if(GoldBagModel.transform.localScale.x >= m_kStartScale.x)
			{
				m_bRespawning = false;
			}
			return;
		}	
		

		float fTime = TimeManager.time;
		// The positive check keeps the -1 sentinel from firing.
		if(fTime > reactivateBagTime && reactivateBagTime>0.0f)
		{
			reactivateBagTime = -1f;
			GoldBagModel.SetActive( true );
		}
		

		// Check updates only 5 times per second
		if (fTime - m_fUpdateTimer > 0.2f)
		{
			m_fUpdateTimer = fTime;
			
			// Squared distance avoids a square root; the thresholds below are squared to match.
			float fDistance = Vector3.SqrMagnitude(WorldGame.Instance.PlayerTransform.position - this.transform.position);

			if(fDistance > ACTIVATE_DISTANCE)
			{
				GoldBagModel.SetActive( false );
			}
			else
			{
				GoldBagModel.SetActive( true );

				if( fDistance > PARTICLE_DISTANCE )
				{
					if(pFX!=null)
					{
						pFX.SetActive(false);
						pFX = null;
					}
				}
				else
				{
					if(pFX == null)
					{
						// Parented to the bag so it follows it and takes the local offsets set in
						// Start.
						pFX = Effects.AddCachedEffect(this.transform.position, ParticleEffect, 1000000, true);
						pFX.transform.parent = transform;
						pFX.transform.localPosition = particlesPosition;
						pFX.transform.localEulerAngles = particlesRotation;
					}
					
					if(pFX != null)
					{
						pFX.SetActive(true);
					}
				}

				// Outside collect range the collider is off, so the bag can be tapped only while
				// the player is near.
				if( fDistance > Collectable.COLLECT_DISTANCE * Collectable.COLLECT_DISTANCE )
				{
					if(pDisFX!=null)
					{
						// Prevent that you can see an effect particle being deleted
						pDisFX.GetComponentInChildren<ParticleSystem>().Clear();
						pDisFX.SetActive(false);
						pDisFX = null;
					}
					gameObject.GetComponent<Collider>().enabled = false;
				}
				else
				{
					if(pDisFX == null)
					{
						pDisFX = Effects.AddCachedEffect(this.transform.position, distanceFxPrefab, 1000000, true);
						pDisFX.GetComponentInChildren<ParticleSystem>().startSize = distanceEffectStartSize;
						pDisFX.transform.parent = transform;
						pDisFX.transform.localPosition = distanceEffectPosition;
						pDisFX.transform.localEulerAngles = distanceEffectRotation;
					}
					
					if(pDisFX != null)
					{
						pDisFX.SetActive(true);
						// The collider is enabled only here, so it stays off if no distance effect
						// could be created.
						gameObject.GetComponent<Collider>().enabled = true;
					}
				}
			}
		}
	}
	
	private IEnumerator ReactivateAfter(float fTime)
	{
		yield return new WaitForSeconds(fTime);
		
		this.m_iNumTaps = 0;
		// Set before reactivating so Update runs the grow-back instead of the distance check.
		this.m_bRespawning = true;
		// Kept off during growth; the distance check turns it back on afterwards.
		this.GetComponent<Collider>().enabled = false;
		this.gameObject.SetActive(true);
		GoldBagModel.SetActive( true );
		// Zero scale is the starting point for the grow-back in Update.
		GoldBagModel.transform.localScale = Vector3.zero;
	}
}
