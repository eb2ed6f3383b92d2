/*
 * Builds the fight side of a world scene: AddCombat adds the battle managers, Tom's fight logic
 * and clips, the in-game, reward and boost pages and, in Nanook only, one roaming-beast battle.
 * Fight data comes from FightData as fresh ScriptableObject instances, and each clip's animation
 * events (FightEv) carry the function names the fight logic answers; the clip names in the data
 * must match the names given to the Animator's AddClip. BuildBattle returns a BattleSetup of
 * handles, and NanookBattle keeps the last one for the tests, reset on every AddCombat.
 */
using UnityEngine;
using static BeastQuest.Example.SceneKit;

namespace BeastQuest.Example
{
	// A battle built by WorldScene.BuildBattle: the spawner (MonsterSpawner), its trigger, the battle object (BattleData,
	// MinionFightDirector) and the beast under it.
	public class BattleSetup
	{
		/// <summary>
		/// Plain handles into the objects BuildBattle made; nothing here keeps them in step with
		/// the scene after the build.
		/// </summary>
		public MonsterSpawner Spawner;
		public GameObject Trigger;
		public BattleData Data;
		public GameObject Beast;
		/// <summary>
		/// The one claw attack every slice's move sequence uses; its attackAnim names the clips
		/// AddBeastAttackClips put on the beast's Animator.
		/// </summary>
		public AttackMoveData BeastAttack;
	}

	// The fights: the player's fight logic and clips, the battle HUD (IngamePage), the reward page, the boost popup and,
	// in Nanook, a roaming wolf with its spawner and a two-stage battle.
	public static partial class WorldScene
	{
		/// <summary>
		/// Screen points the buttons are centred on (SceneKit.Button); a tap must land on the same
		/// values to reach them.
		/// </summary>
		public static readonly Vector2 BoostContinuePos = new Vector2(640f, 200f);
		/// <summary>
		/// One point per booster element: index i is the buy button of "Boost" + (i + 1).
		/// </summary>
		public static readonly Vector2[] BoostBuyPos = { new Vector2(400f, 420f), new Vector2(640f, 420f), new Vector2(880f, 420f) };
		public static readonly Vector2 RewardContinuePos = new Vector2(640f, 150f);
		public static readonly Vector2 ReviveButtonPos = new Vector2(480f, 500f);
		public static readonly Vector2 SurrenderButtonPos = new Vector2(800f, 500f);
		/// <summary>
		/// Where the Nanook spawner is moved once built; its wander area, battle and beast move
		/// with it.
		/// </summary>
		public static readonly Vector3 NanookBeastPos = new Vector3(40f, 0f, 60f);

		// The Nanook battle of the world being built (for the tests).
		public static BattleSetup NanookBattle;

		/// <summary>
		/// The player fight needs the Character already on w.Player, and the pages need
		/// w.Pages["IngamePage"] and w.UIRoot, so the world's base objects must exist before this
		/// runs.
		/// </summary>
		static partial void AddCombat(World w)
		{
			// Added only when absent, so a world that already has one does not get a second;
			// BattlesManager is added every time.
			if (w.GameManagers.GetComponent<InterpolatedTimeEffects>() == null)
			{
				w.GameManagers.AddComponent<InterpolatedTimeEffects>();
			}
			w.GameManagers.AddComponent<BattlesManager>();
			UIRoot root = w.UI.GetComponent<UIRoot>();
			// A null or empty icon array becomes one null slot per Character.ID value, so an id
			// used as an index stays in range.
			if (root.enemyIcons == null || root.enemyIcons.Length == 0)
			{
				root.enemyIcons = new Sprite[System.Enum.GetValues(typeof(Character.ID)).Length];
			}
			AddPlayerFight(w);
			AddIngamePage(w);
			AddRewardPage(w);
			AddFightBoostPopup(w);
			// Cleared first so a non-Nanook world does not keep the battle of the world built
			// before it.
			NanookBattle = null;
			if (w.Level == "Nanook")
			{
				// Two slices: the first ends by changing slice, the second ends the battle.
				NanookBattle = BuildBattle(w, "HungryWolfSpawner", NanookBeastPos, Character.ID.HungryWolf, 2);
			}
		}

