using UnityEngine;
using static BeastQuest.Example.SceneKit;

namespace BeastQuest.Example
{
	// The minions and kill-QTEs: in Nanook a battle (built by BuildBattle) of the Goblin Chief with two goblin minions.
	// Its opening cutscene calls them in and starts the fight; the director sends them to attack (a strike throws the
	// goblin's dagger, clip event "OnProjectileThrowRequest") and starts the kill-QTE on one when the beast is weak;
	// the stage's end cutscene sends them away. The beast itself idles the whole stage, so the minions' parts stand alone.
	public static partial class WorldScene
	{
		public static readonly Vector3 GoblinsBeastPos = new Vector3(-40f, 0f, 60f);

		public static readonly Vector3 BlackWolfPos = new Vector3(-40f, 0f, 100f);

		// The minion battle and the Black Wolf's battle of the world being built (for the tests).
		public static BattleSetup MinionBattle;
		public static BattleSetup BlackWolfBattle;
		public static BattleSetup ThrowBattle;
		public static BattleSetup GoblinQteBattle;
		public static BattleSetup SepronBattle;
		public static BattleSetup EposBattle;
		public static BattleSetup IceGolemBattle;
		public static BattleSetup SpecterBattle;
		public static BattleSetup FireballBattle;
		public static BattleSetup HellHoundQteBattle;
		public static BattleSetup HellHoundFireballBattle;
		public static BattleSetup BlackWolfMinionBattle;
		public static readonly Vector3 BlackWolfMinionPos = new Vector3(-40f, 0f, 620f);
		public static readonly Vector3 HellHoundFireballPos = new Vector3(-40f, 0f, 460f);
		public static readonly Vector3 HellHoundQtePos = new Vector3(-40f, 0f, 420f);

		// The kill-QTE a minion battle plays (the generic one, the goblins', the hell hounds'; the others' logics added by
		// their own files) or, BlackWolf, the minions' hold through the Black Wolf's bubbles.
		enum MinionQte { Generic, Goblin, HellHound, Eternal, Pirate, Crab, BlackWolf }
		public static readonly Vector3 FireballPos = new Vector3(-40f, 0f, 380f);
		public static readonly Vector3 SpecterPos = new Vector3(-40f, 0f, 340f);
		public static readonly Vector3 IceGolemPos = new Vector3(-40f, 0f, 300f);
		public static readonly Vector3 EposPos = new Vector3(-40f, 0f, 260f);
		public static readonly Vector3 SepronPos = new Vector3(-40f, 0f, 220f);
		public static readonly Vector3 GoblinQtePos = new Vector3(-40f, 0f, 180f);
		public static readonly Vector3 NanookThrowPos = new Vector3(-40f, 0f, 140f);

		static partial void AddQte(World w)
		{
			GameObject p = w.Player;
			if (p.GetComponent<CharacterScriptedMovement>() == null)
			{
				p.AddComponent<CharacterScriptedMovement>();	// the kill-QTEs place Tom beside the minion
			}
			// the player's projectiles collider (BattleData.usePlayerProjectilesCollider) is what thrown daggers hit
			WorldPlayer wp = p.GetComponent<WorldPlayer>();
			wp.projectilesCollider.name = "projectiles_collider";
			BoxCollider c = wp.projectilesCollider.AddComponent<BoxCollider>();
			c.center = new Vector3(0f, 1f, 0f);
			c.size = new Vector3(1f, 2f, 1f);
			MinionBattle = w.Level == "Nanook" ? BuildMinionBattle(w, "GoblinsSpawner", GoblinsBeastPos, MinionQte.Generic) : null;
			GoblinQteBattle = w.Level == "Nanook" ? BuildMinionBattle(w, "GoblinQteSpawner", GoblinQtePos, MinionQte.Goblin) : null;
			HellHoundQteBattle = w.Level == "Nanook" ? BuildMinionBattle(w, "HellHoundQteSpawner", HellHoundQtePos, MinionQte.HellHound) : null;
			BlackWolfBattle = w.Level == "Nanook" ? BuildBlackWolfBattle(w) : null;
			ThrowBattle = w.Level == "Nanook" ? BuildThrowBattle(w) : null;
			SepronBattle = w.Level == "Nanook" ? BuildSepronBattle(w) : null;
			EposBattle = w.Level == "Nanook" ? BuildEposBattle(w) : null;
			IceGolemBattle = w.Level == "Nanook" ? BuildIceGolemBattle(w) : null;
			SpecterBattle = w.Level == "Nanook" ? BuildSpecterBattle(w) : null;
			FireballBattle = w.Level == "Nanook" ? BuildFireballBattle(w, "EposFireballSpawner", FireballPos, Character.ID.Epos) : null;
			HellHoundFireballBattle = w.Level == "Nanook" ? BuildFireballBattle(w, "HellHoundFireballSpawner", HellHoundFireballPos, Character.ID.HellHound) : null;
			BlackWolfMinionBattle = w.Level == "Nanook" ? BuildBlackWolfMinionBattle(w) : null;
			AddEternalQte(w);
			AddSeaQte(w);
		}

		// The other minions' kill-QTEs, each in its own file: a battle by BuildMinionBattle with its kind, whose
		// player logic (on the battle) and minion logics (on Data.minionLeft/minionRight) that file adds.
		static partial void AddEternalQte(World w);
		static partial void AddSeaQte(World w);

		static SpecialMoveData Special(string name, MoveData.MoveTypes type)
		{
			SpecialMoveData m = FightData<SpecialMoveData>(name);
			m.moveType = type;
			m.animName = name;
			return m;
		}

