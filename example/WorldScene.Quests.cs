using UnityEngine;
using static BeastQuest.Example.SceneKit;

namespace BeastQuest.Example
{
	// Quests, dialogs, cutscenes, story events, achievements (Q1-Q7): the GenericHUD (notices, the character dialog box),
	// the quest menu's skip buttons and daily items, the achievements popup, Elenna's follower, the NPCs, and in Nanook a
	// short quest chain (reach, collect, interact, dialog), the daily quest pools, a dialog trigger, a cutscene and the
	// story objects. The chain's objects stand north of TP_Quests, left of the camera's line to Tom (Elenna keeps to his
	// right).
	public static partial class WorldScene
	{
		public static readonly Vector2 SkipDialogButtonPos = new Vector2(900f, 80f);
		public static readonly Vector2 QuestSkipButtonPos = new Vector2(640f, 120f);
		/// <summary>
		/// One position per daily item, indexed by the item's place in the menu, so the quest menu
		/// can have at most three daily items.
		/// </summary>
		public static readonly Vector2[] DailySkipButtonPos = { new Vector2(240f, 120f), new Vector2(440f, 120f), new Vector2(840f, 120f) };
		public static readonly Vector2 AchievementsButtonPos = new Vector2(1200f, 360f);
		public static readonly Vector2 AchievementsCollectButtonPos = new Vector2(640f, 300f);
		public static readonly Vector2 AchievementsCloseButtonPos = new Vector2(1000f, 620f);

		/// <summary>
		/// Every portrait gets a child per mood, so 6 x 6 = 36 mood objects. The names are used as
		/// they stand, as child names.
		/// </summary>
		static readonly string[] DialogPortraits = { "Elena", "Tom", "Brendann", "Aduro", "Callum", "Raymond" };
		static readonly string[] DialogMoods = { "NORMAL", "HAPPY", "VERY_HAPPY", "SAD", "WORRIED", "ANGRY" };

		static partial void AddQuests(World w)
		{
			// The quests run once the game is played (WorldPlayer.OnEnable enables the manager), not behind the title.
			w.Quests.GetComponent<QuestManager>().enabled = false;
			// The HUD is made first because the dialog box is built under it and its skip button
			// messages it.
			UIGenericHUD gh = AddQuestsGenericHUD(w);
			AddQuestsDialogBoxes(w, gh);
			AddQuestMenuParts(w);
			AddQuestsAchievementsMenu(w);
			AddQuestsCompanion(w);
			AddQuestsNPCs(w);
			// Only Nanook and Epos get a quest chain; any other level has just the shared HUD,
			// menus, companion and NPCs.
			if (w.Level == "Nanook")
			{
				AddNanookQuests(w);
			}
			else if (w.Level == "Epos")
			{
				AddEposQuests(w);
			}
		}

		// Epos: the base camp's chests (hidden while Elenna is played) and a quest for Elenna alone after the first one
		// (00 reach the cave, far off): when it starts she is handed to the player.
		static void AddEposQuests(World w)
		{
			Obj("AduroMagicChest_BaseCamp", null);
			Obj("ArtifactsChest_BaseCamp", null);
			Transform qm = w.Quests.transform;
			// The first quest has no requirement. Its trigger stands at z 400, far from the camp.
			Quest q0 = QuestOn(qm, "00_InvestigateArea", null, 2);
			QuestStepOn(q0.gameObject, QuestStep.StepType.REACH, "Investigate the area", 10, 0, 0).ObjectToReach = QuestTrigger("EposCave", new Vector3(0f, 1f, 400f)).AddComponent<ReachTrigger>().gameObject;
			// Requires the first quest, so Elenna's quest can only follow it.
			Quest q1 = QuestOn(qm, "01_ElennaAlone", q0, 2);
			q1.ElennaOnlyQuest = true;
			QuestStepOn(q1.gameObject, QuestStep.StepType.REACH, "Elenna alone", 10, 0, 0).ObjectToReach = QuestTrigger("EposElennaSpot", new Vector3(0f, 1f, 440f)).AddComponent<ReachTrigger>().gameObject;
		}

