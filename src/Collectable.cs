/*
 * Runs a world pickup that the player taps. Update checks the player's distance every 0.2 s and
 * uses it to show the model, to show a particle effect and to show a near-range effect that also
 * turns the collider on and off. A left click whose raycast hits this object calls Collect.
 * Collect gives per-tap rewards to mold and animated items and counts taps up to NumTaps. It then
 * deactivates the object, saves its persistent status and may start ReactivateAfter. Once
 * reactivated, Update grows the model back to its start scale.
 */
using UnityEngine;
using System.Collections.Generic;

public class Collectable : MonoBehaviour
{
	/// <summary>
	/// These two limits are compared against SqrMagnitude, so they are squared distances: 4800 is
	/// about 69.3 units and 1200 is about 34.6 units.
	/// </summary>
	public static float ACTIVATE_DISTANCE  = 4800f;
	public static float PARTICLE_DISTANCE  = 1200f;
	/// <summary>
	/// This limit is a plain distance, squared where it is used (6.2² = 38.44); the tap raycast
	/// reaches twice as far (12.4).
	/// </summary>
	public static float COLLECT_DISTANCE   = 6.2f;
    public static float RESPAWN_ANIMATION_SPEED = 1.5f;

	public int		  NumTaps;
    public int        RespawnTime;
    public LayerMask  Mask;
	public GameObject TapEffect;

	/// <summary>
	/// Shared by every instance and set when any of them is collected, so clicks are spaced at
	/// least 0.1 s apart across all collectables.
	/// </summary>
	public static float ms_GlobalUpdateTimer = 0.0f;

    public Quest OnlyOnQuest;
    
    public string CollectSound;
    
	private int   m_iCurrentTaps;
	private float m_fCollectTimer;

	protected float  m_fUpdateTimer = 0.0f;
	private   bool   m_bRespawning  = false;
	
	private bool  m_bUpdate = true;
    
    /// <summary>
    /// A positive value makes an AnimatedDestructible collect start the timer below. While it
    /// counts down, Update returns before the distance check that would show gfxMdl again, so the
    /// model stays hidden for that long.
    /// </summary>
    public float reactivateGfxMdlCollectDelay = -1f;
    protected float reactivateGfxMdlCollectTimer = -1f;

	public GameObject gfxMdl;
	private Vector3   startScale;

	public GameObject ParticleEffect;
	public Vector3    particlesPosition = Vector3.zero;
	public Vector3    particlesRotation = Vector3.zero;
	private GameObject pFX;

	public GameObject distanceFxPrefab;
	public Vector3    distanceEffectPosition = Vector3.zero;
	public Vector3    distanceEffectRotation = Vector3.zero;
	public float      distanceEffectStartSize = 2.2f;
	private GameObject pDisFX;

	public static int GetBehaviourID() { return 2039061528; }

	protected void Awake()
	{	
		if( gfxMdl == null )
		{
			// Falls back to a child named "model" when no model is assigned in the inspector.
			gfxMdl = transform.Find( "model" ).gameObject;
		} 
		// The respawn animation in Update scales the model back up to this value.
		startScale = gfxMdl.transform.localScale;
		// Pushes the first distance check 0 to 0.15 s later at random, so instances loaded
		// together don't all run their 0.2 s checks on the same frame.
		m_fUpdateTimer = TimeManager.Instance.MasterSource.TotalTime + 0.03f * UnityEngine.Random.Range(0f, 5f);
        GameUtils.LoadPersistentStatus(gameObject);
	}
	
	protected void OnEnable()
	{
	}
	
	protected void Start ()
	{
	}
	
	private System.Collections.IEnumerator WillOpenArtifactMenu(Artifact.ArtifactTypes eType)
	{
		// Waits one second before the HUD shows the artifact.
		yield return new WaitForSeconds(1f);
		
		WorldGame.Instance.GenericHUD.CollectedArtifact(eType);
	}
	