		static AttackMoveData MinionAttack(string name, string attackClip)
		{
			AttackMoveData m = FightData<AttackMoveData>(name);
			m.moveType = MoveData.MoveTypes.Attack;
			m.chargeAnim = "MinionCharge";
			m.attackAnim = attackClip;
			m.attackReturnAnim = "MinionAttackReturn";
			m.correctEvade = Character.EvadeDirections.LeftOrRight;
			m.firstHitMinTime = m.firstHitMaxTime = 2f;	// no blade contact: the dagger hits
			return m;
		}

		// The stage's beast only taunts, 10 minutes apart: it idles while the minions or the QTE play.
		static void IdleStage(SliceData slice)
		{
			SpecialMoveData taunt = Special("Taunt", MoveData.MoveTypes.Taunt);
			taunt.animName = "Idle";
			slice.MoveSequences = new[] { Sequence(taunt) };
			slice.newSequenceDelayMin = slice.newSequenceDelayMax = slice.moveGroupDelayMin = slice.moveGroupDelayMax = 600f;
		}

		// A stage whose beast idles until under half its health, when its change cutscene switches to the special mode.
		static void SpecialModeStage(World w, GameObject battle, SliceData slice, GameplaysManager.GameplayTypes eMode, string strCutscene)
		{
			slice.beastMaxHealth = 100f;
			IdleStage(slice);
			slice.secondGameplay = eMode;
			slice.changeCondition = GameplaysManager.GameplayChangeConditions.BeastHealthUnderPerc;
			slice.changeConditionMin = slice.changeConditionMax = new[] { 50f };
			slice.changeCutscene = BattleCutscene(strCutscene, battle.transform, 0.1f,
				CutEvent(0f, w.GameManagers, "OnSetGameplay", eMode.ToString()));
		}

		static Cutscene BattleCutscene(string name, Transform parent, float duration, params Cutscene.CutsceneEvent[] events)
		{
			Cutscene c = Add<Cutscene>(name, parent);
			c.Duration = duration;
			c.Events = events;
			return c;
		}

		// The battle: one stage (the beast idle), two minion places beside the beast, the
		// director's sequence (one minion at a time), the player's kill-QTE logic and camera on the battle object.
		// kind: the generic kill-QTE (MinionQteLogic, PlayerQteLogic), the goblins' two-part one (GoblinQteLogic,
		// PlayerGoblinQteLogic) or the hell hounds' (HellHoundQteLogic, PlayerHellHoundQteLogic); BlackWolf: none (the
		// minions' logic for the Black Wolf's bubbles, MinionBlackWolfQteLogic).
		static BattleSetup BuildMinionBattle(World w, string name, Vector3 position, MinionQte kind)
		{
			BattleSetup s = BuildBattle(w, name, position, Character.ID.GoblinChief, 1);
			s.Spawner.minMinions = s.Spawner.maxMinions = 2;
			BattleData d = s.Data;
			GameObject battle = d.gameObject;
			Transform pos = d.positionsContainer.transform;
			SliceData slice = d.slices[0];
			slice.beastMaxHealth = 100f;
			IdleStage(slice);
			d.usePlayerProjectilesCollider = true;
			d.minionLeftPos = Obj("MinionLeftPos", pos).transform;
			d.minionLeftPos.localPosition = new Vector3(-1.5f, 0f, 2f);
			d.minionLeftPos.localRotation = Quaternion.Euler(0f, 180f, 0f);
			d.minionRightPos = Obj("MinionRightPos", pos).transform;
			d.minionRightPos.localPosition = new Vector3(1.5f, 0f, 2f);
			d.minionRightPos.localRotation = d.minionLeftPos.localRotation;

			MinionFightDirector director = battle.GetComponent<MinionFightDirector>();
			director.attackSequence = new MinionAttacksSequence();
			director.attackSequence.attacks = new[] { GameplaysManager.MinionAttackTypes.SingleCompanion };
			director.minionLeftEntrance = Special("MinionEntranceLeft", MoveData.MoveTypes.SpecialOne);
			director.minionRightEntrance = Special("MinionEntranceRight", MoveData.MoveTypes.SpecialOne);
			director.escapeMove = Special("MinionEscape", MoveData.MoveTypes.SpecialTwo);
			battle.AddComponent<LogicsManager>();
			Transform left = Obj("QtePlayerLeftPos", pos).transform;
			left.localPosition = new Vector3(-0.8f, 0f, 0.8f);
			Transform right = Obj("QtePlayerRightPos", pos).transform;
			right.localPosition = new Vector3(0.8f, 0f, 0.8f);
			HitData qteHit = Hit("Tom_QteHit", PlayerFightLogic.HitDirections.CenterCenter, PlayerFightLogic.HitTypes.Normal, "Hit", "Hit_Return");
			if (kind == MinionQte.Goblin)
			{
				PlayerGoblinQteLogic pg = battle.AddComponent<PlayerGoblinQteLogic>();
				pg.gameplayType = GameplaysManager.GameplayTypes.KillQTE;
				pg.enabled = false;
				pg.hitData = qteHit;
				pg.leftPos = left;
				pg.rightPos = right;
				pg.playerBlockMoveData = w.Player.GetComponent<PlayerFightLogic>().playerBlockMoveData;
			}
			else if (kind == MinionQte.HellHound)
			{
				PlayerHellHoundQteLogic ph = battle.AddComponent<PlayerHellHoundQteLogic>();
				ph.gameplayType = GameplaysManager.GameplayTypes.KillQTE;
				ph.enabled = false;
				ph.hitData = qteHit;
				ph.leftPos = left;
				ph.rightPos = right;
				PlayerFightLogic f = w.Player.GetComponent<PlayerFightLogic>();
				ph.playerLeftAttackData = f.attackRightToLeftData;
				ph.playerRightAttackData = f.attackLeftToRightData;
			}
			else if (kind == MinionQte.Generic)
			{
				PlayerQteLogic pq = battle.AddComponent<PlayerQteLogic>();
				pq.gameplayType = GameplaysManager.GameplayTypes.KillQTE;
				pq.enabled = false;
				pq.hitData = qteHit;
				pq.leftPos = left;
				pq.rightPos = right;
			}
			KillQteCamera kc = battle.AddComponent<KillQteCamera>();
			kc.gameplayType = GameplaysManager.GameplayTypes.KillQTE;
			kc.enabled = false;
			Transform killCam = Obj("KillCam", pos).transform;
			killCam.localPosition = new Vector3(0f, 2f, -3f);

			// the goblins' daggers, which Nanook's effects hold (MinionProjectilesManager takes them from there)
			NanookEffects daggers = w.GameManagers.GetComponent<NanookEffects>();
			if (daggers == null)
			{
				daggers = w.GameManagers.AddComponent<NanookEffects>();
				daggers.leftDagger = BuildDagger("GoblinDaggerLeft");
				daggers.rightDagger = BuildDagger("GoblinDaggerRight");
			}
			d.minionLeft = BuildMinion("goblin_minion_left", battle, killCam, slice.playerPosTr, kind);
			d.minionRight = BuildMinion("goblin_minion_right", battle, killCam, slice.playerPosTr, kind);
			daggers.leftDaggerToHide = d.minionLeft.transform.Find("Dagger").gameObject;
			daggers.rightDaggerToHide = d.minionRight.transform.Find("Dagger").gameObject;

			// the opening cutscene calls the minions in and starts the fight; the stage's end sends them away
			d.instantFirstCutscene = BattleCutscene("MinionsEntrance", battle.transform, 0.6f,
				CutEvent(0f, battle, "OnMinionCall", null), CutEvent(0.6f, w.GameManagers, "OnStartFight", null));
			slice.endSliceCutscene.Events = new[] { CutEvent(0f, battle, "OnMinionEscape", null) };
			return s;
		}