		// "GenericHUD" (UIGenericHUD): the notices (quest step, help, achievement, panorama...) and the character dialog box.
		static UIGenericHUD AddQuestsGenericHUD(World w)
		{
			GameObject go = Obj("GenericHUD", w.UIRoot);
			Transform t = go.transform;
			UIGenericHUD gh = go.AddComponent<UIGenericHUD>();
			gh.BloomAnimObject = Obj("BloomAnim", t);
			gh.ArrowNoticeMiss = Obj("ArrowNoticeMiss", t);
			gh.ArrowNoticeNice = Obj("ArrowNoticeNice", t);
			gh.HelpNoticeObj = Obj("HelpNotice", t);
			gh.HelpNoticeIcons = Obj("Icons", gh.HelpNoticeObj.transform);
			// One icon child per HelpNoticeTypes name, so a new enum value gets its icon object
			// without a change here.
			foreach (string icon in System.Enum.GetNames(typeof(HelpNotice.HelpNoticeTypes)))
			{
				Obj(icon, gh.HelpNoticeIcons.transform);
			}
			gh.HelpNoticeTitle = Text("tfTitle", gh.HelpNoticeObj.transform);
			gh.HelpNoticeDesc = Text("tfDesc", gh.HelpNoticeObj.transform);
			gh.HelpNoticeButtonText = Text("tfButton", gh.HelpNoticeObj.transform);
			gh.ShareOnFBObj = Obj("ShareOnFB", t);
			gh.SkipCutsceneButton = Obj("SkipCutsceneButton", t);
			gh.SaveIcon = Obj("SaveIcon", t);
			gh.AchievNotice = Obj("AchievNotice", t);
			Text("tfName", gh.AchievNotice.transform);
			gh.DailyChallengeNotice = Obj("DailyChallengeNotice", t);
			Text("tfName", gh.DailyChallengeNotice.transform);
			gh.QuestStepObj = Obj("QuestStep", t);
			gh.QuestStepText = Text("tfText", gh.QuestStepObj.transform);
			gh.PanoramaNotice = Obj("PanoramaNotice", t);
			gh.PanoramaNameText = Text("tfName", gh.PanoramaNotice.transform);
			gh.tfAchiTitle = Text("tfAchiTitle", t);
			gh.tfDailyChallengeDescription = Text("tfDailyChallengeDescription", t);
			return gh;
		}

		// The character dialog box lives in the GenericHUD (its Awake lays it out): the portraits with a child per mood, the
		// text (its Animation fades the first line in) and the skip button (OnSkipDialogClick). The story box gets its
		// "animation" child. DialogsManager shows them.
		static void AddQuestsDialogBoxes(World w, UIGenericHUD gh)
		{
			GameObject box = Obj("DialogCharacter", Obj("AnimatedBottomCenterAnchor", gh.transform).transform);
			GameObject anim = Obj("animation", box.transform);
			Anim(anim, "DialogOpen@", 0.3f);
			Add<UINineSlice>("BG", anim.transform);
			UITextField text = Text("tfDialogTextChar", Obj("txtObj", anim.transform).transform);
			Anim(text.gameObject, "DialogTextFade@", 0.3f);
			Transform portraits = Obj("Portraits", anim.transform).transform;
			foreach (string p in DialogPortraits)
			{
				Transform pt = Obj(p, portraits).transform;
				foreach (string m in DialogMoods)
				{
					Obj(m, pt);
				}
			}
			// The click goes to the GenericHUD object, not to the box.
			UIButton skip = Button("SkipButton", anim.transform, SkipDialogButtonPos, gh.gameObject, "OnSkipDialogClick");
			skip.gameObject.AddComponent<BoxCollider2D>();

			DialogsManager dm = w.Dialogs.GetComponent<DialogsManager>();
			dm.DialogCharGUI = box;
			dm.DialogCharText = text;
			// DialogStoryGUI is not made here, so it must already be set on the DialogsManager
			// before this runs.
			Anim(Obj("animation", dm.DialogStoryGUI.transform), "DialogOpen@", 0.3f);
		}

		// The quest menu's collect button serves both panels (a completed daily quest is collected too); skip buttons (to the
		// QuestManager object): the selected normal quest's SkipFirst, each daily item's SkipFirst/SkipSecond/SkipThird.
		static void AddQuestMenuParts(World w)
		{
			UIQuestMenu menu = w.QuestMenu;
			menu.CollectButton.transform.parent = menu.transform;
			Button("SkipButton", menu.NormalQuestPanel.transform, QuestSkipButtonPos, w.Quests, "SkipFirst");
			string[] skips = { "SkipFirst", "SkipSecond", "SkipThird" };
			// DailySkipButtonPos and skips have three entries, so a fourth daily item would index
			// past both.
			for (int i = 0; i < menu.DailyItems.Length; i++)
			{
				Transform t = menu.DailyItems[i].transform;
				Text("tfTitle", Obj("Title", t).transform);
				Text("tfDescription", t);
				Text("tfStatus", t);
				Button("SkipButton", t, DailySkipButtonPos[i], w.Quests, skips[i]);
			}
		}

