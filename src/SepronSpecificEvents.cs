/*
 * Scripted event handlers for the Sepron region. They grant achievements, adjust quests, teleport
 * the player, show or hide scene objects, and drive music, camera shakes and particles. Apart from
 * Start and the helpers, the class never calls its own event methods, so they are entered from
 * outside the class. The one exception is OpenSkullHeadIfQuestCompleted, which OpenPiratesPortal
 * sends to another object. Most handlers look up scene objects by name on every call.
 * GameObject.Find only returns active objects, while transform.Find also reaches inactive
 * children. Several handlers expect an Animator and a BoxCollider on the object this script sits
 * on.
 */
using UnityEngine;
using System.Collections;


public class SepronSpecificEvents : MonoBehaviour
{
    /// <summary>
    /// When this quest is completed, OpenMagicStonesIfQuestCompleted shows the open stones and
    /// disables their collider.
    /// </summary>
    public Quest MagicStonesQuest;

	/// <summary>
	/// ActivateAnimChain shows the animated chain and hides the static one; DeactivateAllChains
	/// hides both.
	/// </summary>
	public GameObject animatedChain;
	public GameObject staticChain;
    public GameObject fishingSpotToHide;
    public GameObject boatToHide;
    public GameObject callumToHide;
    /// <summary>
    /// Not assigned in the inspector; SepronPrologueHide looks it up by name, and it stays null if
    /// no active object has that name.
    /// </summary>
    protected GameObject elennaToHide;

    /// <summary>
    /// The two travel spots are switched together with the raft visuals, so one of them is active
    /// after each swap.
    /// </summary>
    public TravelSpot ZatterIslandSpot;
    public TravelSpot ZatterBeachSpot;
    /// <summary>
    /// RestoreTomPosAfterBubbles copies both position and rotation from this marker to the player.
    /// </summary>
    public Transform TomPosAfterBubbles;

    public GameObject SepronFirstBattle;

    public Quest SkullHeadQuest;
    public GameObject SecretTreasure;

    public static int GetBehaviourID ()
	{
		return 1565257893;
	}
    

    public GameObject SandCross;
    public Cutscene PiratesPortalOpenCutscene;

    public Quest FindSwordSwitchesQuest;
    public Quest SwordSwitchesQuest;
    public Quest SwordSwitchesQuestCutscene;

    public GameObject finalElenna;

    /// <summary>
    /// The stage flag is saved straight away so it persists, and only then does the congratulations
    /// popup open.
    /// </summary>
    void CompleteSepron_GCA () {
        GameCenterAchievements.Instance.AchievementEvent ( GameCenterAchievements.AchievementType.CompleteSepron_ID, 1.0f );
        GameData.UnlockedStageEpos = true;
        DataManager.SaveGlobalData();
        UIRoot.Instance.OpenPopup("CongratulationsPopup");
    }

    void PlaySepronSoundBubbles()
    {
        GameAudioManager.Instance.PlaySound("water_hit1", 0.7f);
    }

    void DefendBaseCamp_GCA () {
        GameCenterAchievements.Instance.AchievementEvent ( GameCenterAchievements.AchievementType.DefendBaseCamp_ID, 1.0f );
    }

    void DefeatTitanCrab_GCA () {
        GameCenterAchievements.Instance.AchievementEvent ( GameCenterAchievements.AchievementType.DefeatTitanCrab_ID, 1.0f );
    }

    void SurviveSepron1_GCA () {
        GameCenterAchievements.Instance.AchievementEvent ( GameCenterAchievements.AchievementType.SurviveSepron_ID, 1.0f );
    }

    void RepairBoat_GCA () {
        GameCenterAchievements.Instance.AchievementEvent ( GameCenterAchievements.AchievementType.RepairBoat_ID, 1.0f );
    }
    