		// The Black Wolf's battle: one stage whose beast idles until under half its health,
		// when the stage's change cutscene switches to the bubbles (SpamBubbles): three waves of flying buttons (3, 4, 6)
		// to tap within the wave's time; each tap a weak blow of Tom's, a missed wave a bite (45), the third wave won ends
		// the stage (final cutscene).
		static BattleSetup BuildBlackWolfBattle(World w)
		{
			BattleSetup s = BuildBattle(w, "BlackWolfSpawner", BlackWolfPos, Character.ID.BlackWolf, 1);
			s.Data.gameObject.AddComponent<LogicsManager>();
			AddBlackWolfBubbles(w, s);
			return s;
		}

		// The Black Wolf with two minions (a minion battle whose beast is the Black Wolf): under half its health its stage
		// switches to the bubbles as above; the minions hold through them (MinionBlackWolfQteLogic): one charging when
		// they start goes back to idle without striking. The third wave won ends the stage and the minions run off.
		static BattleSetup BuildBlackWolfMinionBattle(World w)
		{
			BattleSetup s = BuildMinionBattle(w, "BlackWolfMinionSpawner", BlackWolfMinionPos, MinionQte.BlackWolf);
			s.Beast.GetComponent<Character>().id = Character.ID.BlackWolf;
			AddBlackWolfBubbles(w, s);
			return s;
		}

		// The Black Wolf's bubbles on a battle (whose LogicsManager is there) and its beast.
		static void AddBlackWolfBubbles(World w, BattleSetup s)
		{
			GameObject battle = s.Data.gameObject;
			SliceData slice = s.Data.slices[0];
			SpecialModeStage(w, battle, slice, GameplaysManager.GameplayTypes.SpamBubbles, "BubblesStart");
			SpamBubblesCamera cam = battle.AddComponent<SpamBubblesCamera>();
			cam.gameplayType = GameplaysManager.GameplayTypes.SpamBubbles;
			cam.enabled = false;
			PlayerBlackWolfQteLogic pb = battle.AddComponent<PlayerBlackWolfQteLogic>();
			pb.gameplayType = GameplaysManager.GameplayTypes.SpamBubbles;
			pb.enabled = false;
			pb.hitData = Special("Tom_BubblesHit", MoveData.MoveTypes.SpecialOne);
			((SpecialMoveData)pb.hitData).animName = "Hit";
			pb.playerWeakAttack = PlayerAttack("Tom_WeakAttack", PlayerFightLogic.PlayerAttackTypes.stab, PlayerFightLogic.HitDirections.CenterCenter);

			BlackWolfQteLogic bw = s.Beast.AddComponent<BlackWolfQteLogic>();
			bw.gameplayType = GameplaysManager.GameplayTypes.SpamBubbles;
			bw.enabled = false;
			bw.hitMove = Special("BlackWolf_BubblesHit", MoveData.MoveTypes.SpecialOne);
			((SpecialMoveData)bw.hitMove).animName = "Hit";
			bw.attackMove = s.BeastAttack;
			bw.finalCutscene = BattleCutscene("BubblesEnd", battle.transform, 0.1f, CutEvent(0f, battle, "OnSliceEnd", null));
			// the bubbles' camera: 4.5 m before the beast's place, facing its way (the buttons at their screen points from there)
			bw.killCamTr = Obj("BubblesCam", slice.beastPosTr).transform;
			bw.killCamTr.localPosition = new Vector3(-1.2f, 4f, -4.5f);
			bw.easingType = CameraManager.EasingTypes.None;
		}

