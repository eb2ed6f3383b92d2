/*
 * Holds scene-specific story event handlers. Each is a parameterless private method that nothing
 * in this class calls, so each runs only when something outside invokes it by name. The handlers
 * switch serialized scene objects between paired states, such as the trunk blocker and the bridge,
 * the static and animated bell, or the normal and animated fence. They also play effects, sounds
 * and camera shakes, report achievement events, and change GameData fields that are then saved.
 * Two handlers hand timed sequences to coroutines started on other singletons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpecificEvents : MonoBehaviour
{

    public GameObject Persistent_Fragment_AmuletOfLife;

    public GameObject DeadTrunkBlocker;
    public GameObject DeadTrunkBridge;
    public GameObject CliffToUnHide;

    public GameObject wolf_light;
    public GameObject goblin_light;

    public GameObject animatedBell;
    public GameObject staticRope;
    public GameObject staticBell;

    public GameObject GoblinFenceAnim;
    public GameObject GoblinFenceNormal;

    public GameObject GoblinBridge;


    public static int GetBehaviourID()
    {
        return -914428817;
    }

	
    void CompleteNanook_GCA()
    {
        GameCenterAchievements.Instance.AchievementEvent(GameCenterAchievements.AchievementType.CompleteNanook_ID, 1);
        // The Sepron unlock flag is set before SaveGlobalData, so the unlock is written out before
        // the congratulations popup opens.
        GameData.UnlockedStageSepron = true;
        DataManager.SaveGlobalData();
        UIRoot.Instance.OpenPopup("CongratulationsPopup");
    }

    void TeleportToBaseCampAfterKrazbalBattle()
    {
        Teleporter.Instance.Teleport("TP_BaseCampBridge", 0.5f, 0.6f, 1);
        // LastGateName records TP_BaseCamp rather than the TP_BaseCampBridge gate used for the
        // teleport, and this method does not save it.
        GameData.LastGateName = "TP_BaseCamp";
    }

    void SaveBrendan_GCA()
    {
        GameCenterAchievements.Instance.AchievementEvent(GameCenterAchievements.AchievementType.SaveBrendan_ID, 1);
    }
   
    void RecoverSatchel_GCA()
    {

    }

    void ShakeCamForLevelUp()
    {
        CameraManager.Instance.StartShake(CameraManager.ShakeTypes.MoreDown, 0.06f, 0.15f, 0.1f, 0.1f, true, true);
    }

    
   
    void CollectFirstArtifact()
    {
        // Artifacts are enabled before the drop is requested, and the dropped type is then passed
        // to the HUD.
        ArtifactsManager.Instance.EnableArtifacts();
        Artifact.ArtifactTypes kArtifactId = ArtifactsManager.Instance.DropArtifactTapping ();
		WorldGame.Instance.GenericHUD.CollectedArtifact (kArtifactId);
		
        // The fragment is deactivated first so SavePersistentStatus records it in that state, and
        // only then is it destroyed.
        Persistent_Fragment_AmuletOfLife.SetActive(false);
        GameUtils.SavePersistentStatus(Persistent_Fragment_AmuletOfLife);
        GameObject.Destroy(Persistent_Fragment_AmuletOfLife);

        // The coroutine runs on GameManager instead of this component, so it is not bound to this
        // object's lifetime.
        GameManager.Instance.StartCoroutine( ShowArtifactMenuAfter() );
    }

    /// <summary>
    /// Opens the equipment popup after one second and switches to the Amulets submenu one second
    /// later, two seconds in all.
    /// </summary>
    IEnumerator ShowArtifactMenuAfter()
    {
        yield return new WaitForSeconds(1);
        UIRoot.Instance.OpenPopup("EquipmentPopup");

        yield return new WaitForSeconds(1);
        WorldGame.Instance.EquipmentMenu.ShowMenu(UIEquipmentPopup.SubMenus.Amulets);
    }

    void ShakeCam()
    {
    }

    void DeadTrunkFallen()
    {
        DeadTrunkBlocker.SetActive(false);
        DeadTrunkBridge.SetActive(true);
    }

    void ReactivateCliff()
    {
        // CliffToUnHide may be left unassigned, in which case nothing happens.
        if (CliffToUnHide != null)
        {
            CliffToUnHide.SetActive(true);
        }
    }

    void ElennaSayHello()
    {
        // Cross-fades over 0.1 seconds on the first Animator found on this object or its children.
        gameObject.GetComponentInChildren<Animator>().CrossFade("Elenna_Wave", 0.1f);
    }

    void ShowCollectablesTutorial()
    {
        // The coroutine is started on WorldGame, so the sequence does not depend on this component
        // staying active.
        WorldGame.Instance.StartCoroutine( ShowCollectablesTutorialTask() );
    }

    /// <summary>
    /// Counted from the start, the tutorial is shown at 0.3 s, the quest menu is closed at 3.8 s,
    /// and the tutorial is notified with ActivateStuff at 4.3 s.
    /// </summary>
    IEnumerator ShowCollectablesTutorialTask()
    {
        yield return new WaitForSeconds(0.3f);
        TutorialsManager.Instance.ShowTutorial("Collectables_Tutorial");

        yield return new WaitForSeconds(3.5f);
        UIRoot.Instance.ClosePopup("QuestMenu");

        yield return new WaitForSeconds(0.5f);
        TutorialsManager.Instance.NotifyTutorial("Collectables_Tutorial", "ActivateStuff");
    }

    void PlayPrologueMusic()
    {
        GameAudioManager.Instance.StopMusic();
        GameAudioManager.Instance.PlayOpenWorldMusic();
    }

    void NanookChangeGateForcer()
    {
        GameData.LastGateName = "TP_NanookBattle";
        // Saving at once keeps the forced gate in the stored player data.
        DataManager.SavePlayerData();
    }

    void RestoreGoblinBridge()
    {
        GameCenterAchievements.Instance.AchievementEvent(GameCenterAchievements.AchievementType.RepairBridge_ID, 1);

        // Turning the bridge off and on re-enables it even if it was already active, before its
        // animation is reset.
        GoblinBridge.SetActive(false);
        GoblinBridge.SetActive(true);
        Animation kAnim = GoblinBridge.GetComponent<Animation>();

        GameAudioManager.Instance.PlaySound("bridge_repair", false);

        // Rewind and then Sample apply the first frame at once, so Play starts the animation from
        // its beginning.
        kAnim.Rewind();
        kAnim.Sample();
        kAnim.Play();
    }

    void SpawnAduro()
    {
        WorldGame.Instance.AduroNPC.SetActive(true);
        // GameObject.Find returns only active objects, so the marker _aduro_pos_00 must be active.
        // It is looked up once for the position and again for the rotation.
        WorldGame.Instance.AduroNPC.transform.position = GameObject.Find("_aduro_pos_00").transform.position;
        WorldGame.Instance.AduroNPC.transform.rotation = GameObject.Find("_aduro_pos_00").transform.rotation;
		
		GameAudioManager.Instance.PlaySound("aduro", 0.8f);
		// The effect uses the position assigned just above, so it appears at the marker.
		EffectsManager.Instance.AddLightPofEffect(WorldGame.Instance.AduroNPC.transform.position);
    }

    void OnReach(string strObjectName)
    {
    }

    void BreakKrazbalSeal()
    {
        goblin_light.SetActive(true);
        GameAudioManager.Instance.PlaySound("aduro", 0.8f);
        EffectsManager.Instance.AddLightPofEffect(goblin_light.transform.position);


        CameraManager.Instance.StartShake(CameraManager.ShakeTypes.Random, 0.12f, 0.25f, 0.1f, 0.1f, true, true);
    }

    void BreakBlackfangSeal()
    {
        wolf_light.SetActive(true);
        GameAudioManager.Instance.PlaySound("aduro", 0.75f);
        EffectsManager.Instance.AddLightPofEffect(wolf_light.transform.position);

        CameraManager.Instance.StartShake(CameraManager.ShakeTypes.Random, 0.12f, 0.25f, 0.1f, 0.1f, true, true);

        GameAudioManager.Instance.PlaySound("World/open_portal", 2);


        // The door is found by name, so an active nan_door must exist. Disabling its BoxCollider
        // after starting the open animation stops it from colliding.
        GameObject o = GameObject.Find("nan_door");
        o.GetComponent<Animator>().Play("open");
        o.GetComponent<BoxCollider>().enabled = false;
    }

    void MagicChestCutscene()
    {
        Cutscene c = GameObject.Find("cutscene_aduro_chest").GetComponent<Cutscene>();
        // SendMessage calls OnPlayCutscene by name on the manager's GameObject, passing the
        // cutscene as the argument.
        CutscenesManager.Instance.SendMessage("OnPlayCutscene", c);
    }

    void ActivateAnimBell()
    {
        animatedBell.SetActive(true);
        staticBell.SetActive(false);
        staticRope.SetActive(false);
    }

    /// <summary>
    /// Unlike ActivateAnimBell, this leaves all three bell objects hidden.
    /// </summary>
    void DeactivateAllBells()
    {
        animatedBell.SetActive(false);
        staticBell.SetActive(false);
        staticRope.SetActive(false);
    }

    void GoblinFenceExplosion()
    {
        GoblinFenceAnim.SetActive(true);
        GoblinFenceNormal.SetActive(false);



        // The explosion is placed one unit above the animated fence. The shake's second argument
        // is 0.32, where the seal breaks use 0.12.
        EffectsManager.Instance.AddExplosionBig(GoblinFenceAnim.transform.position + Vector3.up *1.0f);
        CameraManager.Instance.StartShake(CameraManager.ShakeTypes.Random, 0.32f, 0.25f, 0.1f, 0.1f, true, true);

        GameAudioManager.Instance.PlaySound("World/explosion_door", false);
        GameCenterAchievements.Instance.AchievementEvent(GameCenterAchievements.AchievementType.BlowupFence_ID, 1);

    }

    void ElennaSmile()
    {
        GameCenterAchievements.Instance.AchievementEvent(GameCenterAchievements.AchievementType.SurviveNanook_ID, 1);

        GameAudioManager.Instance.PlaySound("Npcs/helena_smile", false);

    }


    void FadeOutMusicFast()
    {
        GameAudioManager.Instance.FadeOutMusic( 0.5f );
    }
}