    /// <summary>
    /// Static, so it is shared by every instance and kept for the whole process. Only the first
    /// Start of any instance runs the checks; later instances, including those in reloaded scenes,
    /// return at once.
    /// </summary>
    static bool started = false;
    void Start () {
        if (started) {
            return;
        }
        started = true;
        
        DestroyReachValleyOfTears ();
        
        // A save made after the boat quest but before the recover-health quest resumes at
        // TP_Stranded. For example, completed plus not completed teleports; both completed does
        // nothing. If either quest object is missing, Find returns null and the access throws.
        if (GameObject.Find ("20_TakeTheBoatToSeaFixed").GetComponent<Quest>().IsCompleted == true && GameObject.Find ("21_RecoverHealth").GetComponent<Quest>().IsCompleted == false) {
            Teleporter.Instance.Teleport ("TP_Stranded", 0f, 0f, 0f);
        }
        
    }

    /// <summary>
    /// Once the Valley of Tears quest is done, its reach zone is destroyed, so that zone no longer
    /// exists in the scene.
    /// </summary>
    void DestroyReachValleyOfTears () {
        
        Quest quest = GameObject.Find ("23_ReachValleyOfTears").GetComponent<Quest>();
        if (quest.IsCompleted) {
            Object.Destroy (GameObject.Find ("ReachZones").transform.Find ("ReachValleyOfTears").gameObject);
        }
    }
    /// <summary>
    /// Completes the current quest and clears every requirement of 21_RecoverHealth. It then forces
    /// health to 30 and sends the second survival achievement. Starting available quests and saving
    /// come last, so the saved quest state includes these changes.
    /// </summary>
    void CompleteSepronQuest2 () {
        QuestManager.Instance.DebugCompleteQuest ();
        QuestManager.Instance.transform.Find ("21_RecoverHealth").GetComponent<Quest>().QuestRequirements.Clear ();
        WorldGame.Instance.PlayerChar.OnForceHealthTo (30);
        GameCenterAchievements.Instance.AchievementEvent ( GameCenterAchievements.AchievementType.SurviveSepron2_ID, 1.0f );
        
        QuestManager.Instance.StartAvailableQuests ();
        QuestManager.Instance.SaveActiveQuests ();
    }
    
    /// <summary>
    /// Enables the departure reach zone and the sepron2 monster spawn before moving the player to
    /// the named marker.
    /// </summary>
    void PutTomInFrontOfBoatForSepronBattle () {
        GameObject.Find ("ReachZones").transform.Find ("ReachDepartToSepron2").gameObject.SetActive (true);
        GameObject.Find ("3_OpenSea").transform.Find ("MonsterSpawn(sepron2)").gameObject.SetActive (true);
        
        var t = GameObject.Find ("TomPosInFrontOfBoat").transform;
        WorldGame.Instance.Player.transform.position = t.position;
        WorldGame.Instance.Player.transform.rotation = t.rotation;
        // The camera is restored only after the player has moved, so it settles on the new
        // position.
        WorldGame.Instance.Cam.Restore ();
    }
    
    void DisableFollowBoatUpdates () {
        // Calls OnDisableFollowBoatUpdates on every component of this object and its children.
        // With the default options, Unity logs an error if nothing receives it.
        gameObject.BroadcastMessage ("OnDisableFollowBoatUpdates");
    }



    
    void ActivateElennaAtPond () {
        GameObject.Find ("NPCs").transform.Find ("Callum_And_Elenna_NearBoat").gameObject.SetActive (true);
    }
    
    void DeactivateElennaAtPond () {
        GameObject.Find ("NPCs").transform.Find ("Callum_And_Elenna_NearBoat").gameObject.SetActive (false);
    }


    void SkullMouthOpenStopMusic () {
        GameAudioManager.Instance.FadeOutMusic ( 0.9f );
    }
    
    void SkullMouthOpenMusic () {
        GameAudioManager.Instance.FadeInMusic( "Interface/eagle_view", 1f, 0.7f, 0, 0 );
    }


   
    