		// Nanook's battle: two stages whose beast idles until under half its health, when the change cutscene switches to
		// the throws (Throw): Nanook charges (0.5 s), throws its three snowballs 0.3 s apart, then time slows to a
		// hundredth and a bubble shows on each ball 0.4 s apart: all three tapped in the window, Tom raises his shield
		// and the balls hit it; missed, each hits him. In the second stage, under 40% of its health, it throws one ice
		// ball instead: a swipe window of 1 s under slowed time, the swipe asked cuts it, missed it hits (3 x soft).
		// The jump-forward cutscene ends the stage (the first's end brings the fight back in the second).
		static BattleSetup BuildThrowBattle(World w)
		{
			BattleSetup s = BuildBattle(w, "NanookThrowSpawner", NanookThrowPos, Character.ID.Nanook, 2);
			GameObject battle = s.Data.gameObject;
			foreach (SliceData slice in s.Data.slices)
			{
				SpecialModeStage(w, battle, slice, GameplaysManager.GameplayTypes.Throw, "ThrowStart");
			}
			s.Data.slices[0].endSliceCutscene.Events = new[] { CutEvent(1f, battle, "OnChangeSlice", null),
				CutEvent(1f, w.GameManagers, "OnSetGameplay", GameplaysManager.GameplayTypes.Fight.ToString()) };
			bool active = battle.activeSelf;
			battle.SetActive(false);	// the throw logics' Awake/OnEnable read what is set below
			PlayerFightLogic f = w.Player.GetComponent<PlayerFightLogic>();
			battle.AddComponent<LogicsManager>();
			NanookPlayerThrowLogic pt = battle.AddComponent<NanookPlayerThrowLogic>();
			pt.gameplayType = GameplaysManager.GameplayTypes.Throw;
			pt.enabled = false;
			pt.playerBlockMoveData = f.playerBlockMoveData;
			pt.centerCenterHitData = f.centerCenterHitData;
			pt.blockHitData = f.blockHitData;
			pt.heavyHitCenterData = f.heavyHitCenterData;
			pt.playerCollider = Obj("ThrowPlayerCollider", battle.transform);

			Animator a = s.Beast.GetComponent<Animator>();
			a.AddClip("ThrowCharge", 0.5f, false, FightEv("OnSpecialOneFinished", 0.5f));
			a.AddClip("Throw", 1.5f, false);
			a.AddClip("ThrowReturn", 0.5f, false);
			NanookThrowLogic nt = s.Beast.AddComponent<NanookThrowLogic>();
			nt.gameplayType = GameplaysManager.GameplayTypes.Throw;
			nt.enabled = false;
			nt.hasIceBalls = true;
			nt.throwChargeData = Special("ThrowCharge", MoveData.MoveTypes.SpecialOne);
			nt.throwAttackData = nt.singleThrowAttackData = Special("Throw", MoveData.MoveTypes.SpecialTwo);
			nt.throwReturnData = nt.singleThrowReturnData = Special("ThrowReturn", MoveData.MoveTypes.SpecialThree);
			Transform hand = Obj("Hand", s.Beast.transform).transform;
			hand.localPosition = new Vector3(0.5f, 2f, 0.5f);
			nt.snowballs = new BeastProjectile[3];
			for (int i = 0; i < 3; i++)
			{
				nt.snowballs[i] = Ball("Snowball" + (i + 1), hand, false);
			}
			nt.iceBall = Ball("IceBall", hand, true);
			nt.beastPositions = new[] { s.Data.slices[0].beastPosTr, s.Data.slices[1].beastPosTr };
			nt.jumpForwardCutscenes = new[] { BattleCutscene("JumpForward1", battle.transform, 0.1f, CutEvent(0f, battle, "OnSliceEnd", null)),
				BattleCutscene("JumpForward2", battle.transform, 0.1f, CutEvent(0f, battle, "OnSliceEnd", null)) };
			battle.SetActive(active);
			return s;
		}

		// Sepron's battle: one stage whose beast idles until under half its health, when the change cutscene switches to
		// the resist (Resist): Tom holds his shield against the beast; each tap pushes back (+0.045 on a 0..1 struggle
		// that falls 0.12 a second, starting at 0.5), Sepron's pose and Tom's held along it; at 1 Tom throws it off and the
		// stage is won, at 0 Sepron strikes, he takes 1.5 heavy blows and the fight comes back.
		static BattleSetup BuildSepronBattle(World w)
		{
			BattleSetup s = BuildBattle(w, "SepronSpawner", SepronPos, Character.ID.Sepron, 1);
			GameObject battle = s.Data.gameObject;
			SliceData slice = s.Data.slices[0];
			SpecialModeStage(w, battle, slice, GameplaysManager.GameplayTypes.Resist, "ResistStart");
			Animator a = w.Player.GetComponent<Animator>();	// Tom's resist pose (held at the struggle's value) and throw-off
			a.AddClip("Resist", 1f, false);
			a.AddClip("ResistSuccess", 0.5f, false, FightEv("OnSpecialOneFinished", 0.5f));
			bool active = battle.activeSelf;
			battle.SetActive(false);
			battle.AddComponent<LogicsManager>();
			PlayerSepronResistLogic r = battle.AddComponent<PlayerSepronResistLogic>();
			r.gameplayType = GameplaysManager.GameplayTypes.Resist;
			r.enabled = false;
			r.playerResistMoveData = Special("Tom_Resist", MoveData.MoveTypes.Other);
			((SpecialMoveData)r.playerResistMoveData).animName = "Resist";
			r.playerResistSuccessData = Special("ResistSuccess", MoveData.MoveTypes.SpecialOne);
			r.playerHeavyHitData = w.Player.GetComponent<PlayerFightLogic>().heavyHitCenterData;
			r.finishSuccessCutscene = new[] { BattleCutscene("ResistWon", battle.transform, 0.1f, CutEvent(0f, battle, "OnSliceEnd", null)) };
			r.finishFailedCutscene = new[] { BattleCutscene("ResistLost", battle.transform, 0.1f,
				CutEvent(0f, w.GameManagers, "OnSetGameplay", GameplaysManager.GameplayTypes.Fight.ToString())) };
			ResistCamera cam = battle.AddComponent<ResistCamera>();
			cam.gameplayType = GameplaysManager.GameplayTypes.Resist;
			cam.enabled = false;
			Transform beastPos = slice.beastPosTr;
			cam.sources = new[] { Obj("ResistCamSource", beastPos).transform };
			cam.sources[0].localPosition = new Vector3(1.5f, 2f, -5f);
			cam.sourcesTop = new[] { Obj("ResistCamSourceTop", beastPos).transform };
			cam.sourcesTop[0].localPosition = new Vector3(1.5f, 2.5f, -5f);
			cam.sourcesBottom = new[] { Obj("ResistCamSourceBottom", beastPos).transform };
			cam.sourcesBottom[0].localPosition = new Vector3(1.5f, 1.5f, -5f);
			cam.targets = cam.targetsTop = cam.targetsBottom = new[] { Obj("ResistCamTarget", beastPos).transform };
			cam.targets[0].localPosition = new Vector3(0f, 1f, -1.5f);
			cam.skews = new[] { 0f };
			// Sepron's side: its resist pose held along the struggle; its strike when Tom gives way
			Animator ba = s.Beast.GetComponent<Animator>();
			ba.AddClip("Resist", 1f, false);
			ba.AddClip("Sepron_ResistWon", 0.6f, false, FightEv("OnSpecialOneFinished", 0.6f));
			SepronResistLogic sr = s.Beast.AddComponent<SepronResistLogic>();
			sr.gameplayType = GameplaysManager.GameplayTypes.Resist;
			sr.enabled = false;
			sr.resistWonMove = Special("Sepron_ResistWon", MoveData.MoveTypes.SpecialOne);
			battle.SetActive(active);
			return s;
		}