		// Popup "AchievementsMenu": a row per achievement of the world, cloned from ItemTemplate.
		static void AddQuestsAchievementsMenu(World w)
		{
			GameObject popup = Obj("AchievementsMenu", w.UIRoot);
			// The page is registered under the object's name, so renaming the object changes the
			// key.
			w.Pages[popup.name] = popup;
			popup.AddComponent<UIPopup>();
			UIAchievementsMenu menu = popup.AddComponent<UIAchievementsMenu>();
			menu.Content = Obj("Content", popup.transform).transform;
			menu.ItemTemplate = Obj("ItemTemplate", menu.Content);
			Transform it = menu.ItemTemplate.transform;
			Text("tfName", it);
			Text("tfDescription", it);
			Text("tfProgress", it);
			Button("btCollect", it, AchievementsCollectButtonPos, null, null);
			menu.btClose = Button("btClose", popup.transform, AchievementsCloseButtonPos, null, null);
		}

		// Elenna follows Tom (Follower), keeping some way behind him, faces him (LookPlayer), has her minimap icon and runs
		// with the run button when played.
		static void AddQuestsCompanion(World w)
		{
			GameObject e = w.Elenna;
			// Start position (6, 0, 16), to Tom's right.
			e.transform.position = new Vector3(6f, 0f, 16f);
			Follower f = e.AddComponent<Follower>();
			f.Target = w.Player.transform;
			f.SPEED = 1f;
			f.MIN_DISTANCE = 6f;		// behind the camera, off its line to what Tom faces
			// Past 20 units she is moved straight to him instead of walking at SPEED 1.
			f.TELEPORT_DISTANCE = 20f;
			e.AddComponent<LookPlayer>();
			e.AddComponent<KGFMapIcon>();
			// The run button runs whoever is played (a message to Tom, hidden while Elenna is played, goes nowhere).
			w.HUD.RunButton.onPressedEvent.AddTarget(e, "ElennaRun");
			w.HUD.RunButton.onReleaseEvent.AddTarget(e, "ElennaStop");
		}

		// The NPCs of the story and the pose each holds: Brendan and Tom (a cutscene's stand-in) in Nanook, Callum and
		// Raymond in Sepron.
		static void AddQuestsNPCs(World w)
		{
			Transform t = w.NPCs.transform;
			// Levels other than Nanook and Sepron get no NPCs.
			if (w.Level == "Nanook")
			{
				GameObject brendan = Obj("Brendan", t);
				Brendan b = brendan.AddComponent<Brendan>();
				b.State = Brendan.States.SIT;
				// Each NPC's Animator sits on a lower-case child, not on the NPC object itself.
				b.BrendanAnimator = Obj("brendan", brendan.transform).AddComponent<Animator>();
				GameObject tom = Obj("Tom_NPC", t);
				Tom tn = tom.AddComponent<Tom>();
				tn.State = Tom.States.IDLE;
				tn.Anim = Obj("tom_npc", tom.transform).AddComponent<Animator>();
			}
			else if (w.Level == "Sepron")
			{
				GameObject callum = Obj("Callum", t);
				Callum c = callum.AddComponent<Callum>();
				c.State = Callum.States.FISHING;
				c.CallumAnimator = Obj("callum", callum.transform).AddComponent<Animator>();
				GameObject raymond = Obj("Raymond", t);
				Raymond r = raymond.AddComponent<Raymond>();
				r.State = Raymond.States.SCARED;
				r.Anim = Obj("raymond", raymond.transform).AddComponent<Animator>();
			}
		}