		// An animation event sending function at time seconds (a parameterless message).
		internal static AnimationEvent FightEv(string function, float time)
		{
			// The event's time is in seconds from the clip's start; a time equal to the clip's
			// length fires as the clip ends.
			AnimationEvent e = new AnimationEvent();
			e.functionName = function;
			e.time = time;
			return e;
		}

		/// <summary>
		/// Each call makes a new instance, so data is shared only where the same reference is
		/// assigned twice (Tom's beingBlockedData).
		/// </summary>
		internal static T FightData<T>(string name) where T : ScriptableObject
		{
			T d = ScriptableObject.CreateInstance<T>();
			d.name = name;
			return d;
		}

		internal static GenericAnimData AnimData(string name, string clip)
		{
			GenericAnimData d = FightData<GenericAnimData>(name);
			d.animName = clip;
			d.animSpeed = 1f;
			return d;
		}

		internal static HitData Hit(string name, PlayerFightLogic.HitDirections dir, PlayerFightLogic.HitTypes type, string start, string ret)
		{
			HitData h = FightData<HitData>(name);
			h.hitDirection = dir;
			h.hitType = type;
			h.startAnimName = start;
			h.returnAnimName = ret;
			// One chained assignment sets both the start and end speed to 1.
			h.animStartSpeed = h.animEndSpeed = 1f;
			h.freezeTime = 0.1f;
			return h;
		}

		internal static DefenseMoveData Defense(string name, MoveData.MoveTypes type, Character.EvadeDirections dir, string start, string loop, string end)
		{
			DefenseMoveData d = FightData<DefenseMoveData>(name);
			d.moveType = type;
			d.evadeDir = dir;
			d.startAnimName = start;
			d.loopAnimName = loop;
			d.endAnimName = end;
			d.animStartSpeed = d.animLoopSpeed = d.animEndSpeed = 1f;
			// The defense loop lasts between 0.5 s and 1 s.
			d.minLoopDuration = 0.5f;
			d.maxLoopDuration = 1f;
			return d;
		}

		// A beast attack: charge clip <clip>_Charge, attack clip <clip> (hit window 0.4..0.8 of it), return <clip>_Return,
		// avoided by an evade to correctEvade or by the shield.
		internal static AttackMoveData BeastAttack(string clip, Character.EvadeDirections correctEvade, Character.EvadeDirections hitZone, PlayerFightLogic.HitTypes type)
		{
			// The attack's name is the clip name, e.g. "HungryWolf_Claw", whose clips are then
			// "HungryWolf_Claw_Charge", "HungryWolf_Claw_Return" and "HungryWolf_Claw_Blocked".
			AttackMoveData a = FightData<AttackMoveData>(clip);
			a.moveType = MoveData.MoveTypes.Attack;
			a.chargeAnim = clip + "_Charge";
			a.attackAnim = clip;
			a.attackReturnAnim = clip + "_Return";
			a.beingBlockedAnim = clip + "_Blocked";
			a.correctEvade = correctEvade;
			a.firstHitZone = hitZone;
			// The hit window, 0.4 s to 0.8 s; the attack clip made for it lasts 0.6 s.
			a.firstHitMinTime = 0.4f;
			a.firstHitMaxTime = 0.8f;
			a.hitType = type;
			a.shieldDamage = 2;
			a.whiffLockTime = 0.1f;
			return a;
		}

		// The clips of a beast attack made by BeastAttack: charge 0.5 s, attack 0.6 s, return 0.4 s, being blocked 0.5 s.
		internal static void AddBeastAttackClips(Animator anim, string clip)
		{
			// Each event fires at its clip's end (time equal to length), e.g. OnAttackChargeReady
			// at 0.5 s of the 0.5 s charge; the suffixes must match those BeastAttack sets.
			anim.AddClip(clip + "_Charge", 0.5f, false, FightEv("OnAttackChargeReady", 0.5f));
			anim.AddClip(clip, 0.6f, false, FightEv("OnAttackFinished", 0.6f));
			anim.AddClip(clip + "_Return", 0.4f, false, FightEv("OnAttackReturnFinished", 0.4f));
			anim.AddClip(clip + "_Blocked", 0.5f, false, FightEv("OnBeingBlockedFinished", 0.5f));
		}