		// Epos's battle: one stage whose beast idles until under half its health, when the change cutscene switches to the
		// bubbles (SpamBubbles) under time slowed to a twentieth: one wave of three bubbles over the beast for 2 s, each
		// tapped an arrow of Elenna's (a fake arrow from EposEffects); all three: the stage is won; missed: 40 damage and
		// the fight comes back.
		static BattleSetup BuildEposBattle(World w)
		{
			BattleSetup s = BuildBattle(w, "EposSpawner", EposPos, Character.ID.Epos, 1);
			GameObject battle = s.Data.gameObject;
			SliceData slice = s.Data.slices[0];
			SpecialModeStage(w, battle, slice, GameplaysManager.GameplayTypes.SpamBubbles, "EposBubblesStart");
			EposEffects fx = EposFx(w);
			EposFakeArrow arrow = Add<EposFakeArrow>("EposFakeArrow", null);
			arrow.gfxMdl = Obj("gfx", arrow.transform);
			arrow.trailRenderers = new TrailRenderer[0];
			arrow.gameObject.SetActive(false);
			fx.FakeArrows = new[] { arrow.gameObject };
			w.Elenna.GetComponentInChildren<Animator>().AddClip("Elenna_BowShoot", 0.5f, false);

			bool active = battle.activeSelf;
			battle.SetActive(false);
			battle.AddComponent<LogicsManager>();
			SpamBubblesCamera cam = battle.AddComponent<SpamBubblesCamera>();
			cam.gameplayType = GameplaysManager.GameplayTypes.SpamBubbles;
			cam.enabled = false;
			PlayerEposQteLogic pe = battle.AddComponent<PlayerEposQteLogic>();
			pe.gameplayType = GameplaysManager.GameplayTypes.SpamBubbles;
			pe.enabled = false;
			pe.hitData = Special("Tom_EposHit", MoveData.MoveTypes.SpecialOne);
			((SpecialMoveData)pe.hitData).animName = "Hit";
			pe.playerWeakAttack = w.Player.GetComponent<PlayerFightLogic>().attackUpToDownData;
			EposQteLogic eq = s.Beast.AddComponent<EposQteLogic>();
			eq.gameplayType = GameplaysManager.GameplayTypes.SpamBubbles;
			eq.enabled = false;
			eq.hitMove = Special("Epos_BubblesHit", MoveData.MoveTypes.SpecialOne);
			((SpecialMoveData)eq.hitMove).animName = "Hit";
			eq.attackMove = s.BeastAttack;
			eq.finalCutsceneSuccess = BattleCutscene("EposBubblesWon", battle.transform, 0.1f, CutEvent(0f, battle, "OnSliceEnd", null));
			eq.finalCutsceneFailed = BattleCutscene("EposBubblesLost", battle.transform, 0.1f,
				CutEvent(0f, w.GameManagers, "OnSetGameplay", GameplaysManager.GameplayTypes.Fight.ToString()));
			// the camera 8 m before the beast's place, looking at the bubbles over it
			eq.killCamTr = Obj("EposBubblesCam", slice.beastPosTr).transform;
			eq.killCamTr.localPosition = new Vector3(0f, 3.5f, -8f);
			eq.easingType = CameraManager.EasingTypes.None;
			eq.elennaTr = Obj("EposElennaPos", slice.playerPosTr).transform;
			eq.arrowStartTr = Obj("EposArrowStart", slice.playerPosTr).transform;
			eq.arrowStartTr.localPosition = new Vector3(0.5f, 1.5f, 0f);
			battle.SetActive(active);
			return s;
		}

