/*
 * Handles the player's side of a quick-time fight. Awake caches the player's components from the
 * game manager and the QTE helpers from this object. OnInitBattle keeps the battle data. Each
 * handler sets the character's current move and then sends OnStartNewMove. A weak attack plays
 * swing sounds, and a failure applies damage and plays the hit animation and hurt sounds.
 */
using UnityEngine;

public class PlayerBlackWolfQteLogic : Logic
{
    protected Character characterComp;
    protected CharacterScriptedMovement charScriptedMovement;
    protected CharacterAnimator characterAnim;
    protected GameplaysManager gameplaysManager;
    protected CameraManager cameraManager;
    protected SpamBubblesCamera qteCamera;
    protected MinionFightDirector minionFightDirector;
    protected PlayerFightLogic playerFightLogic;
    protected InterpolatedTimeEffects interpTimeEffects;
    
    protected BattleData currentBattleData;
    public MoveData hitData;
    public MoveData playerWeakAttack;
    
    
    protected float hitUnfreezeTime = -1.0f;
    protected float attackUnFreezeTime = -1.0f;
    protected float stopBlockTime = -1.0f;

   void OnInitBattle( BattleData battleData)
    {
        currentBattleData = battleData;
    }    

    void OnWeakAttack()
    {
        characterComp.CurrentMove = playerWeakAttack;
        GameAudioManager.Instance.PlaySound("Player/swish0" , 1.0f);
        // With int arguments Random.Range excludes the maximum, so label is 0, 1 or 2, which picks
        // one of three strike sounds that play 0.15 s after the swish.
        int label = Random.Range(0, 3);
        GameAudioManager.Instance.PlaySoundDelayed("sword_strikes" + label, 0.15f);
        characterComp.SendMessage("OnStartNewMove");
    }

    void OnFailed(float damage)
    {
        // Damage is sent before the move switch, so health handlers run before OnStartNewMove
        // reacts to hitData.
        characterComp.SendMessage("OnHealthDamage", damage);
        characterComp.CurrentMove = hitData;
        characterComp.SendMessage("OnStartNewMove");
        UIIngamePage ingamePage = UIManager.Instance.ActivePage.GetComponent<UIIngamePage>();
        // The hit object is switched on first because an Animation component on an inactive object
        // does not play.
        ingamePage.HitAnimation.SetActive(true);
        Animation anim = ingamePage.HitAnimation.GetComponent<Animation>();
        anim.Play();
        GameAudioManager.Instance.PlaySound("player_hit2" , 1.0f);
        GameAudioManager.Instance.PlaySound("human_ouch3" , 1.0f);
    
    }

    void OnEnable()
    {
        // Unity calls Awake before OnEnable, so characterAnim is already cached when this runs.
        characterAnim.SendMessage("ForceStopFreeze");
    
    }

    void Awake()
    {
        characterGO =  GameManager.Instance.playerGO;
        playerFightLogic = characterGO.GetComponent<PlayerFightLogic>();
        characterComp = characterGO.GetComponent<Character>();
        characterAnim = characterGO.GetComponent<CharacterAnimator>();
        charScriptedMovement = characterGO.GetComponent<CharacterScriptedMovement>();
        gameplaysManager = GameplaysManager.Instance;
        minionFightDirector = this.gameObject.GetComponent<MinionFightDirector>();
        cameraManager = CameraManager.Instance;
        qteCamera = this.gameObject.GetComponent<SpamBubblesCamera>();
        interpTimeEffects = InterpolatedTimeEffects.Instance;
    }
}