		internal static MoveSequence Sequence(params MoveData[] moves)
		{
			MoveSequence s = new MoveSequence();
			// Each item's index equals its position in the array; no moves gives an empty
			// sequence.
			s.moves = new BattleData.SequenceItem[moves.Length];
			for (int i = 0; i < moves.Length; i++)
			{
				s.moves[i] = new BattleData.SequenceItem { index = i, move = moves[i] };
			}
			return s;
		}

		internal static Cutscene.CutsceneEvent CutEvent(float time, GameObject target, string message, string param)
		{
			Cutscene.CutsceneEvent e = new Cutscene.CutsceneEvent();
			e.Time = time;
			e.Target = target;
			e.Message = message;
			e.Param = param;
			return e;
		}

		// A beast (name without "Player"): Character, CharacterAnimator, Animator with its idle, walk, stun and hit clips,
		// LogicsManager, BeastWanderingLogic (open world), BeastFightLogic (fight, off), BeastEffects, CharacterScriptedMovement.
		internal static GameObject BuildBeast(string name, Transform parent, Character.ID id)
		{
			GameObject b = Obj(name, parent);
			Character c = b.AddComponent<Character>();
			c.id = id;
			// Seconds after death before the beast is done with.
			c.deadDelay = 2f;
			c.stunAnimData = FightData<StunAnimData>(name + "_Stun");
			b.AddComponent<CharacterAnimator>();
			Animator anim = b.AddComponent<Animator>();
			anim.AddClip("Idle", 1f, true);
			anim.AddClip("Walk", 1f, true);
			anim.AddClip("Stunned", 1f, true);
			// "Hit" and "Hit_Return" are the start and return clips named by the hitGoToLeftData
			// and hitGoToRightData below; their end events report each stage finished.
			anim.AddClip("Hit", 0.3f, false, FightEv("OnHitStartFinished", 0.3f));
			anim.AddClip("Hit_Return", 0.3f, false, FightEv("OnHitReturnFinished", 0.3f));
			b.AddComponent<CharacterScriptedMovement>();
			b.AddComponent<BeastEffects>();
			b.AddComponent<CharacterSounds>();
			b.AddComponent<LogicsManager>();
			// The open-world logic walks the beast with the "Walk" clip at 1.5 and idles it with
			// "Idle".
			BeastWanderingLogic wl = b.AddComponent<BeastWanderingLogic>();
			wl.gameplayType = GameplaysManager.GameplayTypes.OpenWorld;
			SpecialMoveData walk = FightData<SpecialMoveData>(name + "_Walk");
			walk.moveType = MoveData.MoveTypes.Other;
			walk.animName = "Walk";
			wl.wanderMove = walk;
			wl.wanderMoveSpeed = 1.5f;
			wl.idleMove = AnimData(name + "_Idle", "Idle");
			BeastFightLogic fl = b.AddComponent<BeastFightLogic>();
			fl.gameplayType = GameplaysManager.GameplayTypes.Fight;
			// Off at build: the fight logic is meant for the fight gameplay, not the open world
			// the beast starts in.
			fl.enabled = false;
			fl.hitGoToLeftData = Hit(name + "_HitLeft", PlayerFightLogic.HitDirections.CenterLeft, PlayerFightLogic.HitTypes.Normal, "Hit", "Hit_Return");
			fl.hitGoToRightData = Hit(name + "_HitRight", PlayerFightLogic.HitDirections.CenterRight, PlayerFightLogic.HitTypes.Normal, "Hit", "Hit_Return");
			return b;
		}