		// The Ice Golem's battle: its one attack is an uppercut (clip event "OnUpperCutStart" as the strike starts); 0.7 s
		// later, the golem drawing back, the ground bursts ("UppercutFx" 1 m before it) and the camera shakes.
		static BattleSetup BuildIceGolemBattle(World w)
		{
			BattleSetup s = BuildBattle(w, "IceGolemSpawner", IceGolemPos, Character.ID.IceGolem, 1);
			AttackMoveData uppercut = BeastAttack("IceGolem_Uppercut", Character.EvadeDirections.Left, Character.EvadeDirections.Center, PlayerFightLogic.HitTypes.Normal);
			Animator a = s.Beast.GetComponent<Animator>();
			a.AddClip("IceGolem_Uppercut_Charge", 0.5f, false, FightEv("OnAttackChargeReady", 0.5f));
			a.AddClip("IceGolem_Uppercut", 0.6f, false, FightEv("OnUpperCutStart", 0f), FightEv("OnAttackFinished", 0.6f));
			a.AddClip("IceGolem_Uppercut_Return", 0.4f, false, FightEv("OnAttackReturnFinished", 0.4f));
			a.AddClip("IceGolem_Uppercut_Blocked", 0.5f, false, FightEv("OnBeingBlockedFinished", 0.5f));
			s.Data.slices[0].MoveSequences = new[] { Sequence(uppercut) };
			IceGolemLogic g = s.Beast.AddComponent<IceGolemLogic>();
			g.uppercutFxDelay = 0.7f;
			g.effectPrefab = Host.NewPrefab("UppercutFx");
			g.effectLocalOffset = new Vector3(0f, 0f, 1f);
			g.shakeType = CameraManager.ShakeTypes.Random;
			g.shakeIntensity = 0.2f;
			g.shakeDuration = 0.4f;
			return s;
		}

		// The Specter's battle (a hell hound whose model is its "root" child): its one move vanishes it (clip event
		// "OnSpectralAttack"): 0.8 s later it comes back 2 m to the left or right and claws from there, then vanishes
		// again and comes back to its place.
		static BattleSetup BuildSpecterBattle(World w)
		{
			BattleSetup s = BuildBattle(w, "SpecterSpawner", SpecterPos, Character.ID.HellHoundBoss, 1);
			SliceData slice = s.Data.slices[0];
			Character c = s.Beast.GetComponent<Character>();
			c.rootTr = Obj("root", s.Beast.transform).transform;
			Animator a = s.Beast.GetComponent<Animator>();
			a.AddClip("Vanish", 1f, false, FightEv("OnSpectralAttack", 0f));
			SpecialMoveData vanish = Special("Vanish", MoveData.MoveTypes.SpecialOne);
			slice.MoveSequences = new[] { Sequence(vanish) };
			SpecterLogic sp = s.Beast.AddComponent<SpecterLogic>();
			sp.gameplayType = GameplaysManager.GameplayTypes.Fight;
			sp.enabled = false;
			sp.spectralLeftAttack = BeastAttack("Specter_LeftClaw", Character.EvadeDirections.Right, Character.EvadeDirections.Center, PlayerFightLogic.HitTypes.Normal);
			sp.spectralrightAttack = BeastAttack("Specter_RightClaw", Character.EvadeDirections.Left, Character.EvadeDirections.Center, PlayerFightLogic.HitTypes.Normal);
			AddBeastAttackClips(a, "Specter_LeftClaw");
			AddBeastAttackClips(a, "Specter_RightClaw");
			Transform pos = s.Data.positionsContainer.transform;
			sp.spectralCenterTr = slice.beastPosTr;
			sp.spectralLeftTr = sp.reappearFxLeftTr = sp.disappearFxLeftPos = Obj("SpectralLeft", pos).transform;
			sp.spectralLeftTr.localPosition = new Vector3(-2f, 0f, 2f);
			sp.spectralRightTr = sp.reapperFxRightTr = sp.disappearFxRightPos = Obj("SpectralRight", pos).transform;
			sp.spectralRightTr.localPosition = new Vector3(2f, 0f, 2f);
			sp.reapperFxCenterTr = slice.beastPosTr;
			sp.vanishFX = Obj("SpecterVanishFx", s.Beast.transform);
			sp.reapperFX = Obj("SpecterReappearFx", pos);
			return s;
		}

