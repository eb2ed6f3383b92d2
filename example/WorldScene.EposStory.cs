using UnityEngine;
using static BeastQuest.Example.SceneKit;

namespace BeastQuest.Example
{
	// Epos's story (EposSpecificEvents, Q5): the objects its methods find and the quest, dialog and cutscene data that name
	// them. The prologue fades in from black (held until the fader lets it go). The first quest (00) goes on after its reach
	// step: walking into Raymond's trigger north of the base camp gate shows his call for help; its end plays the bats
	// cutscene, which takes Elenna's bow out for the quest; a bat downed, Raymond thanks her: the bow is put away, the saved
	// Raymond cutscene plays at the base camp (its dialog lets it go on) and gives the world back with the camp up. After the
	// Elenna-only quest (01), 02 has her pick up her lost arrows (her bow put away until then), 03 find Tom (north of where
	// she stands): its cutscene gives him back to the player at his gate; 05 is a talk with Raymond (north of the gate), who
	// then leaves the camp. The Epos fight's moments are cutscenes of the world (Epos grabbing Tom, the first fight's end,
	// the Mausoleum boss, the end of Epos).
	public static partial class WorldScene
	{
		public static readonly Vector3 RaymondBatsTriggerPos = new Vector3(10f, 1f, 27f);
		public static readonly Vector3 ArrowsPos = new Vector3(2f, 0.5f, 6f);
		public static readonly Vector3 TomFoundPos = new Vector3(1f, 1f, 16.5f);
		public static readonly Vector3 ReunitedWithTomPos = new Vector3(60f, 0f, 60f);
		public static readonly Vector3 LavaPitsCampPos = new Vector3(-60f, 0f, 60f);

		static partial void AddEposStory(World w)
		{
			if (w.Level != "Epos")
			{
				return;
			}
			GameObject story = Obj("EposSpecificEvents", null);
			EposSpecificEvents se = story.AddComponent<EposSpecificEvents>();
			Obj("TP_ReunitedWithTom", w.Gates.transform).transform.position = ReunitedWithTomPos;
			Obj("TP_LavaPitsCamp", w.Gates.transform).transform.position = LavaPitsCampPos;
			w.Camera.AddComponent<CutsceneCamera>().enabled = false;

			AddEposPrologueEvents(w, story);
			AddEposRaymond(w, story);
			AddEposStoryCutscenes(w, se, story);
		}

		// The prologue: its music, the fade in from black (InitialFaderEpos lets the held event go), the music faded out;
		// at its end the new equipment notice.
		static void AddEposPrologueEvents(World w, GameObject story)
		{
			Cutscene.CutsceneEvent[] events = w.PrologueCutscene.Events;
			Cutscene.CutsceneEvent held = CutsceneEventAt(0.1f, story, "FadeOutMusicFast");
			held.WaitForUnlock = true;
			w.PrologueCutscene.Events = new[] { CutsceneEventAt(0f, story, "PlayPrologueMusic"), CutsceneEventAt(0f, story, "InitialFaderEpos"),
				held, events[0], CutsceneEventAt(0.1f, story, "EposPrologueEnd") };
			events[0].Time = 0.1f;
		}