		// A spawner at position (its objects built at the origin, then moved with it) with its trigger (a 2 m sphere the player walks into) and its battle: a beast of the given id
		// roaming its 10 m wander area, the battle's slices (each with its positions, the beast's claw attack — evaded to
		// the left — and its end cutscene: the next slice, or the end of the battle), no minions.
		internal static BattleSetup BuildBattle(World w, string name, Vector3 position, Character.ID beastId, int sliceCount)
		{
			// Hierarchy: spawner root holding WanderArea and Battle, Battle holding Positions and
			// the beast, the beast holding its trigger.
			BattleSetup s = new BattleSetup();
			GameObject sp = Obj(name, null);
			GameObject area = Obj("WanderArea", sp.transform);
			// The wander area's scale gives its 10 m by 10 m extent.
			area.transform.localScale = new Vector3(10f, 1f, 10f);
			GameObject battle = Obj("Battle", sp.transform);
			GameObject positions = Obj("Positions", battle.transform);
			s.Beast = BuildBeast(beastId.ToString(), battle.transform, beastId);
			// A child of the beast at its local origin, so the trigger follows the beast as it
			// roams.
			s.Trigger = Obj("BattleTrigger", s.Beast.transform);
			s.Trigger.transform.localPosition = Vector3.zero;
			s.Trigger.AddComponent<SphereCollider>().radius = 2f;
			s.Trigger.GetComponent<SphereCollider>().isTrigger = true;
			s.Trigger.AddComponent<BattleTrigger>();

			// beastId + "_Claw" uses the enum's name, e.g. HungryWolf gives "HungryWolf_Claw";
			// evaded by going left, hitting the centre zone.
			s.BeastAttack = BeastAttack(beastId + "_Claw", Character.EvadeDirections.Left, Character.EvadeDirections.Center, PlayerFightLogic.HitTypes.Normal);
			AddBeastAttackClips(s.Beast.GetComponent<Animator>(), s.BeastAttack.attackAnim);

			BattleData d = battle.AddComponent<BattleData>();
			s.Data = d;
			d.mainBeastGO = s.Beast;
			d.positionsContainer = positions;
			d.firstPlayerPos = Obj("FirstPlayerPos", positions.transform);
			d.firstBeastPos = Obj("FirstBeastPos", positions.transform);
			d.firstBeastPos.transform.localPosition = new Vector3(0f, 0f, 3f);
			d.deactivateAtBeginning = new GameObject[0];
			d.reactivateAtEnd = new GameObject[0];
			d.basicXP = 20f;
			d.basicCoins = 30f;
			d.gems = 1;
			d.statusTriggerChance = 100f;
			// One slice per count; a count of 0 leaves an empty array and no end cutscenes.
			d.slices = new SliceData[sliceCount];
			for (int i = 0; i < sliceCount; i++)
			{
				SliceData slice = new SliceData();
				// Names run from 1: PlayerPos1, BeastPos1, then PlayerPos2, BeastPos2; each beast
				// spot sits 3 m ahead of its player spot in Positions' space.
				slice.playerPosTr = Obj("PlayerPos" + (i + 1), positions.transform).transform;
				slice.beastPosTr = Obj("BeastPos" + (i + 1), positions.transform).transform;
				slice.beastPosTr.localPosition = new Vector3(0f, 0f, 3f);
				slice.beastMaxHealth = 60f;
				slice.beastMaxStun = 60f;
				// Every slice gets new idle data assets, even though their names repeat.
				slice.beastIdleData = AnimData(beastId + "_FightIdle", "Idle");
				slice.playerIdleData = AnimData("Tom_FightIdle", "Fight_Idle");
				slice.MoveSequences = new[] { Sequence(s.BeastAttack) };
				slice.newSequenceDelayMin = 1.5f;
				slice.newSequenceDelayMax = 2f;
				slice.endSliceCutscene = Add<Cutscene>(name + "_EndSlice" + (i + 1), battle.transform);
				slice.endSliceCutscene.Duration = 1f;
				// With sliceCount 2: slice 1's end cutscene sends OnChangeSlice to the battle at 1
				// s; slice 2's has no events, so the battle ends with it.
				slice.endSliceCutscene.Events = i < sliceCount - 1
					? new[] { CutEvent(1f, battle, "OnChangeSlice", null) }
					: new Cutscene.CutsceneEvent[0];
				d.slices[i] = slice;
			}
			// The fight spots north of the beast's start: Tom's outside its trigger, free to walk away after a loss.
			positions.transform.localPosition = new Vector3(0f, 0f, 5f);
			battle.AddComponent<MinionFightDirector>();

			s.Spawner = sp.AddComponent<MonsterSpawner>();
			s.Spawner.battleTrigger = s.Trigger;
			s.Spawner.wanderArea = area;
			s.Spawner.objectsToHide = new GameObject[0];
			s.Spawner.objectsToReactivate = new GameObject[0];
			// Positions stay as built, relative to the moved spawner root.
			s.Spawner.relativizePositions = false;
			s.Spawner.difficulty = MonsterSpawner.SpawnDifficulty.medium;
			// Moved last: every child was placed in local terms at the origin, so the whole battle
			// shifts together.
			sp.transform.position = position;
			return s;
		}