		// Nanook's quests: 00 reach the footprints → 01 collect two arctic herbs (its start shows the cliff) → 02 tap the totem,
		// then talk with Elenna (a dialog trigger; the dialog's end rings the bell, the step's cutscene fells the dead trunk,
		// blows the mausoleum up, gives the first artifact and builds the barrel). The daily quest pools (two quests each)
		// under "DailyQuests".
		static void AddNanookQuests(World w)
		{
			// TP_Quests at (-40, 0, 20). Every object of the chain lies within about 8 units of
			// it: footprints at z 28, herbs and totem at x -42 to -43.5.
			Obj("TP_Quests", w.Gates.transform).transform.position = new Vector3(-40f, 0f, 20f);
			Transform qm = w.Quests.transform;

			GameObject footprints = QuestTrigger("NanookFootprints", new Vector3(-40f, 1f, 28f));
			footprints.AddComponent<ReachTrigger>();
			// Quest 00 is found by name, not created, so it must already exist under the Quests
			// object or GetComponent is called on null.
			Quest q0 = qm.Find("00_FollowNanookFootprints").GetComponent<Quest>();
			q0.SkipCost = 2;
			// Rewards are 20 exp, 500 gold and 0 gems.
			QuestStep s0 = QuestStepOn(q0.gameObject, QuestStep.StepType.REACH, "Follow Nanook's footprints", 20, 500, 0);
			s0.ObjectToReach = footprints;

			GameObject story = Obj("SpecificEvents", null);
			SpecificEvents se = story.AddComponent<SpecificEvents>();
			se.CliffToUnHide = InactiveObj("Cliff", story.transform);
			se.DeadTrunkBlocker = Obj("DeadTrunkBlocker", story.transform);
			se.DeadTrunkBridge = InactiveObj("DeadTrunkBridge", story.transform);
			se.staticBell = Obj("staticBell", story.transform);
			se.staticRope = Obj("staticRope", story.transform);
			se.animatedBell = InactiveObj("animatedBell", story.transform);
			se.Persistent_Fragment_AmuletOfLife = Obj("Persistent_Fragment_AmuletOfLife", story.transform);

			Quest q1 = QuestOn(qm, "01_CollectArcticHerbs", q0, 100);
			q1.OnStart = true;
			q1.OnQuestStartTarget = story;
			q1.OnQuestStartFunction = "ReactivateCliff";
			QuestStep s1 = QuestStepOn(q1.gameObject, QuestStep.StepType.COLLECT_ITEM, "Collect arctic herbs", 10, 30, 1);
			s1.ItemToCollect = Item.ItemID.ArcticHerb;
			// This matches the two QuestHerb objects placed just below.
			s1.ItemToCollectCount = 2;
			QuestHerb("QuestHerb_1", new Vector3(-42f, 0.5f, 23f));
			QuestHerb("QuestHerb_2", new Vector3(-43.5f, 0.5f, 24.5f));

			Quest q2 = QuestOn(qm, "02_TheTotemAndElenna", q1, 3);
			QuestStep s2a = QuestStepOn(q2.gameObject, QuestStep.StepType.INTERACT, "Touch the totem", 15, 0, 0);
			// The step names the totem by its object name, so this string and the name at
			// Add<InteractiveObject> must stay equal.
			s2a.ObjectToInteract = "QuestTotem";
			s2a.InteractTimes = 1;
			InteractiveObject totem = Add<InteractiveObject>("QuestTotem", null);
			totem.transform.position = new Vector3(-42.5f, 0.5f, 25.5f);
			totem.gameObject.AddComponent<BoxCollider>();
			totem.InteractDistance = 15f;
			totem.Mask = ~0;
			totem.InteractionsCount = 1;
			// The totem allows one interaction and is then disabled, matching InteractTimes 1.
			totem.DisableAfterInteraction = true;

			// The lines are built last-first because each one takes the following line as its
			// NextDialog.
			Dialog d3 = DialogLine(w, "dlg_elenna_02", Dialog.DialogPortraitTypes.ELENA, Dialog.DialogMoodTypes.WORRIED, "Listen... a bell!", null);
			StoryEvent(d3, story, "ActivateAnimBell");
			Dialog d2 = DialogLine(w, "dlg_tom_01", Dialog.DialogPortraitTypes.TOM, Dialog.DialogMoodTypes.NORMAL, "I touched the totem.", d3);
			Dialog d1 = DialogLine(w, "dlg_elenna_01", Dialog.DialogPortraitTypes.ELENA, Dialog.DialogMoodTypes.HAPPY, "Tom! Over here!", d2);
			// This stands at the footprints trigger's position, (-40, 1, 28).
			GameObject talk = QuestTrigger("ElennaTalkTrigger", new Vector3(-40f, 1f, 28f));
			talk.AddComponent<DialogTrigger>().DialogToShow = d1;
			QuestStep s2b = QuestStepOn(q2.gameObject, QuestStep.StepType.DIALOGUE, "Talk with Elenna", 0, 0, 2);
			// The step holds the chain's last line, d3, while the trigger opens the first, d1.
			s2b.QuestDialog = d3;
			s2b.ObjectToReach = talk;
			s2b.CutsceneAfterQuest = AddStoryCutscene(w, story);
			AddAduroCutscenes(w, story);

			// The daily pools sit under the same Quests object as the chain.
			AddDailyQuests(qm);
		}