    void ForceGateToSharkEye () {
        // used when entering open world from prologue
        GameData.LastGateName = "TP_PiratesTotem";
        // Saving right away writes the new gate into the stored player data.
        DataManager.SavePlayerData ();
    }



    /// <summary>
    /// The closed branch leaves the collider as it is. Only the open branch disables it, so the
    /// player can pass.
    /// </summary>
    void OpenMagicStonesIfQuestCompleted () {
        if ( QuestManager.Instance.HasCompleted(MagicStonesQuest) )
        {
            GetComponent<Animator>().Play("MagicStoneOpen");

            GetComponent<BoxCollider>().enabled = false;
        }
        else
        {       
            GetComponent<Animator>().Play("MagicStoneClosed");
        }
    }
    
    /// <summary>
    /// Acts on the object named magicStonesDoor, not on this object, and opens it before
    /// teleporting to TP_CrabsCamp.
    /// </summary>
    void TeleportToSepronDoor () {
        Animator a = GameObject.Find( "magicStonesDoor" ).GetComponent<Animator>();
		
        a.Play ("MagicStoneOpen");
			
		a.gameObject.GetComponent<BoxCollider>().enabled = false;
        
        
        Teleporter.Instance.Teleport ("TP_CrabsCamp", 0.5f, 0.6f, 1f );
     }
    

    /// <summary>
    /// Start playing the Prologue.
    /// </summary>
    void SepronPrologueStart()
    {
        Debug.LogWarning("SepronPrologueStart");
        
        // Reset music
        GameAudioManager.Instance.StopMusic();
        GameAudioManager.Instance.PlayOpenWorldMusic();

        // Habitats must be active for GameObject.Find, but 0_BaseCamp is reached through
        // transform.Find. That is why SepronPrologueEnd can find it again after it has been
        // disabled here.
        GameObject.Find("Habitats").transform.Find("0_BaseCamp").gameObject.SetActive(false);

    }

    
    /// <summary>
    /// Start Sepron's prologue. Hides the fishing spot, the boat and the NPCs at the base camp.
    /// </summary>
    void SepronPrologueHide()
    {        
        fishingSpotToHide.SetActive(false);
        boatToHide.SetActive(false);
        callumToHide.SetActive(false);

        elennaToHide = GameObject.Find("Elenna_BaseCampForMeal");
        // GameObject.Find skips inactive objects, so a second call finds nothing and the null
        // check skips the hide.
        if(elennaToHide != null)
            elennaToHide.SetActive(false);
    }

    /// <summary>
    /// Finish Sepron's prologue. Restores the base camp and opens the new equipment popup.
    /// </summary>
    void SepronPrologueEnd()
    {
        Debug.LogWarning("SepronPrologueEnd");

        //Reactivate the landing
        GameObject.Find("Habitats").transform.Find("0_BaseCamp").gameObject.SetActive(true);

        // Runs after the base camp is reactivated, so the current habitat re-evaluates its
        // entities against the restored scene.
        HabitatsManager.Instance.CurrentHabitat.OnCheckEntitiesActivation();
        UIRoot.Instance.OpenPopup("NewEquipmentPopup");
    }


    void ActivateAnimChain()
    {
        animatedChain.SetActive( true );
        staticChain.SetActive(false);
    }
    
    void StopRainImmediately()
    {
        GameObject cam = GameObject.FindGameObjectWithTag("MainCamera");
        // Assumes the main camera has at least two particle systems among its children, and turns
        // off emission on the first two found. Particles already emitted live out their lifetime.
        cam.GetComponentsInChildren<ParticleSystem>()[0].enableEmission = false;
        cam.GetComponentsInChildren<ParticleSystem>()[1].enableEmission = false;
    }

    void DeactivateAllChains()
    {
        animatedChain.SetActive(false);
        staticChain.SetActive(false);
    }

    void ActivateZatter_Beach()
    {
        // The swap waits one second inside a coroutine on this behaviour. If this object is
        // deactivated before then, the coroutine stops and nothing is swapped.
        StartCoroutine(ActivateZatter_Beach_Task());
    }