		// Tom's fight: PlayerFightLogic (fight, off) with its moves, hits and clips; the clips on an Animator of the
		// player object itself (their events reach the logic there).
		static void AddPlayerFight(World w)
		{
			// Needs a Character on the player already; only stun and being-blocked data are added
			// to it here.
			GameObject p = w.Player;
			Character c = p.GetComponent<Character>();
			c.stunAnimData = FightData<StunAnimData>("Tom_Stun");
			c.beingBlockedData = AnimData("Tom_BeingBlocked", "Attack_Blocked");
			p.AddComponent<CharacterSounds>();
			Animator anim = p.AddComponent<Animator>();
			anim.AddClip("Idle", 1f, true);
			anim.AddClip("Fight_Idle", 1f, true);
			// The attack's event fires at 0.3 s of a 0.35 s clip, just before its end; PowerAttack
			// likewise at 0.35 s of 0.4 s.
			anim.AddClip("Attack", 0.35f, false, FightEv("OnAttackFinished", 0.3f));
			anim.AddClip("Attack_Return", 0.3f, false, FightEv("OnAttackReturnFinished", 0.3f));
			anim.AddClip("Attack_Blocked", 0.4f, false, FightEv("OnBeingBlockedFinished", 0.4f));
			anim.AddClip("PowerCharge", 0.3f, false, FightEv("OnPowerAttackChargeReady", 0.3f));
			anim.AddClip("PowerAttack", 0.4f, false, FightEv("OnAttackFinished", 0.35f));
			anim.AddClip("Block_Start", 0.1f, false);
			// Loop clips report entering at time 0, their first frame.
			anim.AddClip("Block_Loop", 1f, true, FightEv("OnBlockLoopEntered", 0f));
			anim.AddClip("Block_End", 0.2f, false, FightEv("OnBlockReturnFinished", 0.2f));
			anim.AddClip("Evade_Start", 0.15f, false);
			anim.AddClip("Evade_Loop", 1f, true, FightEv("OnEvadeLoopEntered", 0f));
			anim.AddClip("Evade_End", 0.2f, false, FightEv("OnEvadeReturnFinished", 0.2f));
			// Two events: OnHitStartNotify at the clip's start and OnHitStartFinished at its end.
			anim.AddClip("Hit", 0.3f, false, FightEv("OnHitStartNotify", 0f), FightEv("OnHitStartFinished", 0.3f));
			anim.AddClip("Hit_Return", 0.3f, false, FightEv("OnHitReturnFinished", 0.3f));
			anim.AddClip("Block_Hit", 0.2f, false, FightEv("OnBlockHitStartFinished", 0.2f));
			anim.AddClip("Block_Hit_Return", 0.2f, false, FightEv("OnBlockHitReturnFinished", 0.2f));

			PlayerFightLogic f = p.AddComponent<PlayerFightLogic>();
			f.gameplayType = GameplaysManager.GameplayTypes.Fight;
			// Off at build, like the beast's fight logic.
			f.enabled = false;
			f.playerBlockMoveData = Defense("Tom_Block", MoveData.MoveTypes.Block, Character.EvadeDirections.None, "Block_Start", "Block_Loop", "Block_End");
			f.playerEvadeLeftMoveData = Defense("Tom_EvadeLeft", MoveData.MoveTypes.Evade, Character.EvadeDirections.Left, "Evade_Start", "Evade_Loop", "Evade_End");
			f.playerEvadeRightMoveData = Defense("Tom_EvadeRight", MoveData.MoveTypes.Evade, Character.EvadeDirections.Right, "Evade_Start", "Evade_Loop", "Evade_End");
			f.centerCenterHitData = Hit("Tom_HitCC", PlayerFightLogic.HitDirections.CenterCenter, PlayerFightLogic.HitTypes.Normal, "Hit", "Hit_Return");
			f.centerLeftHitData = Hit("Tom_HitCL", PlayerFightLogic.HitDirections.CenterLeft, PlayerFightLogic.HitTypes.Normal, "Hit", "Hit_Return");
			f.centerRightHitData = Hit("Tom_HitCR", PlayerFightLogic.HitDirections.CenterRight, PlayerFightLogic.HitTypes.Normal, "Hit", "Hit_Return");
			f.leftLeftHitData = Hit("Tom_HitLL", PlayerFightLogic.HitDirections.LeftLeft, PlayerFightLogic.HitTypes.Normal, "Hit", "Hit_Return");
			f.rightRightHitData = Hit("Tom_HitRR", PlayerFightLogic.HitDirections.RightRight, PlayerFightLogic.HitTypes.Normal, "Hit", "Hit_Return");
			f.heavyHitCenterData = Hit("Tom_HitHeavy", PlayerFightLogic.HitDirections.HeavyCenter, PlayerFightLogic.HitTypes.Heavy, "Hit", "Hit_Return");
			f.blockHitData = Hit("Tom_BlockHit", PlayerFightLogic.HitDirections.BlockHit, PlayerFightLogic.HitTypes.Normal, "Block_Hit", "Block_Hit_Return");
			// The same instance as the Character's, so changing one changes both.
			f.beingBlockedData = c.beingBlockedData;
			f.attackLeftToRightData = PlayerAttack("Tom_LeftToRight", PlayerFightLogic.PlayerAttackTypes.leftToRight, PlayerFightLogic.HitDirections.CenterRight);
			f.attackRightToLeftData = PlayerAttack("Tom_RightToLeft", PlayerFightLogic.PlayerAttackTypes.rightToLeft, PlayerFightLogic.HitDirections.CenterLeft);
			f.attackDownToleftData = PlayerAttack("Tom_DownToLeft", PlayerFightLogic.PlayerAttackTypes.rightToUp, PlayerFightLogic.HitDirections.CenterLeft);
			f.attackDownToRightData = PlayerAttack("Tom_DownToRight", PlayerFightLogic.PlayerAttackTypes.leftToUp, PlayerFightLogic.HitDirections.CenterRight);
			f.attackUpToDownData = PlayerAttack("Tom_UpToDown", PlayerFightLogic.PlayerAttackTypes.UpDown, PlayerFightLogic.HitDirections.CenterCenter);
			f.attackDownToUpData = PlayerAttack("Tom_DownToUp", PlayerFightLogic.PlayerAttackTypes.downUp, PlayerFightLogic.HitDirections.CenterCenter);
			f.attackRightToDownData = PlayerAttack("Tom_RightToDown", PlayerFightLogic.PlayerAttackTypes.rightToDown, PlayerFightLogic.HitDirections.CenterLeft);
			f.attackLeftToDownData = PlayerAttack("Tom_LeftToDown", PlayerFightLogic.PlayerAttackTypes.leftToDown, PlayerFightLogic.HitDirections.CenterRight);
			// Made with the normal "Attack" clips, then switched to "PowerCharge" and
			// "PowerAttack"; the casts hold because PlayerAttack returns AttackMoveData.
			f.powerAttackMove = PlayerAttack("Tom_PowerAttack", PlayerFightLogic.PlayerAttackTypes.charged, PlayerFightLogic.HitDirections.CenterCenter);
			((AttackMoveData)f.powerAttackMove).chargeAnim = "PowerCharge";
			((AttackMoveData)f.powerAttackMove).attackAnim = "PowerAttack";
		}