		// Raymond and his bats (00's steps after the reach), the base camp (its camp shown once he is saved), Raymond there,
		// and 05's talk with him.
		static void AddEposRaymond(World w, GameObject story)
		{
			Obj("Raymond_BaseCamp", w.NPCs.transform).transform.position = new Vector3(13f, 0f, 28f);
			At(Obj("Raymond_WithBats", null), 10f, 0f, 36f);
			At(Obj("BatsRaymond", null), 10f, 3f, 36f);
			GameObject camp = Obj("BaseCampStuff", null);
			camp.AddComponent<EposBaseCampHandler>().Camp = InactiveObj("Camp", camp.transform);
			At(Obj("elennaPosRaymondBats", null), 10f, 0f, 24f);
			At(Obj("bowCam", null), 10f, 2f, 21f);

			Transform qm = w.Quests.transform;
			Quest q0 = qm.Find("00_InvestigateArea").GetComponent<Quest>();
			Dialog help2 = DialogLine(w, "dlg_elenna_bats_02", Dialog.DialogPortraitTypes.ELENA, Dialog.DialogMoodTypes.ANGRY, "Leave them to my bow!", null);
			Dialog help1 = DialogLine(w, "dlg_raymond_bats_01", Dialog.DialogPortraitTypes.RAYMOND, Dialog.DialogMoodTypes.WORRIED, "Help! The bats!", help2);
			GameObject trigger = QuestTrigger("RaymondBatsTrigger", RaymondBatsTriggerPos);
			trigger.AddComponent<DialogTrigger>().DialogToShow = help1;
			QuestStep help = QuestStepOn(q0.gameObject, QuestStep.StepType.DIALOGUE, "Help Raymond", 10, 0, 0);
			help.QuestDialog = help2;
			help.ObjectToReach = trigger;
			help.CutsceneAfterQuest = StoryCutscene(w, "cutscene_raymond_bats", 0.6f, CutsceneEventAt(0f, story, "PlayTempMusic"),
				CutsceneEventAt(0.5f, story, "EnableElennaBow"));

			QuestStep shoot = QuestStepOn(q0.gameObject, QuestStep.StepType.KILL, "Shoot the bats", 10, 20, 0);
			shoot.CharID = Character.ID.VampireBat;
			shoot.KillCount = 1;
			Dialog thanks = DialogLine(w, "dlg_raymond_saved", Dialog.DialogPortraitTypes.RAYMOND, Dialog.DialogMoodTypes.HAPPY, "Thank you, Elenna!", null);
			StoryEvent(thanks, story, "QuitBowAndPlayCutscene");
			shoot.DialogAfterQuest = thanks;

			// The saved Raymond cutscene (played by QuitBowAndPlayCutscene): his dialog at the camp; its end lets the held
			// event go, which gives the world back.
			Dialog camp1 = DialogLine(w, "dlg_raymond_camp", Dialog.DialogPortraitTypes.RAYMOND, Dialog.DialogMoodTypes.NORMAL, "Let's find Tom.", null);
			StoryEvent(camp1, story, "CamToElenna");
			camp1.DontReactivateHUD = true;
			Cutscene.CutsceneEvent talk = new Cutscene.CutsceneEvent();
			talk.Dialog = camp1;
			Cutscene.CutsceneEvent back = CutsceneEventAt(0f, story, "ReEnableStuffAfterRaymond");
			back.WaitForUnlock = true;
			StoryCutscene(w, "cutscene_raymond_saved", 0.2f, talk, back);

			// 02: Elenna alone has lost her arrows: her bow is put away until she picks them up (a tap on them, ahead of
			// her); her dialog then gives it back.
			Quest q2 = QuestOn(qm, "02_CollectArrows", qm.Find("01_ElennaAlone").GetComponent<Quest>(), 2);
			q2.ElennaOnlyQuest = true;
			q2.OnStart = true;
			q2.OnQuestStartTarget = story;
			q2.OnQuestStartFunction = "DisableElennasBowWhenNoArrows";
			QuestStep s2 = QuestStepOn(q2.gameObject, QuestStep.StepType.INTERACT, "Pick up the arrows", 10, 0, 0);
			s2.ObjectToInteract = "QuestArrows";
			s2.InteractTimes = 1;
			InteractiveObject arrows = Add<InteractiveObject>("QuestArrows", null);
			arrows.transform.position = ArrowsPos;
			arrows.gameObject.AddComponent<BoxCollider>();
			arrows.InteractDistance = 15f;
			arrows.Mask = ~0;
			arrows.InteractionsCount = 1;
			arrows.DisableAfterInteraction = true;
			Dialog found = DialogLine(w, "dlg_elenna_arrows", Dialog.DialogPortraitTypes.ELENA, Dialog.DialogMoodTypes.HAPPY, "My arrows!", null);
			StoryEvent(found, story, "ReEnableElennaBowAfterCollectArrowsQuest");
			s2.DialogAfterQuest = found;

			// 03: Elenna finds Tom (a reach north of where she stands); its cutscene gives Tom back to the player.
			Quest q3 = QuestOn(qm, "03_ReunitedWithTom", q2, 2);
			q3.ElennaOnlyQuest = true;
			QuestStep s3 = QuestStepOn(q3.gameObject, QuestStep.StepType.REACH, "Find Tom", 10, 0, 0);
			s3.ObjectToReach = QuestTrigger("ElennaFindsTom", TomFoundPos);
			s3.ObjectToReach.AddComponent<ReachTrigger>();
			s3.CutsceneAfterQuest = StoryCutscene(w, "cutscene_reunited_with_tom", 0.5f, CutsceneEventAt(0f, story, "SetTomPlayer"),
				CutsceneEventAt(0.1f, story, "EnableExplosiveArrows"), CutsceneEventAt(0.1f, story, "SurviveEpos2_GCA"));

			Quest q5 = QuestOn(qm, "05_ReportToRaymondAfterView", q3, 2);
			Dialog report = DialogLine(w, "dlg_raymond_report", Dialog.DialogPortraitTypes.RAYMOND, Dialog.DialogMoodTypes.WORRIED,
				"I must warn the village.", null);
			StoryEvent(report, story, "DestroyRaymondBsseCamp");
			GameObject reportTrigger = QuestTrigger("RaymondReportTrigger", RaymondBatsTriggerPos);
			reportTrigger.AddComponent<DialogTrigger>().DialogToShow = report;
			QuestStep s5 = QuestStepOn(q5.gameObject, QuestStep.StepType.DIALOGUE, "Report to Raymond", 10, 0, 0);
			s5.QuestDialog = report;
			s5.ObjectToReach = reportTrigger;
		}