		// Aduro appears ("cutscene_aduro_appears"); its event at its end starts his magic chest's cutscene
		// (SpecificEvents.MagicChestCutscene), where he speaks two story lines of a second each, the second half a second in.
		static void AddAduroCutscenes(World w, GameObject story)
		{
			string[] texts = { "I am Aduro.", "My chest holds gifts." };
			Cutscene.CutsceneEvent[] lines = new Cutscene.CutsceneEvent[2];
			for (int i = 0; i < 2; i++)
			{
				Dialog d = DialogLine(w, "dlg_aduro_chest_0" + (i + 1), Dialog.DialogPortraitTypes.ADURO, Dialog.DialogMoodTypes.NORMAL, texts[i], null);
				d.DialogType = Dialog.DialogTypes.STORY;
				d.Duration = 1f;
				// The lines start at 0 s and 0.5 s. Each lasts 1 s, so they overlap by 0.5 s
				// inside the 2 s cutscene.
				lines[i] = CutEvent(i * 0.5f, null, null, null);
				lines[i].Dialog = d;
			}
			StoryCutscene(w, "cutscene_aduro_chest", 2f, lines);
			// The event falls at 0.5 s, the cutscene's very end.
			StoryCutscene(w, "cutscene_aduro_appears", 0.5f, CutsceneEventAt(0.5f, story, "MagicChestCutscene"));
		}

		// "cutscene_totem": the dead trunk falls, the mausoleum explodes, the Amulet of Life's fragment gives the first
		// artifact (artifacts on from then), the barrel is shown (its own cutscene "cutscene_raymond_after_scraps2" completes
		// it, and at its end Nanook's story: the chain's last cutscene).
		static Cutscene AddStoryCutscene(World w, GameObject story)
		{
			GameObject mausoleum = Obj("Mausoleum", null);
			Mausoleum m = mausoleum.AddComponent<Mausoleum>();
			m.MausoleumStart = Obj("MausoleumStart", mausoleum.transform);
			m.MausoleumAnim = InactiveObj("MausoleumAnim", mausoleum.transform);
			m.MausoleumEnd = InactiveObj("MausoleumEnd", mausoleum.transform);
			m.BossBattle = InactiveObj("BossBattle", mausoleum.transform);
			GameObject barrel = Obj("BarrelToBuild", null);
			barrel.AddComponent<BarrelToBuild>().BarrelModel = InactiveObj("BarrelModel", barrel.transform);

			// BarrelCompleted fires at 1 s; CompleteNanook_GCA fires at 1.5 s, the end.
			StoryCutscene(w, "cutscene_raymond_after_scraps2", 1.5f, CutsceneEventAt(1f, barrel, "BarrelCompleted"),
				CutsceneEventAt(1.5f, story, "CompleteNanook_GCA"));
			// Events fire at 0.5, 1.0, 1.2 and 1.5 s; the last 0.5 s of the 2 s has none.
			return StoryCutscene(w, "cutscene_totem", 2f, CutsceneEventAt(0.5f, story, "DeadTrunkFallen"), CutsceneEventAt(1f, mausoleum, "Explode"),
				CutsceneEventAt(1.2f, story, "CollectFirstArtifact"), CutsceneEventAt(1.5f, barrel, "ShowBarrel"));
		}

		// A cutscene of the world (under "Cutscenes").
		static Cutscene StoryCutscene(World w, string strName, float fDuration, params Cutscene.CutsceneEvent[] events)
		{
			// Story cutscenes are built like battle ones, only parented under the world's
			// Cutscenes object.
			return BattleCutscene(strName, w.Cutscenes.transform, fDuration, events);
		}

		static Cutscene.CutsceneEvent CutsceneEventAt(float fTime, GameObject target, string strMessage)
		{
			return CutEvent(fTime, target, strMessage, null);
		}

		// A dialog whose end (its closing) sends strFunction to the story object.
		static void StoryEvent(Dialog d, GameObject story, string strFunction)
		{
			d.TriggerSpecificEvent = true;
			d.Caller = story;
			d.FunctionName = strFunction;
			d.OnCloseDialog = true;
		}