    IEnumerator ActivateZatter_Beach_Task()
    {   
        yield return new WaitForSeconds(1.0f);

        GameObject raft = GameObject.Find("Zatters");        
        raft.transform.Find("Zatter_Island").gameObject.SetActive(false);
        raft.transform.Find("Zatter_Beach").gameObject.SetActive(true);

        ZatterBeachSpot.gameObject.SetActive(true);
        ZatterIslandSpot.gameObject.SetActive(false);
    }

    void ActivateZatter_Island()
    {
        StartCoroutine(ActivateZatter_Island_Task());
    }

    IEnumerator ActivateZatter_Island_Task()
    {
        yield return new WaitForSeconds(1.0f);
        
        GameObject raft = GameObject.Find("Zatters");
        raft.transform.Find("Zatter_Island").gameObject.SetActive(true);
        raft.transform.Find("Zatter_Beach").gameObject.SetActive(false);
        // Every island activation adds one step to the Island achievement.
        AchievementsManager.Instance.AddStep("Island", 1);
        ZatterBeachSpot.gameObject.SetActive(false);
        ZatterIslandSpot.gameObject.SetActive(true);
        
        yield return new WaitForSeconds(1.0f);
    }

    void RestoreTomPosAfterBubbles () {
        WorldGame.Instance.Player.transform.position = TomPosAfterBubbles.position;
        WorldGame.Instance.Player.transform.rotation = TomPosAfterBubbles.rotation;
        WorldGame.Instance.Cam.Restore ();
    }


    /// <summary>
    /// Same end state as ActivateZatter_Beach_Task, but applied immediately, with no delay.
    /// </summary>
    void OnDeathWhileOnIsland () {
        GameObject raft = GameObject.Find("Zatters");
        raft.transform.Find("Zatter_Island").gameObject.SetActive(false);
        raft.transform.Find("Zatter_Beach").gameObject.SetActive(true);

        ZatterBeachSpot.gameObject.SetActive(true);
        ZatterIslandSpot.gameObject.SetActive(false);
    }
    
    void OpenSepronDoorPortal()
    {
        CameraManager.Instance.StartShake( CameraManager.ShakeTypes.Random, 0.03f, 2f, 0.1f, 0.1f, true, true);

		Animator a = GameObject.Find( "magicStonesDoor" ).GetComponent<Animator>();

        // The coroutine runs on GameManager rather than on this behaviour, so it keeps going even
        // if this object is disabled.
        GameManager.Instance.StartCoroutine( DoorParticles( a.gameObject.transform.Find("particles").gameObject));
		a.Play ("MagicStoneOpen");
			
		a.gameObject.GetComponent<BoxCollider>().enabled = false;
        
        GameAudioManager.Instance.PlaySound("open_portal", false );

     }


    /// <summary>
    /// Timeline: wait 0.2s, show and restart every child particle system, stop them after 1.7s,
    /// then hide the object 0.7s later, about 2.6s in total.
    /// </summary>
    private IEnumerator DoorParticles(GameObject pParticles)
    {
        yield return new WaitForSeconds(0.2f);

        //Activate all particles
        pParticles.SetActive(true);
        ParticleSystem[] aParticles = pParticles.GetComponentsInChildren<ParticleSystem>();
        foreach(ParticleSystem particle in aParticles)
        {
            // Clear removes particles left from an earlier run before Play restarts the system.
            particle.Clear();
            particle.Play();
        }

        yield return new WaitForSeconds(1.7f);

        foreach (ParticleSystem particle in aParticles)
        {
            particle.Stop();
        }

        yield return new WaitForSeconds(0.7f);

        pParticles.SetActive(false);
    }


    void ReturnToCaveTopPirates () {
        Teleporter.Instance.Teleport ("TP_PiratesLairCaveTop", 0.5f, 0.6f, 1f );

        //Reset the white ball picture
        GameObject.Find("SBSZoneSwitches").GetComponent<SwitchGroup>().ResetGroup();
    }