		/// <summary>
		/// Every normal attack shares the "Attack" and "Attack_Return" clips; they differ only in
		/// attack type and hit direction.
		/// </summary>
		static AttackMoveData PlayerAttack(string name, PlayerFightLogic.PlayerAttackTypes type, PlayerFightLogic.HitDirections dir)
		{
			AttackMoveData a = FightData<AttackMoveData>(name);
			a.moveType = MoveData.MoveTypes.Attack;
			a.attackAnim = "Attack";
			a.attackReturnAnim = "Attack_Return";
			a.playerAttackType = type;
			a.hitDirection = dir;
			return a;
		}

		// Page "IngamePage": the health bars, the stage bar and its dots, the combo counter, the shield state, gold and
		// gems, the hit flash, the boosters strip and the revive menu.
		static void AddIngamePage(World w)
		{
			// The page and its UIIngamePage must exist already; a missing component makes the next
			// line throw.
			GameObject page = w.Pages["IngamePage"];
			Transform t = page.transform;
			UIIngamePage ip = page.GetComponent<UIIngamePage>();
			ip.playerBar = HealthBar("PlayerBar", t);
			ip.beastBar = HealthBar("BeastBar", t);
			ip.slicesBar = Add<UISlicesBar>("SlicesBar", t);
			ip.slicesBar.bg2Dots = Obj("bg2Dots", ip.slicesBar.transform);
			ip.slicesBar.bg3Dots = Obj("bg3Dots", ip.slicesBar.transform);
			// Three dots filled into dotsBlack[0..2]; the array is not made here, so it must
			// already hold at least three slots.
			for (int i = 0; i < 3; i++)
			{
				GameObject dot = Obj("Dot" + (i + 1), ip.slicesBar.transform);
				Obj("Red", dot.transform);
				ip.slicesBar.dotsBlack[i] = Obj("Black", dot.transform);
			}
			UICombos cb = Add<UICombos>("Combos", t);
			ip.combos = cb;
			Transform ct = cb.transform;
			cb.HitObj = Obj("HitObj", ct);
			cb.BonusObj = Obj("BonusObj", ct);
			cb.numHitAnim = Anim(Obj("NumHit", ct), "hit_num_anim", 0.3f);
			cb.lightHitAnim = Anim(Obj("LightHit", ct), "LightHit", 0.3f);
			cb.BonusAnim = Anim(Obj("Bonus", ct), "combo_bonus_anim", 0.5f);
			cb.btfHitNum = Add<UIBitmapTextField>("HitNum", cb.HitObj.transform);
			cb.tfHitLabel = Text("HitLabel", cb.HitObj.transform);
			cb.tfMaxComboLabel = Text("MaxComboLabel", cb.HitObj.transform);
			cb.tfBonusLabel = Text("BonusLabel", cb.BonusObj.transform);
			cb.tfGreenText = Text("GreenText", cb.BonusObj.transform);
			cb.tfBrownText = Text("BrownText", cb.BonusObj.transform);
			cb.tfBonusNum = Add<UIBitmapTextField>("BonusNum", cb.BonusObj.transform);
			cb.BonusIcon = Add<SpriteRenderer>("BonusIcon", cb.BonusObj.transform);
			// No bonus icons: an empty array, not null.
			cb.icons = new Sprite[0];
			ip.shieldState = Add<UIShieldStateButton>("ShieldState", t);
			ip.shieldState.goodIcon = Obj("goodIcon", ip.shieldState.transform);
			ip.shieldState.yellowIcon = Obj("yellowIcon", ip.shieldState.transform);
			ip.shieldState.redIcon = Obj("redIcon", ip.shieldState.transform);
			ip.tfGold = Text("Gold", t);
			ip.tfGems = Text("Gems", t);
			UIPotions potions = Add<UIPotions>("Potions", t);
			potions.PotionsText = Text("PotionsText", potions.transform);
			ip.FxAddGold = Anim(Obj("FxAddGold", t), "FxAddGold", 0.5f);
			ip.FxAddGems = Anim(Obj("FxAddGems", t), "FxAddGems", 0.5f);
			ip.HitAnimation = Obj("HitAnimation", t);
			Anim(ip.HitAnimation, "HitAnimation", 0.3f);
			ip.boostersRoot = Obj("Boosters", t);
			ip.reviveMenu = Obj("ReviveMenu", t);
			// Both revive-menu buttons send their handlers to the page object holding
			// UIIngamePage.
			Button("btRevive", ip.reviveMenu.transform, ReviveButtonPos, page, "Signal_OnReviveRelease");
			Button("btSurrender", ip.reviveMenu.transform, SurrenderButtonPos, page, "Signal_OnSurrenderRelease");
		}

