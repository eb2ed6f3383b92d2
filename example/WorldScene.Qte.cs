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
			MinionBattle = w.Level == "Nanook" ? BuildMinionBattle(w) : null;
			BlackWolfBattle = w.Level == "Nanook" ? BuildBlackWolfBattle(w) : null;
		}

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

		static Cutscene BattleCutscene(string name, Transform parent, float duration, params Cutscene.CutsceneEvent[] events)
		{
			Cutscene c = Add<Cutscene>(name, parent);
			c.Duration = duration;
			c.Events = events;
			return c;
		}

		// The battle: one stage (the beast idle), two minion places beside the beast, the
		// director's sequence (one minion at a time), the player's kill-QTE logic and camera on the battle object.
		static BattleSetup BuildMinionBattle(World w)
		{
			BattleSetup s = BuildBattle(w, "GoblinsSpawner", GoblinsBeastPos, Character.ID.GoblinChief, 1);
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
			PlayerQteLogic pq = battle.AddComponent<PlayerQteLogic>();
			pq.gameplayType = GameplaysManager.GameplayTypes.KillQTE;
			pq.enabled = false;
			pq.hitData = Hit("Tom_QteHit", PlayerFightLogic.HitDirections.CenterCenter, PlayerFightLogic.HitTypes.Normal, "Hit", "Hit_Return");
			pq.leftPos = Obj("QtePlayerLeftPos", pos).transform;
			pq.leftPos.localPosition = new Vector3(-0.8f, 0f, 0.8f);
			pq.rightPos = Obj("QtePlayerRightPos", pos).transform;
			pq.rightPos.localPosition = new Vector3(0.8f, 0f, 0.8f);
			KillQteCamera kc = battle.AddComponent<KillQteCamera>();
			kc.gameplayType = GameplaysManager.GameplayTypes.KillQTE;
			kc.enabled = false;
			Transform killCam = Obj("KillCam", pos).transform;
			killCam.localPosition = new Vector3(0f, 2f, -3f);

			// the goblins' daggers, which Nanook's effects hold (MinionProjectilesManager takes them from there)
			NanookEffects daggers = w.GameManagers.AddComponent<NanookEffects>();
			daggers.leftDagger = BuildDagger("GoblinDaggerLeft");
			daggers.rightDagger = BuildDagger("GoblinDaggerRight");
			d.minionLeft = BuildMinion("goblin_minion_left", battle, killCam, slice.playerPosTr);
			d.minionRight = BuildMinion("goblin_minion_right", battle, killCam, slice.playerPosTr);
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
			GameObject battle = s.Data.gameObject;
			SliceData slice = s.Data.slices[0];
			slice.beastMaxHealth = 100f;
			IdleStage(slice);
			slice.secondGameplay = GameplaysManager.GameplayTypes.SpamBubbles;
			slice.changeCondition = GameplaysManager.GameplayChangeConditions.BeastHealthUnderPerc;
			slice.changeConditionMin = new[] { 50f };
			slice.changeConditionMax = new[] { 50f };
			slice.changeCutscene = BattleCutscene("BubblesStart", battle.transform, 0.1f,
				CutEvent(0f, w.GameManagers, "OnSetGameplay", GameplaysManager.GameplayTypes.SpamBubbles.ToString()));

			battle.AddComponent<LogicsManager>();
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
			return s;
		}

		// A goblin's thrown dagger (hidden until thrown): flies at 10 m/s, hits the player as a normal centre strike
		// (blocked by the shield, evaded by a dodge), bounces off the shield.
		static GameObject BuildDagger(string name)
		{
			GameObject d = Obj(name, null);
			MinionProjectile mp = d.AddComponent<MinionProjectile>();
			mp.startSpeed = 10f;
			mp.bounceOnBlock = true;
			mp.attackMoveData = MinionAttack(name + "_Throw", "");
			mp.attackMoveData.hitDirection = PlayerFightLogic.HitDirections.CenterCenter;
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
		static GameObject BuildMinion(string name, GameObject battle, Transform killCam, Transform playerPos)
		{
			GameObject m = Obj(name, battle.transform);
			Character c = m.AddComponent<Character>();
			c.id = Character.ID.IceMarauder;
			c.deadDelay = 1f;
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
			Obj("Dagger", m.transform);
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
			m.AddComponent<CharacterScriptedMovement>();
			m.SetActive(false);
			return m;
		}
	}
}