    void ActivateFirstSepronBattle () {
        SepronFirstBattle.SetActive (true);
    }    

    void UnlockSBSZoneSecret()
    {
        GameAudioManager.Instance.PlaySound("achievement_popup", false );
        CameraManager.Instance.StartShake( CameraManager.ShakeTypes.Random, 0.06f, 0.2f, 0.1f, 0.1f, true, true);

        Teleporter.Instance.Teleport ("TP_SecretZone", 0.5f, 0.6f, 1.0f);
    }

    void DiscoverSBSZone()
    {
        AchievementsManager.Instance.AddStep("DiscoverSBS", 1);
    }


	/// <summary>
	/// Finishing all normal quests opens the mouth even if SkullHeadQuest is not done. Otherwise
	/// the mouth is open only when SkullHeadQuest is completed.
	/// </summary>
	void OpenSkullHeadIfQuestCompleted () {
		if( QuestManager.Instance.HasCompletedAllNormalQuests() )
		{
			GetComponent<Animator>().Play("OpenMouth");
			return;
		}

        if ( ! QuestManager.Instance.HasCompleted(SkullHeadQuest) ) {

			GetComponent<Animator>().Play("ClosedMouth");
        } else {


			GetComponent<Animator>().Play("OpenMouth");
        }
    }
    
    public void RestorePlayer () {
        WorldGame.Instance.Player.enabled = true;
    }

    void TeleportToBaseCampAfterView () {
        Teleporter.Instance.Teleport ("TP_BaseCamp", 0.5f, 0.8f, 1.5f );
        
    }


    void AddWaterSplash () {
        // Needs a current fishing spot; the splash is placed at its bobber.
        EffectsManager.Instance.AddWaterSplash ( WorldGame.Instance.CurrentFishingSpot.GetFishingBobber().transform.position );
    }
    
    void AddFishingWaterSplash () {        
        EffectsManager.Instance.AddWaterSplash ( WorldGame.Instance.CurrentFishingSpot.GetFishingBobber().transform.position );        

        // Resets the fishing HUD animation start to the current game time.
        WorldGame.Instance.FishingHUD.animStartTime = TimeManager.time;
        CameraManager.Instance.StartShake( CameraManager.ShakeTypes.MoreDown, 0.08f, 0.15f, 0.1f, 0.1f, true, true);

		// Turning the text off and on in the same call runs its disable and enable callbacks
		// again, restarting it even if it was already showing.
		WorldGame.Instance.FishingHUD.PullNowText.SetActive(false);
		WorldGame.Instance.FishingHUD.PullNowText.SetActive(true);
        GameAudioManager.Instance.PlaySoundRange("water_splash", 8 );
    }
    
    void MakePlayerGoIdle () {
        // Cross-fades the character's Animator to the player's idle state over 0.3 seconds.
        WorldGame.Instance.PlayerChar.GetComponentInChildren<Animator>().CrossFade ( WorldGame.Instance.Player.idleAnimInt, 0.3f );
    }

    void ReactivateAfterFishing () {
        UIManager.Instance.GoToPage ("WorldHUD");
    }
    
    void TeleportToSepronBattle2 () {
        // The sepron2 spawn is enabled before the teleport, as in
        // PutTomInFrontOfBoatForSepronBattle.
        GameObject.Find ("3_OpenSea").transform.Find ("MonsterSpawn(sepron2)").gameObject.SetActive (true);
        Teleporter.Instance.Teleport ("TP_OpenSeaBattle", 0.5f, 0.6f, 1.0f);
    }
    

    void SpawnAduro_MeetupValleyOfTears () {
        WorldGame.Instance.AduroNPC.SetActive (true);
        // Aduro is moved to the marker before the light effect, so the effect appears at the new
        // spot.
        WorldGame.Instance.AduroNPC.transform.position = GameObject.Find ("_aduro_meetup_vot_pos_00").transform.position;
        WorldGame.Instance.AduroNPC.transform.rotation = GameObject.Find ("_aduro_meetup_vot_pos_00").transform.rotation;
        EffectsManager.Instance.AddLightPofEffect ( WorldGame.Instance.AduroNPC.transform.position);
        GameAudioManager.Instance.PlaySound("aduro", false );
		
    }
    