	private void PrepareMoldReward(bool isAnimated = false)
	{
		GameAudioManager.Instance.PlaySound("World/money_rocks", false);
		// Random.Range(0, n) on ints returns 0 to n-1, so "== 1" is a 1-in-n chance. For example,
		// n = 50 gives a 2% chance, and n ≤ 1 never hits. The same pattern sets the potion and gem
		// chances below.
		bool drop = (UnityEngine.Random.Range(0, GameplaysManager.Instance.itemFindingProbMC) == 1) && GameData.CheckCanWinBigMold();

		if (drop)
		{
			Artifact.ArtifactTypes artifact = ArtifactsManager.Instance.DropArtifactTapping();
			Vector3 pos = new Vector3(0, 0.33f, 0);
			// If the artifact drop yields None, the player gets a gem instead.
			if (artifact != Artifact.ArtifactTypes.None)
			{
				EffectsManager.Instance.AddItemCoinCommon(gameObject.transform.position + pos, NumTaps, 0.5f);
				EffectsManager.Instance.ShakeEffect(CameraManager.ShakeTypes.MoreDown, 0.012f, 0.11f, 0f, 0f);
				GameAudioManager.Instance.PlaySound("Interface/get_diamond", 0.75f);
				GameManager.Instance.StartCoroutine(WillOpenArtifactMenu(artifact));
			}
			else
			{
				EffectsManager.Instance.AddGemCoin(gameObject.transform.position + pos, NumTaps, 0.5f);
				EffectsManager.Instance.ShakeEffect(CameraManager.ShakeTypes.MoreDown, 0.01f, 0.11f, 0f, 0f);
				GameAudioManager.Instance.PlaySound("Interface/get_diamond", 0.75f);
				AchievementsManager.Instance.AddStep("TapTapGem", 1);
				GameData.AddGems(1);
			}
		}
		else
		{
			int potionProb = (int)BeastQuestDataLoader.Instance.GetConfigValue("Potion_Finding_Probability_Tapping");
			bool isPotion = (UnityEngine.Random.Range(0, potionProb) == 1) && GameData.CheckCanWinBigMold();
			if (isPotion)
			{
				Vector3 pos = new Vector3(0, 0.32f, 0);
				EffectsManager.Instance.AddPotionCoin(gameObject.transform.position + pos, NumTaps, 0.5f);
				EffectsManager.Instance.ShakeEffect(CameraManager.ShakeTypes.MoreDown, 0.01f, 0.11f, 0f, 0f);
				GameAudioManager.Instance.PlaySound("Interface/potion_collect", 0.75f);
				GameData.AddPotions(1);
				AchievementsManager.Instance.AddStep("TapTapPotion", 1);
			}
			else
			{
				int gemProb = (int)BeastQuestDataLoader.Instance.GetConfigValue("Gem_Finding_Probability_Tapping");
				int prob = UnityEngine.Random.Range(0, gemProb);
				bool gemDrop = (prob == 1) && GameData.CheckCanWinBigMold();
				if (gemDrop)
				{
					Vector3 pos = new Vector3(0, 0.32f, 0);
					EffectsManager.Instance.AddGemCoin(gameObject.transform.position + pos, NumTaps, 0.5f);
					EffectsManager.Instance.ShakeEffect(CameraManager.ShakeTypes.MoreDown, 0.01f, 0.11f, 0f, 0f);
					GameAudioManager.Instance.PlaySound("Interface/get_diamond", 0.75f);
					AchievementsManager.Instance.AddStep("TapTapGem", 1);
					GameData.AddGems(1);
				}
				else
				{
					// Gives 1 or 2 gold because the upper bound is exclusive, then applies the
					// coin multiplier.
					int goldAmount = UnityEngine.Random.Range(1, 3);
                    goldAmount = GameData.ApplyCoinsMultiplier(goldAmount);
					EffectsManager.Instance.AddCoin(gameObject.transform.position, NumTaps, 0.3f);
					EffectsManager.Instance.ShakeEffect(CameraManager.ShakeTypes.MoreDown, 0.001f, 0.1f, 0f, 0f);
					GameData.AddGold(goldAmount, true, true);
					AchievementsManager.Instance.AddStep("TapTap", goldAmount);
					QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.GoldByTappingEnv, false);
				}
			}
		}
		WorldGame.Instance.HUD.TopStatusBar.RefreshData();
		int xp = 0;
		if (isAnimated)
		{
			 // Animated pickups roll 2 or 3 before CalculateExp, and others roll 1 or 2.
			 xp = GameData.CalculateExp(UnityEngine.Random.Range(2, 4));
		}
		else
		{
			xp = GameData.CalculateExp(UnityEngine.Random.Range(1, 3));
		}
		GameData.AddExp(xp);
	}
	
	protected System.Collections.IEnumerator PrepareTapRewardDelayed(float fTime)
	{
		yield return new WaitForSeconds(fTime);
		PrepareMoldReward(true);
	}

	public void Collect()
	{			 
		// Ignores taps that come within 0.15 s of the last accepted one.
		if( TimeManager.Instance.MasterSource.TotalTime - m_fCollectTimer < 0.15f )
		{
			return;
		}

		if (TapEffect != null)
		{
			Effects.AddCachedEffect(transform.position, TapEffect, 1f);
		}
		else
		{
			EffectsManager.Instance.AddCollectEffect(gameObject.transform.position);
		}
		
		TutorialsManager.Instance.NotifyTutorial("Collectables_Tutorial", "PickedTutorialCollectable");
		
		m_fCollectTimer = TimeManager.Instance.MasterSource.TotalTime;

		// Reads the Item on the same object; its ID picks the reward path below.
		Item item = this.GetComponent<Item>();
        gameObject.SendMessage("OnCollect", SendMessageOptions.DontRequireReceiver);
		if(item.ID == Item.ItemID.Mold)
		{
			PrepareMoldReward();
		}
		if (item.ID == Item.ItemID.AnimatedCollectable)
		{
			AnimatedCollectablesManager.Instance.OnCollectableCollect(item);
			// Each accepted tap on an animated collectable gives one reward after 0.1 s. With a
			// 1-in-3 chance (Range(0, 3) == 0), a second reward follows at 0.26 s.
			WorldGame.Instance.StartCoroutine(PrepareTapRewardDelayed(0.1f));
			if (UnityEngine.Random.Range(0, 3) == 0)
			{
				WorldGame.Instance.StartCoroutine(PrepareTapRewardDelayed(0.26f));
			}
		}
		if (item.ID == Item.ItemID.AnimatedDestructible)
		{
			if (reactivateGfxMdlCollectDelay > 0f)
			{
				reactivateGfxMdlCollectTimer = reactivateGfxMdlCollectDelay;
			}
			
			gfxMdl.SetActive(false);
		}
		
		// Uses pre-increment: with NumTaps = 3, taps one and two return here and the third one
		// goes on. With NumTaps ≤ 1, the first tap completes the collection.
		if( ++m_iCurrentTaps < NumTaps )
		{
			return;
		}

		if(item.ID != Item.ItemID.Mold && item.ID != Item.ItemID.AnimatedCollectable && item.ID != Item.ItemID.AnimatedDestructible)
		{
			float dTime = -1f;
			if(!string.IsNullOrEmpty(CollectSound))
			{
				GameAudioManager.Instance.PlaySound(CollectSound, false);
				// When a custom sound plays, the generic collect sound is delayed 0.15 s so it
				// follows that sound.
				dTime = 0.150f;
			}
			if(dTime > 0f)
			{
				GameAudioManager.Instance.PlaySoundDelayed("generic_collect", 0.7f, dTime);
			}
			else
			{
				GameAudioManager.Instance.PlaySound("generic_collect", 0.7f);
			}
			EffectsManager.Instance.AddCollectText(gameObject.transform.position, item.ItemName);			 
			AchievementsManager.Instance.AddStep("CollectStuff", 1);
		}
		
		if(item.ID != Item.ItemID.Mold)
		{
			QuestManager.Instance.Notify("CollectItem", item.ID, false);		
		}
		// Deactivating fires OnDisable, which hides the effects. The status is saved after this so
		// that it records the object as inactive.
		gameObject.SetActive(false);
        GameUtils.SavePersistentStatus(gameObject);
        MasterCartographerIcon.RefreshMasterCartographerIcons();
        
		if(RespawnTime > 0)
		{
			int min;
			int max;
			// Healing items take their respawn range from separate settings. The int Range
			// excludes max; for example, 60 and 120 give 60 to 119 seconds.
			if((item.ID == Item.ItemID.Watermelon) || (item.ID == Item.ItemID.BlueMushroom) || item.ID == Item.ItemID.Coconut || item.ID == Item.ItemID.TropicalPlant)  // Healing items
			{
				min = GameplaysManager.Instance.RespawnTime_Min_Healing_Items;
				max = GameplaysManager.Instance.RespawnTime_Max_Healing_Items;
			}
			else
			{
				min = GameplaysManager.Instance.RespawnTime_Min_Tapping_Items;
				max = GameplaysManager.Instance.RespawnTime_Max_Tapping_Items;
			}
			// The coroutine runs on WorldGame because a coroutine on this object would stop once
			// the object is inactive.
			WorldGame.Instance.StartCoroutine(ReactivateAfter(UnityEngine.Random.Range(min, max)));
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	void OnDisable()
	{	
		// The map icon components are removed only when both are found on this object or a parent.
		KGFMapIcon map_icon = GetComponentInParent<KGFMapIcon>();
		MasterCartographerIcon master_icon = GetComponentInParent<MasterCartographerIcon>();
		if (map_icon != null && master_icon != null)
		{
			DestroyImmediate(map_icon);
			DestroyImmediate(master_icon);
		}
		
		if (pFX != null)
		{
			pFX.SetActive(false);
			// References are cleared so Update fetches new effects after reactivation.
			pFX = null;
		}

		if (pDisFX != null)
		{
			pDisFX.SetActive(false);
			pDisFX = null;
		}
	}

	void Update()
	{								
		if (m_bRespawning)
		{	
			// Grows every axis at 1.5 units per second. For example, a start scale of 1 takes
			// about 0.67 s; only x is checked to end the animation.
			gfxMdl.transform.localScale = Vector3.MoveTowards(gfxMdl.transform.localScale, startScale, RESPAWN_ANIMATION_SPEED * Time.deltaTime);
			if (gfxMdl.transform.localScale.x >= startScale.x)
			{
				m_bRespawning = false;
				// The collider stays off while the model grows, so a half-grown model can't be
				// tapped.
				GetComponent<Collider>().enabled = true;
			}

			return;
		}
	
		// While the world can't be interacted with, both effects are hidden. The near-range effect
		// is also released, and that blocks tapping below because the tap check needs pDisFX.
		if (!WorldGame.CanInteractWithWorld())
		{
			if (pFX != null)
			{
				pFX.SetActive(false);
			}
			
			if (pDisFX != null)
			{
				pDisFX.GetComponentInChildren<ParticleSystem>().Clear();
				pDisFX.SetActive(false);
				pDisFX = null;
			}
			
			return;
		}
				
		float fCurTime = TimeManager.Instance.MasterSource.TotalTime;
        bool can_update = true;
        if(OnlyOnQuest != null)
        {    
            // With a quest set, effects and the collider stay off unless that quest is active, but
            // the model's visibility still follows distance.
            can_update = QuestManager.Instance.IsActive(OnlyOnQuest);
        }
        
        if(reactivateGfxMdlCollectTimer > 0.0f)
        {
            reactivateGfxMdlCollectTimer -= Time.deltaTime;
            return;
        }
        
        if (m_bUpdate && fCurTime - m_fUpdateTimer > 0.2f)
		{
			m_fUpdateTimer = fCurTime;
			
			Transform tPlayer = WorldGame.Instance.PlayerTransform;
			float dist = Vector3.SqrMagnitude(tPlayer.position - this.transform.position);

			// Out of range, the model is hidden and the effects are left as they were.
			if (dist > Collectable.ACTIVATE_DISTANCE)
			{
				gfxMdl.SetActive(false);
				return;
			}
			else
			{
				gfxMdl.SetActive(true);
			}

			if (dist > Collectable.PARTICLE_DISTANCE || !can_update)
			{
				if (pFX != null)
				{
					pFX.SetActive(false);
					pFX = null;
				}
			}
			else if( can_update )
			{
				if (pFX == null)
				{
					pFX = Effects.AddCachedEffect(transform.position, ParticleEffect, 1000000f, true);
					pFX.transform.parent =  transform;
					pFX.transform.localPosition = particlesPosition;
					pFX.transform.localEulerAngles = particlesRotation;
				}
				pFX.SetActive(true);
			}

            // Outside collect range (or off-quest), the near effect and collider are turned off
            // and the method returns, so tap handling is skipped until the next check.
            if (dist > (Collectable.COLLECT_DISTANCE * Collectable.COLLECT_DISTANCE) || !can_update)
            {
				if (pDisFX != null)
				{	
					pDisFX.GetComponentInChildren<ParticleSystem>().Clear();
					pDisFX.SetActive(false);
					pDisFX = null;
				}
				
				if (GetComponent<Collider>().enabled)
				{
					GetComponent<Collider>().enabled = false;
				}
				return;
			}
            else if( can_update )
			{
				if (pDisFX == null)
				{
					pDisFX = Effects.AddCachedEffect(transform.position, distanceFxPrefab, 1000000f, true);
					pDisFX.GetComponentInChildren<ParticleSystem>().startSize = distanceEffectStartSize;
					pDisFX.transform.parent = transform;
					pDisFX.transform.localPosition = distanceEffectPosition;
					pDisFX.transform.localEulerAngles = distanceEffectRotation;
				}
				if( pDisFX != null )
				{
					pDisFX.SetActive(true);
					GetComponent<Collider>().enabled = true;
				}
			}
		}

		// This check runs every frame, not only on distance-check frames. The second condition
		// lets taps through if the shared timer is later than the current time.
		if( fCurTime - Collectable.ms_GlobalUpdateTimer > 0.1f || Collectable.ms_GlobalUpdateTimer > fCurTime )
		{
			// A non-null pDisFX means the last distance check found the player within collect
			// range.
			if( m_bUpdate && !m_bRespawning && Input.GetMouseButtonDown(0) && pDisFX != null && !TimeManager.Instance.MasterSource.IsPaused && can_update )
			{
				Ray cameraRay = Camera.main.ScreenPointToRay(Input.mousePosition);	
				RaycastHit collectableHit;
				if( Physics.Raycast(cameraRay, out collectableHit, Collectable.COLLECT_DISTANCE * 2.0f, Mask) )
				{		
					Collectable collectable = collectableHit.collider.gameObject.GetComponent<Collectable>();
					// Every instance in range casts the same ray, but only the one whose collider
					// was hit collects itself.
					if(collectable != null && collectable == this)
					{		
						collectable.Collect();
						Collectable.ms_GlobalUpdateTimer = fCurTime;
						return;
					}
				}
			}
		}
	}

	private System.Collections.IEnumerator ReactivateAfter(float fTime)
	{
		yield return new WaitForSeconds(fTime);

		// The tap count is reset, the collider turned off and the scale set to zero before the
		// object is activated again, so Update's respawn branch grows the model from nothing.
		m_iCurrentTaps = 0;
		m_bRespawning = true;
		gameObject.GetComponent<Collider>().enabled = false;
		gfxMdl.transform.localScale = Vector3.zero;

		if (gameObject != null)
		{
			gameObject.SetActive(true);
			GameUtils.SavePersistentStatus(gameObject);
		}
		else
		{
			Debug.Log("Collectable reactivate empty go" + transform.name);
		}

	}

	/// <summary>
	/// Restores full scale and collider state right away and rolls a new tap count of 2 or 3.
	/// </summary>
	public void Reset()
	{
		GetComponent<Collider>().enabled = false;

		this.gfxMdl.transform.localScale = startScale;
		GetComponent<Collider>().enabled = true;

		m_iCurrentTaps = 0;
		NumTaps	   = UnityEngine.Random.Range(2, 4);
	}
}