		// "DailyQuests": three pools of two one-step quests (a generic task done once, 20 gold); skipping one costs 5 gems.
		static void AddDailyQuests(Transform qm)
		{
			Transform daily = Obj("DailyQuests", qm).transform;
			string[][] names = {
				new[] { "Daily_Nanook", "Daily_ScareCrows" },
				new[] { "Daily_DarkFang", "Daily_Evades" },
				new[] { "Daily_Potions", "Daily_GoldTap" } };
			QuestStep.GenericTaskTypes[][] tasks = {
				new[] { QuestStep.GenericTaskTypes.ScareRabbit, QuestStep.GenericTaskTypes.ScareCrow },
				new[] { QuestStep.GenericTaskTypes.PerfectBlocks, QuestStep.GenericTaskTypes.Evades },
				new[] { QuestStep.GenericTaskTypes.DrinkPotion, QuestStep.GenericTaskTypes.GoldByTappingEnv } };
			// 3 pools x 2 quests = 6 daily quests. names and tasks must both stay 3 x 2, since
			// both are indexed [p][i].
			for (int p = 0; p < 3; p++)
			{
				Transform pool = Obj("Pool_" + (p + 1), daily).transform;
				for (int i = 0; i < 2; i++)
				{
					Quest q = QuestOn(pool, names[p][i], null, 5);
					q.IsDailyQuest = true;
					// The step takes the quest's name. Rewards are 0 exp, 20 gold and 0 gems.
					QuestStep s = QuestStepOn(q.gameObject, QuestStep.StepType.GENERIC_TASK, names[p][i], 0, 20, 0);
					s.GenericStepType = tasks[p][i];
					// The generic task's count is carried in ItemToCollectCount; it is 1 here.
					s.ItemToCollectCount = 1;
				}
			}
		}

		static Quest QuestOn(Transform parent, string strName, Quest required, int iSkipCost)
		{
			Quest q = Add<Quest>(strName, parent);
			q.SkipCost = iSkipCost;
			// A null requirement leaves the quest with no prerequisite.
			if (required != null)
			{
				q.QuestRequirements.Add(required);
			}
			return q;
		}

		static QuestStep QuestStepOn(GameObject quest, QuestStep.StepType eType, string strName, int iExp, int iGold, int iGems)
		{
			QuestStep s = quest.AddComponent<QuestStep>();
			s.Type = eType;
			s.StepName = strName;
			s.StepDescription = strName + ".";
			// No object by default; only INTERACT steps set one afterwards.
			s.ObjectToInteract = "";
			s.ExpReward = iExp;
			s.GoldReward = iGold;
			s.GemsReward = iGems;
			// Set on every step, whatever the amounts.
			s.HasRewards = true;
			return s;
		}

		static Dialog DialogLine(World w, string strName, Dialog.DialogPortraitTypes ePortrait, Dialog.DialogMoodTypes eMood, string strText, Dialog next)
		{
			Dialog d = Add<Dialog>(strName, w.Dialogs.transform);
			d.DialogType = Dialog.DialogTypes.CHARACTER;
			d.DialogPortraitType = ePortrait;
			d.DialogMood = eMood;
			d.DialogText = strText;
			// A null next ends the chain.
			d.NextDialog = next;
			return d;
		}

		static GameObject QuestTrigger(string strName, Vector3 kPos)
		{
			GameObject go = Obj(strName, null);
			go.transform.position = kPos;
			BoxCollider box = go.AddComponent<BoxCollider>();
			// A trigger detects Tom without blocking him.
			box.isTrigger = true;
			// The box is 6 x 2 x 2. The footprints one at x -40 spans x -43 to -37.
			box.size = new Vector3(6f, 2f, 2f);
			return go;
		}

		static void QuestHerb(string strName, Vector3 kPos)
		{
			GameObject go = Obj(strName, null);
			go.transform.position = kPos;
			Obj("model", go.transform);
			go.AddComponent<BoxCollider>();
			go.AddComponent<Item>().ID = Item.ItemID.ArcticHerb;
			Collectable c = go.AddComponent<Collectable>();
			c.NumTaps = 1;
			c.Mask = ~0;
		}

		static GameObject InactiveObj(string strName, Transform parent)
		{
			GameObject go = Obj(strName, parent);
			// Deactivated at once, so it stays hidden until a story event activates it.
			go.SetActive(false);
			return go;
		}
	}
}
