using UnityEngine;
using static BeastQuest.Example.SceneKit;

namespace BeastQuest.Example
{
	// The Eternal Knights' kill-QTE (in Nanook, a Goblin Chief battle built by BuildMinionBattle whose two minions take
	// it): 0.5 s after the QTE starts, time slowed to a tenth, a swipe window of 1 s: the swipe asked makes Tom
	// duck the knight's blow; 0.5 s later a second swipe (one of three): Tom's blow kills it. The first
	// missed, the knight's blow hurts Tom; the second missed, Tom steps back unhurt and the knight lives.
	public static partial class WorldScene
	{
		public static readonly Vector3 EternalQtePos = new Vector3(-40f, 0f, 500f);

		public static BattleSetup EternalQteBattle;

		static partial void AddEternalQte(World w)
		{
			EternalQteBattle = w.Level == "Nanook" ? BuildEternalQteBattle(w) : null;
		}

		static BattleSetup BuildEternalQteBattle(World w)
		{
			BattleSetup s = BuildMinionBattle(w, "EternalQteSpawner", EternalQtePos, MinionQte.Eternal);
			BattleData d = s.Data;
			GameObject battle = d.gameObject;
			Transform pos = d.positionsContainer.transform;
			Transform killCam = pos.Find("KillCam");
			Animator a = w.Player.GetComponent<Animator>();	// Tom's duck under the knight's blow and his step back
			a.AddClip("EternalDuck", 0.4f, false, FightEv("OnSpecialOneFinished", 0.4f));
			a.AddClip("EternalDuckReturn", 0.3f, false, FightEv("OnSpecialOneFinished", 0.3f));
			bool active = battle.activeSelf;
			battle.SetActive(false);	// the player logic's Awake/OnEnable read what is set below
			PlayerFightLogic f = w.Player.GetComponent<PlayerFightLogic>();
			PlayerEternalQteLogic pe = battle.AddComponent<PlayerEternalQteLogic>();
			pe.gameplayType = GameplaysManager.GameplayTypes.KillQTE;
			pe.enabled = false;
			pe.hitData = Hit("Tom_EternalQteHit", PlayerFightLogic.HitDirections.CenterCenter, PlayerFightLogic.HitTypes.Normal, "Hit", "Hit_Return");
			pe.playerLeftDuckData = pe.playerRightDuckData = Special("Tom_EternalDuck", MoveData.MoveTypes.SpecialOne);
			((SpecialMoveData)pe.playerLeftDuckData).animName = "EternalDuck";
			pe.playerLeftReturnData = pe.playerRightReturnData = Special("Tom_EternalDuckReturn", MoveData.MoveTypes.SpecialOne);
			((SpecialMoveData)pe.playerLeftReturnData).animName = "EternalDuckReturn";
			pe.playerLeftAttackData = f.attackRightToLeftData;
			pe.playerRightAttackData = f.attackLeftToRightData;
			pe.leftPos = pos.Find("QtePlayerLeftPos");
			pe.rightPos = pos.Find("QtePlayerRightPos");
			pe.fightCameraSource = Obj("EternalFightCamSource", d.slices[0].playerPosTr).transform;
			pe.fightCameraSource.localPosition = new Vector3(0f, 2f, -3f);
			pe.fightCameraTarget = Obj("EternalFightCamTarget", d.slices[0].beastPosTr).transform;
			pe.fightCameraTarget.localPosition = new Vector3(0f, 1.5f, 0f);
			AttackMoveData strike = MinionAttack("EternalQteStrike", "MinionQteAttack");
			SpecialMoveData death = Special("MinionQteDeath", MoveData.MoveTypes.SpecialOne);
			foreach (GameObject m in new[] { d.minionLeft, d.minionRight })
			{
				EternalQteLogic eq = m.AddComponent<EternalQteLogic>();
				eq.gameplayType = GameplaysManager.GameplayTypes.KillQTE;
				eq.enabled = false;
				eq.minionQteAttack = strike;
				eq.minionQteDeath = death;
				eq.miniGameStartDelay = 0.5f;
				eq.miniGameDuration = 1f;
				eq.slowTimeFactor = 0.1f;
				eq.killCamTr = eq.killCamSecondTr = eq.killCamFinishTr = eq.killCamFailedTr = killCam;
				eq.easingType = eq.secondEasingType = eq.finishEasingType = CameraManager.EasingTypes.Lerp;
				eq.easingDuration = eq.secondEasingDuration = eq.finishEasingDuration = 0.3f;
			}
			battle.SetActive(active);
			return s;
		}
	}
}
