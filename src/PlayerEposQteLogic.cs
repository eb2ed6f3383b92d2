/*
 * Handles the player's side of the sequence through messages. OnInitBattle stores the battle data
 * and OnWeakAttack plays a swish and a delayed strike. OnFailed, sent by EposQteLogic with its
 * damage, hurts the player, starts the hit move and plays the on-screen hit animation.
 */
using UnityEngine;

public class PlayerEposQteLogic : Logic
{
	protected Character characterComp;

	protected CharacterAnimator characterAnim;

	protected CameraManager cameraManager;

	protected SpamBubblesCamera qteCamera;

	protected InterpolatedTimeEffects interpTimeEffects;

	protected BattleData currentBattleData;

	public MoveData hitData;

	public MoveData playerWeakAttack;

	private void OnInitBattle(BattleData battleData)
	{
		currentBattleData = battleData;
	}

	private void OnWeakAttack()
	{
		GameAudioManager.Instance.PlaySound("Player/swish0", 1f);
		int label = UnityEngine.Random.Range(0, 3);
		GameAudioManager.Instance.PlaySoundDelayed("sword_strikes" + label, 0.15f);
	}

	private void OnFailed(float damage)
	{
		// Damage comes first, and CurrentMove is set before OnStartNewMove so the hit move is the
		// one started.
		characterComp.SendMessage("OnHealthDamage", damage);
		characterComp.CurrentMove = hitData;
		characterComp.SendMessage("OnStartNewMove");
		UIIngamePage ingamePage = UIManager.Instance.ActivePage.GetComponent<UIIngamePage>();
		ingamePage.HitAnimation.SetActive(true);
		ingamePage.HitAnimation.GetComponent<Animation>().Play();
		GameAudioManager.Instance.PlaySound("player_hit2", 1f);
		GameAudioManager.Instance.PlaySound("human_ouch3", 1f);
	}

	private void OnEnable()
	{
		characterAnim.SendMessage("ForceStopFreeze");
	}

	private void Awake()
	{
		// Caches components from the global player object; only the camera comes from this object.
		characterGO = GameManager.Instance.playerGO;
		characterComp = characterGO.GetComponent<Character>();
		characterAnim = characterGO.GetComponent<CharacterAnimator>();
		cameraManager = CameraManager.Instance;
		qteCamera = base.gameObject.GetComponent<SpamBubblesCamera>();
		interpTimeEffects = InterpolatedTimeEffects.Instance;
	}
}