		// The later story moments, each a cutscene of the world, and what their events find.
		static void AddEposStoryCutscenes(World w, EposSpecificEvents se, GameObject story)
		{
			Transform t = story.transform;
			se.FirePortalDisappearFXPrefab = Prefab("FirePortalDisappearFX", typeof(ParticleSystem));
			se.FirePortalDisappearFXPosition = Obj("FirePortalPos", t).transform;
			Add<ParticleSystem>("firePortal_flareGlowFx", t);
			DialogLine(w, "07_ElennaAfterEposBattle0", Dialog.DialogPortraitTypes.ELENA, Dialog.DialogMoodTypes.WORRIED, "Epos took Tom!", null);
			Transform[] anchors = { Obj("EposGrabAnchor", t).transform, Obj("EposGrabAnchorTop", t).transform };
			anchors[0].position = new Vector3(0f, 6f, 80f);
			anchors[1].position = new Vector3(0f, 12f, 80f);
			se.eposGrabAnchor = anchors[0];
			se.eposGrabAnchorTop = anchors[1];
			Obj("Stage", null);
			StoryCutscene(w, "cutscene_epos_first_fight_end", 2.5f, CutsceneEventAt(0f, story, "DontShowQuestMenu"),
				CutsceneEventAt(0f, story, "ShakeCamAndEposCry"), CutsceneEventAt(0.2f, story, "FirePortalDisappear"),
				CutsceneEventAt(0.5f, story, "OnEposFirstFightEnd"));
			StoryCutscene(w, "cutscene_epos_fall", 1.2f, CutsceneEventAt(0f, story, "OnAttachTomToEpos"), CutsceneEventAt(0.3f, story, "OnAttachTomToEposTop"),
				CutsceneEventAt(0.6f, story, "OnDetachTomToEpos"), CutsceneEventAt(0.9f, story, "OnEposEndOfCutscene"));
			// The ground of the Epos battlefields, where the first fight's end puts Elenna and the reunion puts Tom.
			Ground("Epos1Battlefield", new Vector3(182f, -8.53f, 96f));
			Ground("Epos1Battlefields", new Vector3(226f, -15f, 58f));

			Transform spawner = InactiveObj("MonsterSpawner(knight_BOSS)", Obj("Battles", null).transform).transform;
			Transform king = Obj("Eternal_Knight_King", Obj("eternal_battle_BOSS", spawner).transform).transform;
			Transform knight = Obj("eternalKnight", king, typeof(Animator)).transform;
			knight.position = new Vector3(-20f, 0f, 90f);
			knight.rotation = Quaternion.Euler(0f, 90f, 0f);
			Obj("_DirectionalLight_Env", null, typeof(Light)).transform.localRotation = Quaternion.Euler(50f, -30f, 0f);
			GameObject knights = Obj("CaveKnights", null);
			se.caveKnights = new[] { InactiveObj("CaveKnight_1", knights.transform), InactiveObj("CaveKnight_2", knights.transform) };
			StoryCutscene(w, "cutscene_mausoleum_boss", 2f, CutsceneEventAt(0f, story, "StartTemporaryKingMusic"),
				CutsceneEventAt(0f, story, "MausoleumBossAnimStart"), CutsceneEventAt(0f, story, "OnEnableKnightsInCave"),
				CutsceneEventAt(0f, story, "EposBattleTwoLight"), CutsceneEventAt(1f, story, "MausoleumBossAnimEnd"),
				CutsceneEventAt(1f, story, "OnDisableKnightsInCave"), CutsceneEventAt(1f, story, "EposBattleTwoResetLight"),
				CutsceneEventAt(1.5f, story, "StopTemporaryKingMusic"));

			GameObject bracelet = Obj("EposBracelet", null);
			se.normalPieces = new[] { Obj("bracelet_whole", bracelet.transform) };
			se.brokenPieces = new[] { InactiveObj("bracelet_broken_1", bracelet.transform), InactiveObj("bracelet_broken_2", bracelet.transform) };
			se.elennaFinalPos = At(Obj("elennaFinalPos", null), -50f, 0f, 64f);
			se.elennaFinalPos.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
			Obj("Specter_QuestIcon", null);
			StoryCutscene(w, "cutscene_epos_final", 2f, CutsceneEventAt(0f, story, "PlayRoarEposFinalCutscene"),
				CutsceneEventAt(0f, story, "EposBattleThreeLight"),
				CutsceneEventAt(0.5f, story, "SwapEposBracelet"), CutsceneEventAt(0.5f, story, "DisableQuestIconSpectre"),
				CutsceneEventAt(1.5f, story, "CompleteEpos_GCA"), CutsceneEventAt(1.5f, story, "TeleportAtLavaPitsCamp"));
		}

		static void Ground(string strName, Vector3 kTop)
		{
			BoxCollider box = Add<BoxCollider>(strName, null);
			box.size = new Vector3(20f, 1f, 20f);
			box.transform.position = kTop - new Vector3(0f, 0.5f, 0f);
		}
	}
}