		static UIHealthBar HealthBar(string name, Transform parent)
		{
			GameObject go = Obj(name, parent);
			// The bar's own nine-slice, 4 wide, alongside the bar's part slices.
			go.AddComponent<UINineSlice>().width = 4f;
			UIHealthBar b = go.AddComponent<UIHealthBar>();
			b.barDecoration = Obj("Decoration", go.transform);
			b.barBG = Add<UINineSlice>("BarBG", go.transform);
			b.barFill = Add<UINineSlice>("BarFill", go.transform);
			b.barFake = Add<UINineSlice>("BarFake", go.transform);
			b.barText = Text("BarText", go.transform);
			b.barLight = Add<SpriteRenderer>("BarLight", go.transform);
			b.barTextBG = Add<UIButton>("BarTextBG", go.transform);
			b.charIco = Add<SpriteRenderer>("CharIco", go.transform);
			return b;
		}

		// Page "RewardPage": what the battle paid and the continue button "btContinue" (unless an area made it before).
		static void AddRewardPage(World w)
		{
			// The search includes inactive children, so a hidden reward page made earlier also
			// stops a second one.
			if (w.UI.GetComponentInChildren<UIRewardPage>(true) != null)
			{
				return;
			}
			GameObject page = Obj("RewardPage", w.UIRoot);
			// Registered by name so w.Pages["RewardPage"] finds it, as the FightBoostPopup is
			// below.
			w.Pages[page.name] = page;
			UIRewardPage rp = page.AddComponent<UIRewardPage>();
			rp.tfExperience = Text("Experience", page.transform);
			rp.tfGold = Text("Gold", page.transform);
			rp.tfGems = Text("Gems", page.transform);
			Button("btContinue", page.transform, RewardContinuePos, page, "Signal_OnContinueRelease");
		}

