/*
 * Runs the scripted steps of the Epos boss fights and the story around them: short methods toggle
 * knights, bracelet pieces, lights, music, bow rules and player parenting, and the longer
 * sequences run as coroutines. Most of those coroutines are started on GameManager.Instance rather
 * than on this component, so they run under that object's lifetime. Paired methods share state
 * through fields: the static light rotation and knight pose are saved by one method and put back
 * by its partner, and fragileRocksEpos links the spawn rotation to the end of the cutscene.
 * Several steps store progress by setting GameData.LastGateName before calling
 * DataManager.SavePlayerData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


public class EposSpecificEvents : MonoBehaviour
{   
    /// <summary>
    /// Shown or hidden together by OnEnableKnightsInCave and OnDisableKnightsInCave, which call
    /// SetActive on each slot, so every slot needs an object.
    /// </summary>
    public GameObject[] caveKnights;
    /// <summary>
    /// SwapEposBracelet hides every object in normalPieces and shows every object in brokenPieces.
    /// </summary>
    public GameObject[] normalPieces;
	public GameObject[] brokenPieces;
	
    /// <summary>
    /// Supplies both the world position and the rotation that SwapEposBracelet gives Elenna.
    /// </summary>
    public GameObject elennaFinalPos;
    
    // Used in methods, so saved globally
    protected static Quaternion prevLightRotation;
    /// <summary>
    /// Static, like prevLightRotation, so the pose that MausoleumBossAnimStart saves can be read by
    /// MausoleumBossAnimEnd even on another instance of this component. Calling End before any
    /// Start applies the default values.
    /// </summary>
    private static Vector3 m_kOldKnightPos;
    private static Quaternion m_kOldKnightRot;
    /// <summary>
    /// Instantiated at FirePortalDisappearFXPosition's position and rotation, and each copy is
    /// destroyed 6 seconds later.
    /// </summary>
    public GameObject FirePortalDisappearFXPrefab;
    public Transform FirePortalDisappearFXPosition;
    /// <summary>
    /// Parent targets for the player during the fall sequence; the player is snapped to their
    /// origin.
    /// </summary>
    public Transform eposGrabAnchor, eposGrabAnchorTop;


    // -------------------------------------------------------
    public static int GetBehaviourID() {return -782021825;}
    
    #region EPOS_BOSS_METHODS
    
    private void DisableQuestIconSpectre()
    {
        // GameObject.Find returns only active objects, so an icon that is already hidden is
        // skipped rather than hidden again.
        GameObject  goSpectre   = GameObject.Find("Specter_QuestIcon");
        if(goSpectre!=null)
        {
            goSpectre.SetActive(false);
        }
    }
    
    public void  OnDisableKnightsInCave()
    {
        for(int i = 0 ; i < caveKnights.Length ; ++i)
            caveKnights[i].SetActive(false);
    }
    
    public void  OnEnableKnightsInCave()
    {
        for(int i = 0 ; i < caveKnights.Length ; ++i)
            caveKnights[i].SetActive(true);
    }

    private void InitialFaderEpos()
    {
        // A zero duration makes the screen black at once; the coroutine below then brings the view
        // back.
        UIRoot.Instance.FadeToBlack(0f);
        GameManager.Instance.StartCoroutine(InitialFaderEposTask());
    }

    /// <summary>
    /// Keeps the screen black for 1.5 seconds, then fades it back over 1 second and unlocks the
    /// cutscene at that moment.
    /// </summary>
    IEnumerator InitialFaderEposTask()
    {
        yield return new WaitForSeconds(1.5f);
        UIRoot.Instance.FadeToTransparent(1f);
        CutscenesManager.Instance.OnUnlockCutscene();
    }

    private void StartTemporaryKingMusic()
    {
        // Stopping first lets the combat track replace any temporary music that is already
        // playing.
        GameAudioManager.Instance.StopTemporaryMusic();
        GameAudioManager.Instance.PlayTemporaryMusic("epos_combat_music", 1f);
    }

    private void StopTemporaryKingMusic()
    {
        GameAudioManager.Instance.StopTemporaryMusic();
    }

    private void SwapEposBracelet()
    {
        for (int m_iPiece = 0; m_iPiece < normalPieces.Length; m_iPiece++)
        {
            normalPieces[m_iPiece].SetActive(false);
        }

        for (int m_iPiece=0; m_iPiece<brokenPieces.Length; m_iPiece++)
        {
            brokenPieces[m_iPiece].SetActive(true);
        }
        
		// Elenna is moved as part of the same swap, so the broken bracelet and her final pose
		// appear together.
		WorldGame.Instance.ElennaNPC.gameObject.transform.position = elennaFinalPos.transform.position;
		WorldGame.Instance.ElennaNPC.gameObject.transform.rotation = elennaFinalPos.transform.rotation;
    }


	void FadeOutMusicFast()
	{
		GameAudioManager.Instance.FadeOutMusic(0.5f);
	}

	void PlayPrologueMusic()
	{
		GameAudioManager.Instance.PlayTemporaryMusic("music_mystery", 1.0f);
	}

	private void EposPrologueEnd()
	{
		UIRoot.Instance.OpenPopup("NewEquipmentPopup");
	}


    #region EPOS_BOSS_ARENA_2_METHODS

    private void EposBattleTwoLight()
    {
        // Epos lights have their own energy
        GameObject	pDirectionalLight = GameObject.Find("_DirectionalLight_Env");
        // prevLightRotation is shared with EposBattleThreeLight, and each light method overwrites
        // it. If Two runs and then Three runs without a reset, the saved value is Two's angle of
        // (55, 158, 60), so a later reset returns to that angle and not to the scene's original
        // rotation.
        prevLightRotation						= pDirectionalLight.transform.localRotation;
        pDirectionalLight.transform.localRotation = Quaternion.Euler(new Vector3(55f, 158f, 60f));
    }
    
    private void EposBattleTwoResetLight()
    {
        // Restores whatever rotation was saved most recently, whichever arena method saved it.
        GameObject.Find("_DirectionalLight_Env").transform.localRotation = prevLightRotation;
    }
    
    #endregion
    
    #region EPOS_BOSS_ARENA_3_METHODS

    private void EposBattleThreeLight()
    {
        GameObject	pDirectionalLight = GameObject.Find("_DirectionalLight_Env");
        prevLightRotation						= pDirectionalLight.transform.localRotation;
        pDirectionalLight.transform.localRotation = Quaternion.Euler(new Vector3(334f, 211f, 86f));
    }
    
    #endregion
    
    private void OnPlayerSurrendered()
    {
        // Reuses the arena two reset, so a surrender restores the light saved by either arena
        // method.
        EposBattleTwoResetLight();
    }

	private void ShakeCamAndEposCry()
	{
		GameAudioManager.Instance.PlaySound("big_splash_magma", false);
		
		EposEffects.Instance.PlayRoarFX(1f, 0f, "epos_growl08");
	}

	private void DontShowQuestMenu()
	{
		// A static flag, so it applies beyond this component and stays set until other code clears
		// it.
		QuestManager.DontShowQuestMenu	= true;
	}

	private void DisableElennasBowWhenNoArrows()
    {   // Just in case it wasn't disabled yet
        DisableElennaBowInCollectArrowsQuest();
        
        if(Elenna.BowEnabled)   // It will get disabled the next scene load.
        {
            // CannotShoot is already set above, and this call also ends a bow session that is
            // currently open.
            WorldGame.Instance.CloseBowSession();
        }
    }

    private void CheckElennaIconEditor()
    {
    }

    private void DisableElennaBowInCollectArrowsQuest()
    {
        // Static flag shared through the Elenna class; it is cleared only by
        // ReEnableElennaBowAfterCollectArrowsQuest.
        Elenna.CannotShoot = true;
    }
    
    private void ReEnableElennaBowAfterCollectArrowsQuest()
    {
        Elenna.CannotShoot = false;
    }

	private void TeleportAtLavaPitsCamp()
	{
		// Sends the player to the gate named TP_LavaPitsCamp.
		Teleporter.Instance.Teleport("TP_LavaPitsCamp", 0, 0, 0);
	}


	private void PlayRoarEposFinalCutscene()
	{
		GameAudioManager.Instance.PlayOffgameMusic();
		
		EposEffects.Instance.PlayRoarFX(1f, 0f, "epos_growl04");

        // Turns off the ElennaNPC component for the final cutscene; CompleteEpos_GCA turns it back
        // on.
        WorldGame.Instance.ElennaNPC.enabled = false;
	}



	private void MausoleumBossAnimStart()
    {
		// Transform.Find can reach inactive children, so the spawner is found under Battles even
		// while it is disabled and is then activated.
		Transform 	trSpawner	= GameObject.Find("Battles").transform.Find("MonsterSpawner(knight_BOSS)");
        trSpawner.gameObject.SetActive(true);
        GameObject 	go			= trSpawner.Find("eternal_battle_BOSS/Eternal_Knight_King/eternalKnight").gameObject;
		
        // The world pose is saved before the intro changes the rotation, so MausoleumBossAnimEnd
        // can put it back.
        m_kOldKnightPos				= go.transform.position;
        m_kOldKnightRot				= go.transform.rotation;
		
        go.transform.localRotation	= Quaternion.Euler( new Vector3( 0, 0,0));
        // Starts the intro clip on layer 0 at a normalized time of 0.04, which skips the first 4%
        // of the clip.
        go.GetComponent<Animator>().Play("Eternal_boss_intro",0,0.04f);
        EposEffects.Instance.PlayRoarFX(1, 1.65f, "zombie_Growl02");
		GameAudioManager.Instance.PlaySound("zombie_Growl08", false);				// Both are too strong...
		GameAudioManager.Instance.PlaySound("rocks_big", false);
		GameAudioManager.Instance.PlaySoundDelayed("rocks_small", 0.4f);			// Second rock comes with the second animation
    }
    
    private void MausoleumBossAnimEnd()
    {
		// GameObject.Find only returns active objects, so this relies on MausoleumBossAnimStart
		// having activated the spawner.
		Transform 	trSpawner	= GameObject.Find("MonsterSpawner(knight_BOSS)").transform;
        GameObject 	go			= trSpawner.Find("eternal_battle_BOSS/Eternal_Knight_King/eternalKnight").gameObject;
		
        // Writing the world rotation also undoes the zeroed local rotation that was set at the
        // start.
        go.transform.position		= m_kOldKnightPos;
        go.transform.rotation		= m_kOldKnightRot;
    }
    
    private void EnableExplosiveArrows()
    {
        Elenna.BowExplosiveDiscovered					= true;
        WorldGame.Instance.BowHUD.ShowTutorialExplosive	= true;
    }
    
    private void OnEposFirstFightEnd()
    {
        GameManager.Instance.StartCoroutine(OnEposFirstFightTask());
    }
    
    private IEnumerator OnEposFirstFightTask()
    {
        CameraManager.Instance.EndShakeImmediately();
        
        // Elenna is made player-controlled and active first; the frame wait below comes before she
        // is moved to her fixed pose.
        WorldGame.Instance.ElennaNPC.SetControlledByPlayer(true, true);
        WorldGame.Instance.ElennaNPC.gameObject.SetActive(true);
        
        yield return new WaitForEndOfFrame();   // Needed!!! To avoid Elenna jumping to the original position first.
        
        WorldGame.Instance.ElennaNPC.transform.position        	= new Vector3(182.1f, -8.53f, 95.9f);
        WorldGame.Instance.ElennaNPC.transform.rotation        	= Quaternion.Euler(new Vector3(0, 152f, 0));
		// Resets the helena child to its parent's origin with no local rotation, so the model
		// lines up with the new transform.
		WorldGame.Instance.ElennaNPC.transform.Find("helena").localRotation = Quaternion.Euler(Vector3.zero);
		WorldGame.Instance.ElennaNPC.transform.Find("helena").localPosition = Vector3.zero;
		
        yield return new WaitForEndOfFrame();
        
        // The camera is restored one frame after Elenna is moved, so it starts from her new
        // position.
        WorldGame.Instance.Cam.Restore(0f, true);

        yield return new WaitForSeconds(1f);
        
        DialogsManager.Instance.ShowDialog("07_ElennaAfterEposBattle0", this.gameObject);

        QuestManager.QuestMenuDelay    = 0.2f;
        QuestManager.Instance.Notify(QuestManager.QUEST_MSG_EVENT, "EposFirstBattleFinished", false);
        yield return new WaitForEndOfFrame();

        // Hides the HUD quest step one frame after the quest notification.
        WorldGame.Instance.GenericHUD.QuestStepObj.SetActive(false);
        yield return new WaitForEndOfFrame();

        yield return new WaitForSeconds(0.4f);
        UIRoot.Instance.FadeToTransparent(1f);

        GameCenterAchievements.Instance.AchievementEvent(GameCenterAchievements.AchievementType.SurviveEposFirstTime_ID, 1.0f);
        
        
        // Polls once per frame end. If no dialog is open, the quests start at once.
        while(DialogsManager.Instance.IsInDialog)
        {
            yield return new WaitForEndOfFrame();
        }
        
        QuestManager.Instance.StartAvailableQuests();
    }
    
    private void SurviveEpos2_GCA()
    {
        GameCenterAchievements.Instance.AchievementEvent(GameCenterAchievements.AchievementType.SurviveEposSecondTime_ID, 1.0f);
    }
    
    private void CompleteEpos_GCA()
    {
        GameCenterAchievements.Instance.AchievementEvent(GameCenterAchievements.AchievementType.CompleteEpos_ID, 1.0f);
        WorldGame.Instance.ElennaNPC.enabled = true;
        // Stops only the coroutines that are running on the GameAudioManager component.
        GameAudioManager.Instance.StopAllCoroutines();
    }
    
    
    #region EPOS1_ARENA_2_FINISH_METHODS

    private void FirePortalDisappear()
    {
        // Window had fx that shouldn't be there, but we prefabed it into the fx...
        if(GameObject.Find("firePortal_flareGlowFx")!=null) {
            // The object is looked up twice; if it has no ParticleSystem, GetComponent returns
            // null and the Stop call throws.
            GameObject.Find("firePortal_flareGlowFx").GetComponent<ParticleSystem>().Stop();
        }
        
        // Spawn particles
        Destroy(UnityEngine.Object.Instantiate(FirePortalDisappearFXPrefab, FirePortalDisappearFXPosition.position, FirePortalDisappearFXPosition.rotation), 6f);
        GameAudioManager.Instance.PlaySound("fire_wham", false);
        // The rock sound follows the fire sound by 0.2 seconds.
        GameAudioManager.Instance.PlaySoundDelayed("rocks_big", 0.2f);
    }
    #endregion
    
    private void SetTomPlayer()
    {
        GameManager.Instance.StartCoroutine(SetTomPlayerInEpos1Battlefields());
    }
    
    IEnumerator SetTomPlayerInEpos1Battlefields()
    {
        yield return new WaitForEndOfFrame();

        // After a frame wait, the player is activated and placed at a fixed pose, and Elenna is
        // released from player control.
        WorldGame.Instance.Player.gameObject.SetActive(true);
        WorldGame.Instance.Player.transform.position		= (new Vector3(226f, -15f, 58f));
        WorldGame.Instance.Player.transform.rotation		= Quaternion.Euler(new Vector3(0, 146f, 0));
        
        WorldGame.Instance.ElennaNPC.SetControlledByPlayer(false, true);
        // Adds 999 units on each axis to her current position; this is relative, so the result
        // depends on where she stood.
        WorldGame.Instance.ElennaNPC.transform.position += new Vector3(999f, 999f, 999f);   // Trasladar lejos Elenna
        WorldGame.Instance.Player.enabled = true;

        yield return new WaitForEndOfFrame();
        
        // Activation and release are repeated a frame later, and then Elenna's controller is
        // enabled.
        WorldGame.Instance.Player.gameObject.SetActive(true);
        WorldGame.Instance.ElennaNPC.SetControlledByPlayer(false, true);
        WorldGame.Instance.ElennaNPC.EnableController();
        
        // The gate name is set before saving so that the save records it.
        GameData.LastGateName   = "TP_ReunitedWithTom";
        DataManager.SavePlayerData();
    }

    // This function will fix the first Epos check quest if it's already completed.
    // We put it here, because as is checking the quest it's too soon for QuestManager being reached.
    public static void FirstEposCheck()
    {
        // If quest 00 is completed, Raymond_WithBats and BatsRaymond are destroyed. Otherwise,
        // including when the 00 object is not found, Raymond_BaseCamp is hidden.
        GameObject  goInvestigate    = GameObject.Find("00_InvestigateArea");
        if(goInvestigate!=null && QuestManager.Instance.HasCompleted(goInvestigate.GetComponent<Quest>()))
        {
            GameObject  goRaymond   = GameObject.Find("Raymond_WithBats");
            GameObject  goBats      = GameObject.Find("BatsRaymond");
            
            if(goRaymond!=null)
            {
                Destroy(goRaymond);
            }
            
            if(goBats!=null)
            {
                Destroy(goBats);
            }
        }
        else
        {
            // Transform.Find on NPCs reaches Raymond_BaseCamp even when it is inactive, which
            // GameObject.Find could not do.
            Transform   trRaymondBaseCamp    = GameObject.Find("NPCs").transform.Find("Raymond_BaseCamp");
            
            if(trRaymondBaseCamp!=null)
            {
                trRaymondBaseCamp.gameObject.SetActive(false);
            }
        }
        
        // Checked separately from the first branch. For example, with quest 00 not done but quest
        // 05 done, the base camp Raymond is first hidden and then destroyed.
        GameObject  go05    = GameObject.Find("05_ReportToRaymondAfterView");
        if(go05!=null && QuestManager.Instance.HasCompleted(go05.GetComponent<Quest>()))
        {
            Transform   tr   = GameObject.Find("NPCs").transform.Find("Raymond_BaseCamp");
            if(tr!=null)
            {
                Destroy(tr.gameObject);
            }
        }
    }
    
    private void DestroyRaymondBsseCamp()
    {
        // Needs both NPCs and Raymond_BaseCamp to exist; if either is missing, the chain throws.
        Destroy(GameObject.Find("NPCs").transform.Find("Raymond_BaseCamp").gameObject);
    }
    
    private void ReEnableStuffAfterRaymond()
    {
        GameManager.Instance.StartCoroutine(ReEnableStuffAfterRaymondTask());
    }
    
    #region REUNITED_PARTY_METHODS

    IEnumerator ReEnableStuffAfterRaymondTask()
    {
        // The waits below are slightly longer than the fade value passed, so the changes that
        // follow happen after the fade call has had that time.
        CutscenesManager.Instance.EndCutscene();		// Removes subtitles, buttons, and other cutscene UI stuff
        	
        UIRoot.Instance.FadeToBlack(0.5f);
        yield return new WaitForSeconds(0.51f);
        
        WorldGame.Instance.CloseBowSession();
        yield return new WaitForSeconds(0.51f);
        
        // Hands the main camera back from CutsceneCamera to WorldCamera and turns player input
        // back on.
        GameObject.Find("Main Camera").GetComponent<CutsceneCamera>().enabled   = false;
        GameObject.Find("Main Camera").GetComponent<WorldCamera>().enabled      = true;
        GameObject.Find("Main Camera").GetComponent<WorldCamera>().InputEnabled = true;
        
        // Clears the dialog flag and returns gameplay to OpenWorld before the camp is shown.
        DialogsManager.Instance.IsInDialog  = false;
        GameplaysManager.Instance.currentGameplayType   = GameplaysManager.GameplayTypes.OpenWorld;
        GameObject.Find("BaseCampStuff").GetComponent<EposBaseCampHandler>().Camp.SetActive(true);

        UIRoot.Instance.FadeToTransparent(1f);
        TutorialsManager.Instance.ShowTutorial("BowIcon_Tutorial");
    }
    
    #region REUNITED_PARTY_METHODS_ARENA_2_FINISH_METHODS

    private void QuitBowAndPlayCutscene()
    {
        // Started on this component rather than GameManager, so it stops if this object is
        // deactivated.
        StartCoroutine(QuitBowAndPlayCutsceneTask());
    }

    IEnumerator QuitBowAndPlayCutsceneTask()
    {
        // The HUD is hidden 1 second before the fade to black begins.
        WorldGame.Instance.BowHUD.gameObject.SetActive(false);		// It has transparency, so we don't wait for the UIRoot fade
        yield return new WaitForSeconds(1f);

        UIRoot.Instance.FadeToBlack(0.5f);
        yield return new WaitForSeconds(0.6f);
        
        GameAudioManager.Instance.StopTemporaryMusic();
        WorldGame.Instance.ElennaNPC.DisableBow();
        // Transform.Find can reach Raymond_BaseCamp even when FirstEposCheck has hidden it, so it
        // can be reactivated here.
        GameObject.Find("NPCs").transform.Find("Raymond_BaseCamp").gameObject.SetActive(true);
        CutscenesManager.Instance.PlayCutscene("cutscene_raymond_saved");
        Destroy(GameObject.Find("Raymond_WithBats"));
        Elenna.BowDiscovered    = true;
        
        // The gate is set before saving, so a reload resumes at TP_BaseCamp.
        GameData.LastGateName	= "TP_BaseCamp";
        DataManager.SavePlayerData();
    }


    #endregion
    
    void CamToElenna()
    {
        CutscenesManager.Instance.OnUnlockCutscene();
    }
    
    void PlayTempMusic()
    {
        GameAudioManager.Instance.StopTemporaryMusic();
        GameAudioManager.Instance.PlayTemporaryMusic("music_hounds_battle", 0.7f);
    }

    private void EnableElennaBow()
    {
        GameManager.Instance.StartCoroutine( EnableBowDelay() );
    }
    
    // Needed after executing the temporary cutscene.
    IEnumerator EnableBowDelay()
    {
        // Waits 0.3 seconds before switching cameras.
        yield return new WaitForSeconds(.3f);
        
        // Still not reenabled...
        GameObject.Find("Main Camera").GetComponent<CutsceneCamera>().enabled   = false;
        WorldGame.Instance.Cam.enabled      = true;
        
        // The bow session opens before camera input is re-enabled and before the bow HUD is set up
        // for the quest.
        WorldGame.Instance.OpenBowSession();
        WorldGame.Instance.Cam.InputEnabled = true;   
        WorldGame.Instance.BowHUD.SetupForQuest();

        // Send Elenna into position
        WorldGame.Instance.ElennaNPC.transform.rotation        = GameObject.Find("elennaPosRaymondBats").transform.rotation;
        WorldGame.Instance.Cam.transform.position           = GameObject.Find("bowCam").transform.position;   // This is cool and cinematic
        WorldGame.Instance.Cam.transform.rotation           = GameObject.Find("bowCam").transform.rotation;   // This is cool and cinematic
        WorldGame.Instance.Cam.RestoreLastRot();
		
        // After all this, reactivate bow discovery
        bool	avoidBowTutorial = false; 
        // The null check lets this run when no BowChallengesManager exists; during a challenge the
        // bow tutorial is skipped.
        if(BowChallengesManager.Instance!=null && BowChallengesManager.Instance.IsInChallenge)
        {
            avoidBowTutorial = true;	// To avoid traslapsed labels
        }
		
		if(!avoidBowTutorial)
		{
	        // The extra 0.8 second wait happens only when the tutorial is going to be shown.
	        yield return new WaitForSeconds(.8f);   // Time to let player focus the first bow info
	        TutorialsManager.Instance.ShowTutorial("Bow_Tutorial");     
		}
    }
    
    #endregion
    
    #endregion
    
    #region EPOS_FALL_METHODS

    void OnAttachTomToEpos()
    {
        GameObject player = GameObject.FindGameObjectWithTag ("Player");
		// The player is parented to the anchor with zero local offset and no local rotation, so it
		// follows the anchor exactly.
		player.transform.parent = eposGrabAnchor;
        player.transform.localPosition = Vector3.zero;
        player.transform.localRotation = Quaternion.identity;
    }

    void OnAttachTomToEposTop()
    {
        GameObject player = GameObject.FindGameObjectWithTag ("Player");
		player.transform.parent = eposGrabAnchorTop;
        player.transform.localPosition = Vector3.zero;
        player.transform.localRotation = Quaternion.identity;
    }

    void OnDetachTomToEpos()
    {
        GameObject player = GameObject.FindGameObjectWithTag ("Player");
		// Setting parent keeps the world pose, so the player stays where the anchor last held it.
		player.transform.parent = null;
    }

    void OnEposRotateSpawn()
    {
        Debug.Log("rotate spawn");
        GameObject  spawnBossEpos = GameManager.Instance.currentMonsterSpawnerGO;
        // The camera is parented to the spawner before the spawner moves, so the camera moves and
        // turns with it.
        GameObject.FindGameObjectWithTag("MainCamera").transform.parent = spawnBossEpos.transform;

        // GameObject.Find only sees active objects, so rocks that are already hidden are not
        // stored and will not be re-shown. The field is per instance, so OnEposEndOfCutscene must
        // run on this same component.
        fragileRocksEpos = GameObject.Find("FragileRocks_Epos1");
        if (fragileRocksEpos!=null) { fragileRocksEpos.SetActive(false); }

        spawnBossEpos.transform.position = new Vector3(184f, -9.5f, 92f);
        // Rotate adds 84 degrees to the current yaw, so two calls turn the spawner 168 degrees.
        spawnBossEpos.transform.Rotate(0f, 84f, 0f);
    }

    private GameObject fragileRocksEpos;
    void OnEposEndOfCutscene()
    {
        if (fragileRocksEpos!=null) { fragileRocksEpos.SetActive(true); }
        // Moves the camera back under Stage, which detaches it from the spawner.
        GameObject.FindGameObjectWithTag("MainCamera").transform.parent = GameObject.Find("Stage").transform;
    }

    #endregion
}