		// A fireball battle (Epos's through EposFireballsManager, a hell hound's through HellHoundFireballsManager): its one
		// attack throws a fireball at the strike's start (clip event "OnProjectileThrowRequest" with the beast's Character)
		// at the player's centre, 8 m/s; the attack itself has no blade contact. The fireball (EposEffects' hell hound
		// pool) hits the player's projectiles collider: a normal strike, blocked by the shield, avoided by a dodge.
		static BattleSetup BuildFireballBattle(World w, string name, Vector3 position, Character.ID id)
		{
			BattleSetup s = BuildBattle(w, name, position, id, 1);
			s.Data.usePlayerProjectilesCollider = true;
			SliceData slice = s.Data.slices[0];
			AttackMoveData throwMove = BeastAttack("Epos_Fireball", Character.EvadeDirections.Left, Character.EvadeDirections.Center, PlayerFightLogic.HitTypes.Normal);
			throwMove.firstHitMinTime = throwMove.firstHitMaxTime = 2f;
			slice.MoveSequences = new[] { Sequence(throwMove) };
			AnimationEvent ev = FightEv("OnProjectileThrowRequest", 0f);
			ev.objectReferenceParameter = s.Beast.GetComponent<Character>();
			Animator a = s.Beast.GetComponent<Animator>();
			a.AddClip("Epos_Fireball_Charge", 0.5f, false, FightEv("OnAttackChargeReady", 0.5f));
			a.AddClip("Epos_Fireball", 0.6f, false, ev, FightEv("OnAttackFinished", 0.6f));
			a.AddClip("Epos_Fireball_Return", 0.4f, false, FightEv("OnAttackReturnFinished", 0.4f));
			a.AddClip("Epos_Fireball_Blocked", 0.5f, false, FightEv("OnBeingBlockedFinished", 0.5f));
			Transform pos = s.Data.positionsContainer.transform;
			Transform start = Obj("FireballStart", pos).transform;
			start.localPosition = new Vector3(0f, 1.5f, 2.5f);
			Transform target = Obj("FireballTarget", pos).transform;
			target.localPosition = new Vector3(0f, 1f, 0f);
			if (id == Character.ID.Epos)
			{
				EposFireballsManager fm = s.Beast.AddComponent<EposFireballsManager>();
				fm.projectiles = new EposFireball[2];
				fm.startTrCenter = fm.startTrLeft = fm.startTrRight = start;
				fm.fireball_target_center = fm.fireball_target_left = fm.fireball_target_right = target;
			}
			else
			{
				HellHoundFireballsManager hm = s.Beast.AddComponent<HellHoundFireballsManager>();
				hm.startTrCenter = hm.startTrLeft = hm.startTrRight = start;
				hm.fireball_target_center = hm.fireball_target_left = hm.fireball_target_right = target;
			}

			EposEffects fx = EposFx(w);
			if (fx.HellHoundFireballs.Length > 0)
			{
				return s;
			}
			EposFireball f = Add<EposFireball>("EposFireball", null);
			f.startSpeed = 8f;
			f.attackMoveData = BeastAttack("Epos_FireballHit", Character.EvadeDirections.LeftOrRight, Character.EvadeDirections.Center, PlayerFightLogic.HitTypes.Normal);
			f.attackMoveData.hitDirection = PlayerFightLogic.HitDirections.CenterCenter;
			f.gfxMdl = Obj("gfx", f.transform);
			f.TrailFX = Add<ParticleSystem>("Trail", f.transform);
			f.gameObject.AddComponent<Rigidbody>().useGravity = false;
			SphereCollider c = f.gameObject.AddComponent<SphereCollider>();
			c.radius = 0.3f;
			c.isTrigger = true;
			f.gameObject.SetActive(false);
			fx.HellHoundFireballs = new[] { f.gameObject };
			return s;
		}

		// Epos's effects on the managers (once): the fireballs' pool, the fake arrows, the bow's prefabs; the volcano's
		// material, which the habitats tint as Tom enters them, a blank placeholder.
		static EposEffects EposFx(World w)
		{
			EposEffects fx = w.GameManagers.GetComponent<EposEffects>();
			if (fx == null)
			{
				fx = w.GameManagers.AddComponent<EposEffects>();
				fx.VolcanoMat = new Material();
			}
			return fx;
		}

		static BeastProjectile Ball(string name, Transform hand, bool ice)
		{
			BeastProjectile b = Add<BeastProjectile>(name, null);
			b.isIceBall = ice;
			b.handTr = hand;
			b.gameObject.SetActive(false);
			return b;
		}

		// A goblin's thrown dagger (hidden until thrown): flies at 10 m/s, hits the player as a normal centre strike
		// at the centre (blocked by the shield, avoided by a dodge either way), bounces off the shield.
		static GameObject BuildDagger(string name)
		{
			GameObject d = Obj(name, null);
			MinionProjectile mp = d.AddComponent<MinionProjectile>();
			mp.startSpeed = 10f;
			mp.bounceOnBlock = true;
			mp.attackMoveData = MinionAttack(name + "_Throw", "");
			mp.attackMoveData.hitDirection = PlayerFightLogic.HitDirections.CenterCenter;
			mp.attackMoveData.firstHitZone = Character.EvadeDirections.Center;	// a dodge either way avoids it
			mp.gfxMdl = Obj("gfx", d.transform);
			mp.TrailFX = Add<ParticleSystem>("Trail", d.transform);
			d.AddComponent<Rigidbody>().useGravity = false;
			SphereCollider c = d.AddComponent<SphereCollider>();
			c.radius = 0.2f;
			c.isTrigger = true;
			d.SetActive(false);
			return d;
		}