		// Popup "FightBoostPopup": its animated panel ("AnimatedObj" with the open and close clips), the title, three
		// booster elements (buy buttons at BoostBuyPos) and the continue button.
		static void AddFightBoostPopup(World w)
		{
			GameObject popup = Obj("FightBoostPopup", w.UIRoot);
			w.Pages[popup.name] = popup;
			popup.AddComponent<UIPopup>();
			GameObject panel = Obj("AnimatedObj", popup.transform);
			// Anim makes "QuestMenuOpen@" the default clip; "QuestMenuClose@" is added beside it
			// without becoming the default.
			Animation a = Anim(panel, "QuestMenuOpen@", 0.3f);
			AnimationClip close = new AnimationClip();
			close.name = "QuestMenuClose@";
			close.length = 0.3f;
			a.AddClip(close, close.name);
			UIFightBoostPopup bp = popup.AddComponent<UIFightBoostPopup>();
			bp.tfTitle = Text("Title", panel.transform);
			// Three elements whose buy buttons all send the same handler to the popup; the button
			// passed along tells which one was pressed.
			bp.boostsElements = new UIFightBoostElement[3];
			for (int i = 0; i < 3; i++)
			{
				UIFightBoostElement e = Add<UIFightBoostElement>("Boost" + (i + 1), panel.transform);
				e.btBuy = Button("btBuy", e.transform, BoostBuyPos[i], popup, "Signal_OnBuyBoostRelease");
				e.equippedMark = Obj("Equipped", e.transform);
				e.tfCost = Text("Cost", e.transform);
				e.tfOwned = Text("Owned", e.transform);
				bp.boostsElements[i] = e;
			}
			// Continue sits on the animated panel, so it moves with the panel's open and close.
			Button("btContinue", panel.transform, BoostContinuePos, popup, "Signal_OnBtContinueRelease");
		}
	}
}
