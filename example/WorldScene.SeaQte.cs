using UnityEngine;
using static BeastQuest.Example.SceneKit;

namespace BeastQuest.Example
{
	// The sea minions' kill-QTEs, in Nanook battles of the Goblin Chief with two minions (BuildMinionBattle):
	// the pirates' (Tom jumps at the minion, time slows to a hundredth mid-air and a swipe is asked; the battle's camera
	// is KillQteCameraPirates) and the crabs' (the crab strikes, time slows to a tenth and a flying button on it is to tap).
	public static partial class WorldScene
	{
		public static BattleSetup PirateQteBattle;
		public static BattleSetup CrabQteBattle;

		static partial void AddSeaQte(World w)
		{
			PirateQteBattle = w.Level == "Nanook" ? BuildPirateQteBattle(w) : null;
			CrabQteBattle = w.Level == "Nanook" ? BuildCrabQteBattle(w) : null;
		}

		// Tom's jump (0.4 s, then its loop), the slash that ends it on the pirate and the fall when the pirate's blow hits.
		// Each minion: 0.4 s after Tom's take-off, under time slowed to a hundredth, a 1 s swipe window.
		static BattleSetup BuildPirateQteBattle(World w)
		{
			BattleSetup s = BuildMinionBattle(w, "PirateQteSpawner", new Vector3(-40f, 0f, 540f), MinionQte.Pirate);
			BattleData d = s.Data;
			GameObject battle = d.gameObject;
			Transform pos = d.positionsContainer.transform;
			Transform playerPos = d.slices[0].playerPosTr;
			Object.DestroyImmediate(battle.GetComponent<KillQteCamera>());	// the pirates' camera (it hears Tom's jump) instead
			KillQteCameraPirates cam = battle.AddComponent<KillQteCameraPirates>();
			cam.gameplayType = GameplaysManager.GameplayTypes.KillQTE;
			cam.enabled = false;

			PirateQteLogicPlayer pp = battle.AddComponent<PirateQteLogicPlayer>();
			pp.gameplayType = GameplaysManager.GameplayTypes.KillQTE;
			pp.enabled = false;
			pp.leftPos = pos.Find("QtePlayerLeftPos");
			pp.rightPos = pos.Find("QtePlayerRightPos");
			pp.leftPosOnlyRot = Turn("PirateQteTurnLeft", playerPos, d.minionLeftPos);
			pp.rightPosOnlyRot = Turn("PirateQteTurnRight", playerPos, d.minionRightPos);
			pp.jumpAttackData = Special("Tom_PirateJump", MoveData.MoveTypes.SpecialOne);
			pp.jumpAttackLoop = Special("Tom_PirateJumpLoop", MoveData.MoveTypes.SpecialOne);
			pp.jumpSuccessData = Special("Tom_PirateJumpSuccess", MoveData.MoveTypes.SpecialOne);
			pp.jumpFailedData = Special("Tom_PirateJumpFailed", MoveData.MoveTypes.SpecialOne);
			Animator a = w.Player.GetComponent<Animator>();
			a.AddClip("Tom_PirateJump", 0.4f, false, FightEv("OnPirateJumpLoop", 0.4f));
			a.AddClip("Tom_PirateJumpLoop", 1f, true);
			a.AddClip("Tom_PirateJumpSuccess", 0.6f, false, FightEv("OnSpecialOneFinished", 0.6f));
			a.AddClip("Tom_PirateJumpFailed", 0.6f, false, FightEv("OnSpecialOneFinished", 0.6f));

			Transform killCam = pos.Find("KillCam");
			foreach (GameObject m in new[] { d.minionLeft, d.minionRight })
			{
				SeaMinionQte<PirateQteLogic>(m, "PirateQteStrike", 0.4f, 0.01f, killCam);
			}
			return s;
		}

		// Tom's place in the fight, turned to a minion (he faces it before his jump).
		static Transform Turn(string name, Transform playerPos, Transform minionPos)
		{
			Transform t = Obj(name, playerPos).transform;
			t.localPosition = Vector3.zero;
			t.rotation = Quaternion.LookRotation(minionPos.position - playerPos.position);
			return t;
		}

		// Each crab minion: 0.5 s after its strike starts, under time slowed to a tenth, a 1 s window whose button shows
		// on the crab 0.4 s in; tapped, Tom's blow (from the left minion's side right to left, else left to right) kills it.
		static BattleSetup BuildCrabQteBattle(World w)
		{
			BattleSetup s = BuildMinionBattle(w, "CrabQteSpawner", new Vector3(-40f, 0f, 580f), MinionQte.Crab);
			BattleData d = s.Data;
			Transform pos = d.positionsContainer.transform;
			PlayerFightLogic f = w.Player.GetComponent<PlayerFightLogic>();
			PlayerCrabQteLogic pc = d.gameObject.AddComponent<PlayerCrabQteLogic>();
			pc.gameplayType = GameplaysManager.GameplayTypes.KillQTE;
			pc.enabled = false;
			pc.hitData = f.centerCenterHitData;
			pc.leftPos = pos.Find("QtePlayerLeftPos");
			pc.rightPos = pos.Find("QtePlayerRightPos");
			pc.playerLeftAttackData = f.attackRightToLeftData;
			pc.playerRightAttackData = f.attackLeftToRightData;

			Transform killCam = pos.Find("KillCam");
			foreach (GameObject m in new[] { d.minionLeft, d.minionRight })
			{
				CrabQteLogic cq = SeaMinionQte<CrabQteLogic>(m, "CrabQteStrike", 0.5f, 0.1f, killCam);
				cq.killCamFinishTr = cq.killCamFailedTr = killCam;
				cq.finishEasingType = CameraManager.EasingTypes.Lerp;
				cq.finishEasingDuration = 0.3f;
			}
			return s;
		}

		// A sea minion's kill-QTE logic: its strike, the window (1 s) startDelay after it under time slowed by slowTime,
		// the camera easing to killCam.
		static T SeaMinionQte<T>(GameObject m, string strike, float startDelay, float slowTime, Transform killCam) where T : MinionKillQteLogic
		{
			T q = m.AddComponent<T>();
			q.gameplayType = GameplaysManager.GameplayTypes.KillQTE;
			q.enabled = false;
			q.minionQteAttack = MinionAttack(strike, "MinionQteAttack");
			q.minionQteDeath = Special("MinionQteDeath", MoveData.MoveTypes.SpecialOne);
			q.miniGameStartDelay = startDelay;
			q.miniGameDuration = 1f;
			q.slowTimeFactor = slowTime;
			q.killCamTr = killCam;
			q.easingType = CameraManager.EasingTypes.Lerp;
			q.easingDuration = 0.3f;
			return q;
		}
	}
}
