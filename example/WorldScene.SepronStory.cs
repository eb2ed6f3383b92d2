using UnityEngine;
using static BeastQuest.Example.SceneKit;

namespace BeastQuest.Example
{
	// Sepron's story objects (SepronSpecificEvents, SepronCompletedEvents, HackSepron) and the quest, dialog and cutscene
	// data that names their methods. The chain: 17 talk with Callum by the magic stones (the last line's close opens the
	// door and takes Tom to the crabs' camp; the step's cutscene lights the crabs' totem) → 18 cross the stones (its start
	// opens the door again from the saved quest) → 20 take the boat (HackSepron; its start puts Tom in front of the boat,
	// facing the sea monsters) → 20 survive Sepron at sea → 21 recover health (its start shows Callum and Elenna near the
	// boat) → 23 reach the Valley of Tears (its start calls Aduro there; its cutscene completes Sepron's story). East of
	// the base camp, Tom's way north from TP_SepronStory.
	public static partial class WorldScene
	{
		static partial void AddSepronStory(World w)
		{
			if (w.Level != "Sepron")
			{
				return;
			}
			Obj("TP_SepronStory", w.Gates.transform).transform.position = new Vector3(60f, 0f, 20f);
			Obj("TP_CrabsCamp", w.Gates.transform).transform.position = new Vector3(60f, 0f, 80f);
			Obj("TP_Stranded", w.Gates.transform).transform.position = new Vector3(100f, 0f, 20f);
			Obj("TomPosInFrontOfBoat", null).transform.position = new Vector3(100f, 0f, 60f);

			// The sea monsters (Sepron at sea, the fourth spawner), the base camp, the reach zones, the totems' explore zone.
			Transform habitats = Obj("Habitats", null).transform;
			Obj("0_BaseCamp", habitats);
			Obj("MonsterSpawn(sepron2)", Obj("3_OpenSea", habitats).transform);
			Obj("MonsterSpawner(sepron 4)", null);
			Obj("ActivateTotems(Explore)", null);
			Transform reach = Obj("ReachZones", null).transform;
			GameObject depart = QuestTrigger("ReachDepartToSepron2", new Vector3(100f, 1f, 70f));
			depart.transform.parent = reach;
			depart.SetActive(false);
			QuestTrigger("ReachValleyOfTears", new Vector3(100f, 1f, 120f)).transform.parent = reach;

			GameObject story = Obj("SepronSpecificEvents", null);
			story.AddComponent<SepronSpecificEvents>();
			GameObject door = Obj("magicStonesDoor", null);
			door.transform.position = new Vector3(70f, 1f, 40f);
			door.AddComponent<Animator>();
			door.AddComponent<BoxCollider>();
			InactiveObj("particles", door.transform);
			SepronSpecificEvents doorEvents = door.AddComponent<SepronSpecificEvents>();
			GameObject totem = Obj("Totem_Crabs", null);
			totem.transform.position = new Vector3(70f, 0f, 80f);
			InactiveObj("Totem_ON", totem.transform);
			Obj("Totem_OFF", totem.transform);

			Transform qm = w.Quests.transform;
			Quest q17 = QuestOn(qm, "17_OpenTheMagicStones", null, 2);
			doorEvents.MagicStonesQuest = q17;
			Dialog d2 = DialogLine(w, "dlg_tom_stones", Dialog.DialogPortraitTypes.TOM, Dialog.DialogMoodTypes.HAPPY, "The stones are opening!", null);
			StoryEvent(d2, story, "TeleportToSepronDoor");
			Dialog d1 = DialogLine(w, "dlg_callum_stones", Dialog.DialogPortraitTypes.CALLUM, Dialog.DialogMoodTypes.NORMAL, "Touch the magic stones, Tom.", d2);
			GameObject talk = QuestTrigger("CallumStonesTrigger", new Vector3(60f, 1f, 28f));
			talk.AddComponent<DialogTrigger>().DialogToShow = d1;
			QuestStep s17 = QuestStepOn(q17.gameObject, QuestStep.StepType.DIALOGUE, "Open the magic stones", 10, 50, 0);
			s17.QuestDialog = d2;
			s17.ObjectToReach = talk;
			s17.CutsceneAfterQuest = StoryCutscene(w, "cutscene_crabs_totem", 1f, CutsceneEventAt(0.5f, story, "ActivateCrabsTotem"));

			Quest q18 = SepronQuest(qm, "18_CrossTheMagicStones", q17, QuestTrigger("ReachCrabsCamp", new Vector3(60f, 1f, 120f)));
			q18.OnStart = true;
			q18.OnQuestStartTarget = door;
			q18.OnQuestStartFunction = "OpenMagicStonesIfQuestCompleted";
			Quest q20 = SepronQuest(qm, "20_TakeTheBoatToSeaFixed", q18, depart);
			q20.gameObject.AddComponent<HackSepron>();
			q20.OnStart = true;
			q20.OnQuestStartTarget = story;
			q20.OnQuestStartFunction = "PutTomInFrontOfBoatForSepronBattle";
			Quest q20b = SepronQuest(qm, "20_SurviveSepronAtSea", q20, QuestTrigger("ReachSepronAtSea", new Vector3(100f, 1f, 90f)));
			Quest q21 = SepronQuest(qm, "21_RecoverHealth", q20b, QuestTrigger("ReachRecoverHealth", new Vector3(100f, 1f, 100f)));
			InactiveObj("Callum_And_Elenna_NearBoat", w.NPCs.transform);
			q21.OnStart = true;
			q21.OnQuestStartTarget = story;
			q21.OnQuestStartFunction = "ActivateElennaAtPond";
			Quest q23 = SepronQuest(qm, "23_ReachValleyOfTears", q21, reach.Find("ReachValleyOfTears").gameObject);
			Obj("_aduro_meetup_vot_pos_00", null).transform.position = new Vector3(104f, 0f, 120f);
			q23.OnStart = true;
			q23.OnQuestStartTarget = story;
			q23.OnQuestStartFunction = "SpawnAduro_MeetupValleyOfTears";
			q23.GetComponent<QuestStep>().CutsceneAfterQuest = StoryCutscene(w, "cutscene_valley_of_tears", 1f,
				CutsceneEventAt(1f, story, "CompleteSepron_GCA"));

			Obj("SepronCompletedEvents", null, typeof(SepronCompletedEvents));
		}

		static Quest SepronQuest(Transform qm, string strName, Quest required, GameObject toReach)
		{
			Quest q = QuestOn(qm, strName, required, 2);
			QuestStepOn(q.gameObject, QuestStep.StepType.REACH, strName.Substring(3), 10, 50, 0).ObjectToReach = toReach;
			toReach.AddComponent<ReachTrigger>();
			return q;
		}
	}
}