		// A goblin minion ("goblin_minion_left/right", the battle's child, hidden until called): its fight logic with one
		// attack (charge 0.3 s, strike 0.5 s throwing the dagger at its start, return 0.3 s), its kill-QTE logic (a swipe
		// window of 1 s under time slowed to a tenth, 0.5 s after the QTE starts; its strike throws nothing), entrance,
		// escape, QTE death and hit clips.
		// kind Goblin: GoblinQteLogic instead (its strike throws the dagger; as it leaves the hand, under time slowed to a tenth, a bubble on
		// the dagger for 1 s: tapped, Tom blocks it; 1.3 s later a 1 s swipe window: Tom's blow throws the dagger back
		// into the goblin, through its "minion_projectiles_collider").
		// kind HellHound: HellHoundQteLogic (0.5 s in, under time slowed to a tenth, a bubble to tap beside the left minion
		// or a swipe for the right one, for 1 s).
		// kind BlackWolf: no kill-QTE logic; MinionBlackWolfQteLogic for the Black Wolf's bubbles instead.
		static GameObject BuildMinion(string name, GameObject battle, Transform killCam, Transform playerPos, MinionQte kind)
		{
			GameObject m = Obj(name, battle.transform);
			Character c = m.AddComponent<Character>();
			c.id = Character.ID.IceMarauder;
			c.deadDelay = kind == MinionQte.Generic ? 1f : 2f;	// hidden once the QTE has brought the fight back
			m.AddComponent<CharacterAnimator>();
			m.AddComponent<CharacterSounds>();
			Animator a = m.AddComponent<Animator>();
			a.AddClip("MinionIdle", 1f, true);
			a.AddClip("MinionCharge", 0.3f, false, FightEv("OnAttackChargeReady", 0.3f));
			a.AddClip("MinionAttack", 0.5f, false, FightEv("OnProjectileThrowRequest", 0f), FightEv("OnAttackFinished", 0.5f));
			a.AddClip("MinionQteAttack", 0.5f, false, FightEv("OnAttackFinished", 0.5f));
			a.AddClip("MinionAttackReturn", 0.3f, false, FightEv("OnAttackReturnFinished", 0.3f));
			a.AddClip("MinionEntranceLeft", 0.5f, false, FightEv("OnSpecialOneFinished", 0.5f));
			a.AddClip("MinionEntranceRight", 0.5f, false, FightEv("OnSpecialOneFinished", 0.5f));
			a.AddClip("MinionEscape", 1f, false);
			a.AddClip("MinionQteDeath", 1f, false);
			a.AddClip("Hit", 0.3f, false, FightEv("OnHitStartFinished", 0.3f));
			a.AddClip("Hit_Return", 0.3f, false, FightEv("OnHitReturnFinished", 0.3f));
			m.AddComponent<LogicsManager>();
			MinionFightLogic mf = m.AddComponent<MinionFightLogic>();
			mf.gameplayType = GameplaysManager.GameplayTypes.Fight;
			mf.minionIdleData = AnimData("MinionIdle", "MinionIdle");
			mf.minionAttacks = new[] { MinionAttack("MinionStrike", "MinionAttack") };
			mf.hitGoToLeftData = Hit(name + "_HitLeft", PlayerFightLogic.HitDirections.CenterLeft, PlayerFightLogic.HitTypes.Normal, "Hit", "Hit_Return");
			mf.hitGoToRightData = Hit(name + "_HitRight", PlayerFightLogic.HitDirections.CenterRight, PlayerFightLogic.HitTypes.Normal, "Hit", "Hit_Return");
			MinionProjectilesManager pm = m.AddComponent<MinionProjectilesManager>();
			pm.projectiles = new MinionProjectile[1];
			pm.startTr = Obj("DaggerStart", m.transform).transform;
			pm.startTr.localPosition = new Vector3(0f, 1f, 0f);
			pm.targetTr = Obj("DaggerTarget", playerPos).transform;
			pm.targetTr.localPosition = new Vector3(0f, 1f, 0f);
			m.AddComponent<MinionGfxHider>().weaponToHide = Obj("Dagger", m.transform);	// hidden while thrown
			if (kind == MinionQte.Goblin)
			{
				GoblinQteLogic gq = m.AddComponent<GoblinQteLogic>();
				gq.gameplayType = GameplaysManager.GameplayTypes.KillQTE;
				gq.enabled = false;
				gq.minionQteAttack = MinionAttack("GoblinQteStrike", "MinionAttack");
				gq.minionQteDeath = Special("MinionQteDeath", MoveData.MoveTypes.SpecialOne);
				gq.miniGameMinStartDelay = gq.miniGameMaxStartDelay = 0.3f;	// as the dagger leaves the hand
				gq.miniGameDuration = gq.miniGameTwoDuration = 1f;
				gq.slowTimeFactor = 0.1f;
				gq.killCamTr = gq.killCamFinishTr = gq.killCamFailedTr = killCam;
				gq.easingType = gq.finishEasingType = CameraManager.EasingTypes.Lerp;
				gq.easingDuration = gq.finishEasingDuration = 0.3f;
				GameObject hitBox = Obj("minion_projectiles_collider", m.transform);
				hitBox.AddComponent<BoxCollider>().center = new Vector3(0f, 1.5f, 0f);
			}
			else if (kind == MinionQte.HellHound)
			{
				HellHoundQteLogic hq = m.AddComponent<HellHoundQteLogic>();
				hq.gameplayType = GameplaysManager.GameplayTypes.KillQTE;
				hq.enabled = false;
				hq.minionQteAttack = MinionAttack("HellHoundQteStrike", "MinionQteAttack");
				hq.minionQteDeath = Special("MinionQteDeath", MoveData.MoveTypes.SpecialOne);
				hq.miniGameStartDelay = 0.5f;
				hq.miniGameDuration = 1f;
				hq.slowTimeFactor = 0.1f;
				hq.killCamTr = hq.killCamFinishTr = hq.killCamFailedTr = killCam;
				hq.easingType = hq.finishEasingType = CameraManager.EasingTypes.Lerp;
				hq.easingDuration = hq.finishEasingDuration = 0.3f;
			}
			else if (kind == MinionQte.BlackWolf)
			{
				MinionBlackWolfQteLogic bq = m.AddComponent<MinionBlackWolfQteLogic>();	// holds through the Black Wolf's bubbles
				bq.gameplayType = GameplaysManager.GameplayTypes.SpamBubbles;
				bq.enabled = false;
			}
			else if (kind == MinionQte.Generic)
			{
				MinionQteLogic mq = m.AddComponent<MinionQteLogic>();
				mq.gameplayType = GameplaysManager.GameplayTypes.KillQTE;
				mq.enabled = false;
				mq.minionQteAttack = MinionAttack("MinionQteStrike", "MinionQteAttack");
				mq.minionQteDeath = Special("MinionQteDeath", MoveData.MoveTypes.SpecialOne);
				mq.miniGameStartDelay = 0.5f;
				mq.miniGameDuration = 1f;
				mq.slowTimeFactor = 0.1f;
				mq.killCamTr = mq.killCamFinishTr = mq.killCamFailedTr = killCam;
				mq.easingType = mq.finishEasingType = CameraManager.EasingTypes.Lerp;
				mq.easingDuration = mq.finishEasingDuration = 0.3f;
			}
			m.AddComponent<CharacterScriptedMovement>();
			m.SetActive(false);
			return m;
		}
	}
}