    void DisappearAduro_MeetupValleyOfTears () {
        WorldGame.Instance.AduroNPC.SetActive (false);
		GameAudioManager.Instance.PlaySound("aduro", false );
    }
    

    void OpenPiratesPortal () {
        // send Game Center Achievement event
        GameCenterAchievements.Instance.AchievementEvent ( GameCenterAchievements.AchievementType.OpenPiratesLair_ID, 1.0f );
        
        CutscenesManager.Instance.SendMessage ("OnPlayCutscene", PiratesPortalOpenCutscene);
        
        // Completes whichever step is currently active, not one tied to this portal.
        QuestManager.Instance.GetCurrentActiveStep ().Complete();

		// Sent after the step completes, so the skull head's check runs against the updated quest
		// state.
		GameObject.Find("bigSkeletonHead").SendMessage("OpenSkullHeadIfQuestCompleted" );
    }





    
    /// <summary>
    /// Returns early when there is no QuestManager instance.
    /// </summary>
    void ActivateSwitchSwords () {
        if (QuestManager.Instance == null ) {
            return;
        }

            
        GameObject Swords = GameObject.Find ("PiratesSwordsSwitches");
        
        Switch[] swords = Swords.GetComponentsInChildren<Switch> ();
        
        // Each sword is first made visible and clickable, and forced down if SwordSwitchesQuest is
        // done. If either prerequisite quest is incomplete, it is hidden and disabled again.
        // Example: find quest done but cutscene quest not done leaves every sword hidden.
        foreach (Switch sword in swords) {
            sword.GetComponent<SphereCollider>().enabled = true;
            sword.transform.Find("anim/sword").gameObject.SetActive(true);
            
            if ( QuestManager.Instance.HasCompleted(SwordSwitchesQuest) ) {
				sword.ForceDownSafe ();
            }
            
            //If the swords quests are not done yet, remove the collider and don't let the player do the puzzle
            if (!QuestManager.Instance.HasCompleted (FindSwordSwitchesQuest) || !QuestManager.Instance.HasCompleted(SwordSwitchesQuestCutscene))
            {              
                sword.GetComponent<SphereCollider> ().enabled = false;
                sword.transform.Find ("anim/sword").gameObject.SetActive (false);
                
            }
        }
    }


	void ActivateCrabsTotem () {
		ActivateTotemInternal( GameObject.Find ("Totem_Crabs") );
	}

	void ActivatePiratesTotem () {
		ActivateTotemInternal( GameObject.Find ("Totem_Pirates") );
	}

	void ActivateBeachTotem () {
		ActivateTotemInternal( GameObject.Find ("Totem_Beach") );
	}

	/// <summary>
	/// The totem must have children named Totem_ON and Totem_OFF. The splash uses the ON child's
	/// position and the light effect uses the OFF child's position.
	/// </summary>
	void ActivateTotemInternal ( GameObject pTotem ) {

  		GameObject totemON = pTotem.transform.Find ("Totem_ON").gameObject;
    	GameObject totemOFF = pTotem.transform.Find ("Totem_OFF").gameObject;


        totemON.SetActive (true);
		totemOFF.SetActive (false);

		GameAudioManager.Instance.PlaySound("sepron_totem_activated", false );
		EffectsManager.Instance.AddWaterSplash ( totemON.transform.position );
		EffectsManager.Instance.AddLightPofEffect (  totemOFF.transform.position);

		CameraManager.Instance.StartShake( CameraManager.ShakeTypes.Random, 0.12f, 0.25f, 0.1f, 0.1f, true, true);
	
	}
    

    void OnPrepareFinalScene() {
        finalElenna.SetActive(true);
    }

}
