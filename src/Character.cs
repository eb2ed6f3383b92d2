/*
 * Holds the combat state of one fighter, player or enemy: health, shield, stun energy, the current
 * move and hit, and the timing of death and revival. Other objects drive it mostly through its
 * private On… handlers, which can only be reached by name, as with Unity's SendMessage. Those
 * handlers change the values, refresh the HUD or the active UI page, and forward animation
 * triggers to the CharacterAnimator on the same object, which also answers every animation-state
 * query. Awake must run first: it caches the animator and the GameplaysManager, and it sorts the
 * object into beast, minion or left minion by its transform name. Each frame, Update either plays
 * out a dead enemy's death effect and deactivation, or snaps the fighter to the current slice's
 * anchor.
 */
using UnityEngine;

public class Character : MonoBehaviour
{
    protected CharacterAnimator charAnimator;
    protected GameplaysManager gameplaysManager;

    /// <summary>
    /// CurrentMove assigns the move here and also casts it into exactly one of the three typed
    /// fields below. The other typed fields keep their previous values unless the move is set to
    /// null.
    /// </summary>
    protected MoveData currentMove;
    protected AttackMoveData currentAttackMove;
    protected DefenseMoveData currentDefenseMove;
    protected SpecialMoveData currentSpecialMove;
    /// <summary>
    /// Kept apart from currentSpecialMove. The CurrentMove setter never touches it, not even when
    /// the move is set to null.
    /// </summary>
    protected SpecialMoveData currentLayerOneSpecialMove;
    protected HitData currentHitData;

    /// <summary>
    /// Makes sure the death effect in Update is spawned once per death. The IsDead setter and
    /// OnInitBattle reset it.
    /// </summary>
    protected bool deadFxShown=false;

    public StunAnimData stunAnimData;
    public GenericAnimData beingBlockedData;
    protected GenericAnimData idleData;

    protected UIPage activePage;


    /// <summary>
    /// hp and hpMax are written through SetHp, which clamps hp into 0..hpMax. The one exception is
    /// the QTE rescue in OnHealthDamage.
    /// </summary>
    private int hp;
    private int hpMax;
    /// <summary>
    /// Stays 0 until OnResetStunEnergy runs, and OnStunRestore caps stunEnergy at this value.
    /// </summary>
    protected float maxStunEnergy = 0.0f;
    protected float stunEnergy;
    protected int shieldEnergy;
    protected int maxShieldEnergy;

    protected bool isBeast = false;
    protected bool isStunned = false;
    protected bool lastAttackIsCombo = false;

    protected bool willBeStunned = false;

    public float deadDelay = 3.0f;
    [HideInInspector]
    protected float deadTime = -1.0f;

    public bool hasDeadFx = true;
    public Vector3 deadFxOffset = Vector3.zero;

    protected BattleData currentBattleData;

    /// <summary>
    /// Set in Awake from the transform name. A minion takes its BattleData from its parent instead
    /// of from OnInitBattle.
    /// </summary>
    protected bool isMinion;
    protected bool isLeftMinion;

    protected bool isDead;

    public bool updateTransform = true;

    public Transform rootTr;

    public ID id = ID.Undefined;

    /// <summary>
    /// -1 until the first OnRevive stamps the master clock time.
    /// </summary>
    protected float reviveTime = -1.0f;

    /// <summary>
    /// -1 by default. The IsDead setter reads the player's value, and any value above 0 counts as a
    /// power finish.
    /// </summary>
    protected int powerChargeLevel = -1;

    public int PowerChargeLevel
    {
        get
        {
            return powerChargeLevel;
        }
        set
        {
            powerChargeLevel = value;
        }
    }

    public enum EvadeDirections
    {
        Left,
        Right,
        Center,
        LeftOrRight,
        None
    };

    public enum ID : int
    {
        Undefined,
        Tom,
        Elena,
        Nanook,
        BlackWolf,
        RunicWolf,
        HungryWolf,
        IceMarauder,
        GoblinChief,
        IceMarauderRanger,
        FishPirate,
        FishPirateCaptain,
        Crab,
        CrabBoss,
        Sepron,
        FishCorsair,
        Epos,
        HellHound,
        HellHoundBoss,
        EternalKnight,
        EternalKnightBoss,
        DailyRunicWolf,
        DailyMarauderRanger,
        DailyFishPirate,
        DailyCorsair,
        VampireBat,
        Mosquito,
        BlueMosquito,
        FlameBat,

        IceGolem,
        DailyIceGolem,
        DailyHellHound,

        EternalHunter,
        DailyEternalHunter

    }
    public float DeadTime
    {
        get
        {
            return deadTime;
        }
    }
    /// <summary>
    /// Looks the name up from id, so Daily variants share their base name. Bosses get the bare
    /// name. Other fighters get " Lv " plus 1 to 5 for easy to hell, so a RunicWolf on medium reads
    /// "&lt;localized name&gt; Lv 2". A difficulty outside those five leaves the text ending in "Lv
    /// ". currentBattleData must already be set.
    /// </summary>
    public string CharacterName
    {
        get
        {
            string diffText = string.Empty;
            switch (currentBattleData.Difficulty)
            {
                case MonsterSpawner.SpawnDifficulty.easy:
                    diffText = "1";
                    break;
                case MonsterSpawner.SpawnDifficulty.medium:
                    diffText = "2";
                    break;
                case MonsterSpawner.SpawnDifficulty.hard:
                    diffText = "3";
                    break;
                case MonsterSpawner.SpawnDifficulty.nightmare:
                    diffText = "4";
                    break;
                case MonsterSpawner.SpawnDifficulty.hell:
                    diffText = "5";
                    break;
            }

			string nameStr = GetNameFromID(id);
			
            if (isBoss)
            {
				return nameStr;
            }
            else
            {
                return nameStr + " Lv " + diffText;
            }
        }
    }
    public bool isBoss
    {
        get
        {
            // A fixed list of IDs. Bosses skip the level suffix in CharacterName and the
            // lesser-mob achievements in the IsDead setter.
            return id == ID.Nanook || id == ID.GoblinChief || id == ID.BlackWolf || id == ID.Sepron || id == ID.CrabBoss
                || id == ID.FishPirateCaptain || id == ID.Epos || id == ID.EternalKnightBoss || id == ID.HellHoundBoss;
        }
    }
    public bool IsMinion
    {
        get
        {
            return isMinion;
        }
    }
    public bool IsLeftMinion
    {
        get
        {
            return isLeftMinion;
        }
    }
    public static int GetBehaviourID()
    {
        return -922682877;
    }
    public bool LastAttackIsCombo
    {
        get
        {
            return lastAttackIsCombo;
        }
        set
        {
            lastAttackIsCombo = value;
        }
    }
    public bool IsBeast
    {
        get
        {
            return isBeast;
        }
    }
    public BattleData CurrentBattleData
    {
        get
        {
            return currentBattleData;
        }
    }
    public bool IsDead
    {
        get
        {
            return isDead;
        }
        // The side effects run only when a beast is marked dead while the player is still alive.
        // Otherwise only the flag changes and deadTime stays as it was, so Update never
        // deactivates such a beast unless an earlier death left a positive deadTime.
        set
        {
            if (value && isBeast)
            {
                if (!WorldGame.Instance.Player.GetComponent<Character>().IsDead)
                {
                    QuestManager.Instance.Notify("KilledEnemy", id);

                    // A FishPirate kill also reports the pirate sword as collected, on top of the
                    // kill.
                    if (id == ID.FishPirate)
                        QuestManager.Instance.Notify("CollectItem", Item.ItemID.PirateSword);

                    //Achievements stuff
                    if (!isBoss)
                    {
                        AchievementsManager.Instance.AddStep("KillLesserMobs", 1);

                        // Reads the player's charge level, not this beast's, so a kill made while
                        // the player is charged counts as a fatality.
                        if (WorldGame.Instance.PlayerChar.PowerChargeLevel > 0)
                        {
                            AchievementsManager.Instance.AddStep("Fatality", 1);
                            QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.PowerFinishAnyLevel);
                        }
                    }
                    // Starts the clock that Update uses to time the death effect and deactivation.
                    deadTime = TimeManager.Instance.MasterSource.TotalTime;

                    deadFxShown = false;
                }
            }
            isDead = value;
        }
    }



    public bool IsAttacking
    {
        get
        {
            // Covers the whole attack cycle, from charge through the strike to the return.
            // IsAttackingReady leaves out the return phase.
            return (charAnimator.IsAttackAnim() || charAnimator.IsAttackReturnAnim() || charAnimator.IsAttackChargeAnim());
        }
    }
    public bool IsAttackingReady
    {
        get
        {
            return (charAnimator.IsAttackAnim() || charAnimator.IsAttackChargeAnim());
        }
    }
    public bool IsAttackingOnly
    {
        get
        {
            return (charAnimator.IsAttackAnim());
        }
    }
    public bool IsAttackingCharge
    {
        get
        {
            return (charAnimator.IsAttackChargeAnim());
        }
    }
    public bool IsAttackingReturn
    {
        get
        {
            return (charAnimator.IsAttackReturnAnim());
        }
    }
    public bool IsStunned
    {
        get
        {
            return isStunned;
        }
    }
    public bool WillBeStunned
    {
        get
        {
            return willBeStunned;
        }
        set
        {
            willBeStunned = value;
        }
    }
    public int ShieldEnergy
    {
        get
        {
            return shieldEnergy;
        }
    }
    public float ReviveTime
    {
        get { return reviveTime; }
    }
    public MoveData CurrentMove
    {
        get
        {
            return currentMove;
        }
        // A non-null move must be an AttackMoveData, a DefenseMoveData or a SpecialMoveData; any
        // other subtype makes the final cast throw InvalidCastException.
        set
        {
            currentMove = value;

            // Null clears all three typed moves but leaves currentLayerOneSpecialMove as it is.
            if (currentMove == null)
            {
                currentAttackMove = null;
                currentDefenseMove = null;
                currentSpecialMove = null;
                return;
            }
            if (currentMove is AttackMoveData)
                currentAttackMove = (AttackMoveData)currentMove;
            else if (currentMove is DefenseMoveData)
                currentDefenseMove = (DefenseMoveData)currentMove;
            else
                currentSpecialMove = (SpecialMoveData)currentMove;
        }
    }
    public SpecialMoveData CurrentLayerOneSpecialMove
    {
        get { return currentLayerOneSpecialMove; }
        set { currentLayerOneSpecialMove = value; }
    }
    public AttackMoveData CurrentAttackMove
    {
        get { return currentAttackMove; }
    }
    public DefenseMoveData CurrentDefenseMove
    {
        get { return currentDefenseMove; }
    }
    public SpecialMoveData CurrentSpecialMove
    {
        get { return currentSpecialMove; }
    }
    public HitData CurrentHitData
    {
        get { return currentHitData; }
        set { currentHitData = value; }
    }

    public GenericAnimData CurrentIdleData
    {
        get { return idleData; }
        set { idleData = value; }
    }
    public EvadeDirections EvadingDir
    {
        get
        {
            // Goes by CurrentDefenseMove, which is not cleared when an attack or special move
            // replaces it. After a defense move it can still report that move's direction until
            // CurrentMove is set to null.
            if (CurrentDefenseMove == null)
                return EvadeDirections.None;
            return CurrentDefenseMove.evadeDir;
        }
    }
    //---- ANIMATOR ------
    public bool IsEvading()
    {
        return charAnimator.IsEvadeAnim();
    }
    public bool IsEvadingMax()
    {
        return charAnimator.IsEvadeAnimAroundMax();
    }
    public bool IsHitDuringEvading()
    {
        return charAnimator.IsHitDuringEvading();
    }
    public bool IsHitStart()
    {
        return charAnimator.IsHitStart();
    }
    public bool IsHitHeavy()
    {
        return charAnimator.IsHitHeavy();
    }

    public bool IsEvadingStrict()
    {
        return charAnimator.IsEvadingStrict();
    }

    public bool IsBlocking()
    {
        return charAnimator.IsBlockingAnim();
    }
    public bool IsBlockingLoop()
    {
        return charAnimator.IsBlockingLoop();
    }
    public bool IsBeingBlocked
    {
        get
        {
            return charAnimator.IsBeingBlockedAnim();
        }
    }
    public bool IsIdle()
    {
        return charAnimator.IsIdle();
    }

    public bool IsNearIdle(float toleranceForEvadeEnd)
    {
        return charAnimator.IsNearIdle(toleranceForEvadeEnd);
    }

    public bool IsShieldBroken()
    {
        // Counts zero and any negative value as broken. OnSetShieldEnergy stores values as given,
        // so they can go negative there.
        return shieldEnergy <= 0;
    }

    public float GetShieldPercent()
    {
        // Float division, so a maxShieldEnergy of 0 gives infinity or NaN instead of an exception.
        // For example, 30 of 120 gives 25.
        return (shieldEnergy * 100f) / maxShieldEnergy;
    }

    public bool WeakToFire()
    {
        // HungryWolf is in both this list and WeakToIce.
        if (id == ID.IceMarauder || id == ID.HungryWolf || id == ID.Nanook || id == ID.BlackWolf || id == ID.GoblinChief || id == ID.Crab || id == ID.CrabBoss)
            return true;

        return false;
    }

    public bool WeakToIce()
    {
        if (id == ID.HungryWolf || id == ID.FishPirate || id == ID.FishPirateCaptain || id == ID.FishCorsair ||
            id == ID.DailyCorsair || id == ID.DailyFishPirate || id == ID.Sepron || id == ID.HellHound || id == ID.Epos
            || id == ID.DailyHellHound)
            return true;

        return false;
    }
    //------HP------

    public Vector3 GetRuneFxOffset()
    {
        // IDs that are not listed, such as the player characters and the bats, get Vector3.zero.
        // Several families share one vector, for example wolves and hellhounds.
        Vector3 offset = Vector3.zero;

        switch (id)
        {
            case ID.BlackWolf:
            case ID.RunicWolf:
            case ID.HungryWolf:
            case ID.DailyRunicWolf:
                offset = new Vector3(-2, 0.11f, 0);
                break;

            case ID.IceMarauder:
            case ID.GoblinChief:
            case ID.IceMarauderRanger:
            case ID.DailyMarauderRanger:   
                offset = new Vector3(-0.537f, 0.044f, 0.3f);
                break;

            case ID.Nanook:
                offset = new Vector3(0.118f, 2.54f, 1.35f);
                break;

            case ID.IceGolem:
            case ID.DailyIceGolem:   
                offset = new Vector3(-0.156f, 0.0666f, 0.886f);
                break;

            case ID.FishPirate:
            case ID.FishPirateCaptain:
            case ID.FishCorsair:
            case ID.DailyFishPirate:
            case ID.DailyCorsair:
                offset = new Vector3(0.084f, 1.281f, 0.215f);
                break;

            case ID.Crab:
            case ID.CrabBoss:
                offset = new Vector3(0.032f, 1.061f, 0.786f);
                break;

            case ID.Sepron:
                offset = new Vector3(0.103f, -2.5f, 2.511f);
                break;

            case ID.EternalKnight:
            case ID.EternalKnightBoss:
            case ID.EternalHunter:
            case ID.DailyEternalHunter:
                offset = new Vector3(0.084f, 1.281f, 0.215f);
                break;

            case ID.HellHound:
            case ID.HellHoundBoss:
            case ID.DailyHellHound:
                offset = new Vector3(-2, 0.11f, 0);
                break;

            case ID.Epos:
                offset = new Vector3(-2.68f, -1.41f, 0);
                break;
        }
        return offset;
    }
    public static string GetNameFromID(ID eID)
    {
        // Daily variants resolve to their base ID's locale key, so both show the same name. Every
        // other ID uses its own enum name as the key.
        if (eID == ID.RunicWolf || eID == ID.DailyRunicWolf)
            return LocalizationsManager.GetLocaleString(ID.RunicWolf.ToString());

        if (eID == ID.IceMarauderRanger || eID == ID.DailyMarauderRanger)
            return LocalizationsManager.GetLocaleString(ID.IceMarauderRanger.ToString());

        if (eID == ID.FishPirate || eID == ID.DailyFishPirate)
            return LocalizationsManager.GetLocaleString(ID.FishPirate.ToString());

        if (eID == ID.FishCorsair || eID == ID.DailyCorsair)
            return LocalizationsManager.GetLocaleString(ID.FishCorsair.ToString());

        if (eID == ID.IceGolem || eID == ID.DailyIceGolem)
            return LocalizationsManager.GetLocaleString(ID.IceGolem.ToString());

        if (eID == ID.HellHound || eID == ID.DailyHellHound)
            return LocalizationsManager.GetLocaleString(ID.HellHound.ToString());

        if (eID == ID.EternalKnight)
            return LocalizationsManager.GetLocaleString(ID.EternalKnight.ToString());

        if (eID == ID.EternalHunter || eID == ID.DailyEternalHunter)
            return LocalizationsManager.GetLocaleString(ID.EternalHunter.ToString());

        return LocalizationsManager.GetLocaleString(eID.ToString());
    }

    /// <summary>
    /// Same mapping as GetNameFromID, but always read from the "en" locale, whatever the current
    /// language is.
    /// </summary>
    public static string GetNameFromIDForOmniata(ID eID)
    {
        if (eID == ID.RunicWolf || eID == ID.DailyRunicWolf)
            return LocalizationsManager.GetLocaleStringWithLocale("en", ID.RunicWolf.ToString());

        if (eID == ID.IceMarauderRanger || eID == ID.DailyMarauderRanger)
            return LocalizationsManager.GetLocaleStringWithLocale("en", ID.IceMarauderRanger.ToString());

        if (eID == ID.FishPirate || eID == ID.DailyFishPirate)
            return LocalizationsManager.GetLocaleStringWithLocale("en", ID.FishPirate.ToString());

        if (eID == ID.FishCorsair || eID == ID.DailyCorsair)
            return LocalizationsManager.GetLocaleStringWithLocale("en", ID.FishCorsair.ToString());

        if (eID == ID.IceGolem || eID == ID.DailyIceGolem)
            return LocalizationsManager.GetLocaleStringWithLocale("en", ID.IceGolem.ToString());

        if (eID == ID.HellHound || eID == ID.DailyHellHound)
            return LocalizationsManager.GetLocaleStringWithLocale("en", ID.HellHound.ToString());

        if (eID == ID.EternalHunter || eID == ID.DailyEternalHunter)
            return LocalizationsManager.GetLocaleStringWithLocale("en", ID.EternalHunter.ToString());

        return LocalizationsManager.GetLocaleStringWithLocale("en", eID.ToString());
    }

    public int Hp
    {
        get
        {
            return hp;
        }
    }
    public int HpMax
    {
        get
        {
            return hpMax;
        }
    }
    public void SetHp(int iHp, int iHpMax)
    {
        // Clamps to 0..iHpMax before hpMax itself is replaced, so the new max applies at once. For
        // example, SetHp(250, 200) stores 200.
        hp = Mathf.Clamp(iHp, 0, iHpMax);
        hpMax = iHpMax;

        // Only for the player, while alive and with the battle HUD shown. It fires below 35% of
        // max after truncation: with max 200 the cutoff is 70, so hp 69 shows the potion tutorial.
        if (WorldGame.Instance != null && WorldGame.Instance.BattleHUD.gameObject.activeSelf && hp > 0
            && TutorialsManager.Instance != null && !isBeast && hp < (int)(iHpMax * 0.35f))
        {
            TutorialsManager.Instance.ShowTutorialDelayed("Potion_Tutorial", 1.5f);
        }

        // Damage UI on Battle HUD as well..
        if (WorldGame.Instance != null)
        {
            if (WorldGame.Instance.BattleHUD != null && WorldGame.Instance.BattleHUD.gameObject.activeSelf)
            {
                // Re-reads the active page on each call because the page can change between calls.
                // DontRequireReceiver keeps pages without UpdateHealthBars silent.
                activePage = Manager<UIManager>.Get().ActivePage;
                if (activePage != null) activePage.SendMessage("UpdateHealthBars", this, SendMessageOptions.DontRequireReceiver);
            }

            // top status bar
            if (WorldGame.Instance.HUD.gameObject.activeSelf)
            {
                WorldGame.Instance.HUD.TopStatusBar.RefreshData();
            }
        }
    }

    public void OnRestoreHealth()
    {
        // Refills to the current max without changing the max.
        SetHp(hpMax, hpMax);
    }

    private void OnResetHealth(int newMaxHealth)
    {
        SetHp(newMaxHealth, newMaxHealth);
    }

    private void OnResetHealthOnlyMax(int newMaxHealth)
    {
        // Keeps the current hp and changes only the max, so SetHp clamps hp down if the new max is
        // lower.
        SetHp(hp, newMaxHealth);
    }

    private void OnHeal(int amount)
    {
        // Goes through SetHp, so healing never goes above hpMax. The popup still shows the full
        // amount requested.
        SetHp(hp + amount, hpMax);

        Vector3 fxPosition = transform.position;

        // Outside the open world, the effect is moved 0.3 units along the player's forward
        // direction from this fighter's own position.
        if (gameplaysManager.currentGameplayType != GameplaysManager.GameplayTypes.OpenWorld)
            fxPosition = transform.position + WorldGame.Instance.PlayerTransform.forward * 0.3f;

        EffectsManager.Instance.AddHealText(fxPosition, "+" + amount + " " + LocalizationsManager.GetLocaleString("hp_short"));
        EffectsManager.Instance.AddHealEffect(fxPosition, this.transform);
    }
	
	public void OnForceHealthTo(int value)
	{
		SetHp(value, hpMax);
		// Unlike the other health setters, this one writes the player data to storage straight
		// away.
		DataManager.SavePlayerData();
	}

    //------SHIELD------

    public void OnSetShieldEnergy(int shieldValue, int maxShieldValue)
    {
        // Stores both values as given, with no clamping, and does not check that the value is at
        // or below the max.
        shieldEnergy = shieldValue;

        maxShieldEnergy = maxShieldValue;

        if (UIManager.Instance != null &&
            Manager<UIManager>.Get().ActivePageName.Equals("IngamePage"))
        {
            // The page refresh only happens while the in-game page is active. The shield button on
            // the HUD is refreshed separately below.
            Manager<UIManager>.Get().ActivePage.SendMessage("UpdateShieldUI", SendMessageOptions.DontRequireReceiver);
        }

        if (WorldGame.Instance.HUD != null &&
            WorldGame.Instance.gameObject.activeSelf)
        {
            WorldGame.Instance.HUD.shieldButton.UpdateShieldUI();
        }
    }

    private void OnResetShieldEnergy(int newShieldEnergy)
    {
        maxShieldEnergy = newShieldEnergy;
        // Fills the shield to the new maximum.
        shieldEnergy = maxShieldEnergy;

        if (UIManager.Instance != null &&
            Manager<UIManager>.Get().ActivePageName.Equals("IngamePage"))
        {
            Manager<UIManager>.Get().ActivePage.SendMessage("UpdateShieldUI", SendMessageOptions.DontRequireReceiver);
        }

        if (WorldGame.Instance.HUD != null &&
            WorldGame.Instance.gameObject.activeSelf)
        {
            WorldGame.Instance.HUD.shieldButton.UpdateShieldUI();
        }
    }

    private void OnResetShieldEnergyOnlyMax(int newShieldEnergy)
    {
        maxShieldEnergy = newShieldEnergy;

        if (UIManager.Instance != null &&
            Manager<UIManager>.Get().ActivePageName.Equals("IngamePage"))
        {
            // Unlike OnSetShieldEnergy, this call has no DontRequireReceiver option, so Unity logs
            // an error if the page has no UpdateShieldUI receiver.
            Manager<UIManager>.Get().ActivePage.SendMessage("UpdateShieldUI");
        }

        if (WorldGame.Instance.HUD != null &&
            WorldGame.Instance.gameObject.activeSelf)
        {
            WorldGame.Instance.HUD.shieldButton.UpdateShieldUI();
        }
    }

    private void OnResetStunEnergy(float newStunEnergy)
    {
        // Fills stun energy to the new max and clears both stun flags, so the fighter starts fresh
        // and unstunned.
        maxStunEnergy = newStunEnergy;
        stunEnergy = newStunEnergy;

        willBeStunned = false;
        isStunned = false;
    }

    //------MOVE------
    private void OnStopBlockingChar()
    {
        charAnimator.SendMessage("OnStartBlockReturnAnim");
    }

    private void OnStopEvading()
    {
        charAnimator.SendMessage("OnStartEvadeReturnAnim");
    }
    
    private void OnStartNewMove()
    {
        // currentMove must already be set through CurrentMove, because Attack reads the typed
        // currentAttackMove that the setter fills.
        switch (currentMove.moveType)
        {
            case MoveData.MoveTypes.Attack:
                // A charged attack starts its charge animation without a crossfade. An attack with
                // no charge animation crossfades straight into the strike.
                if (currentAttackMove.chargeAnim != string.Empty)
                {
                    charAnimator.MustCrossFade = false;
                    charAnimator.SendMessage("OnStartChargeAnim");
                }
                else
                {
                    charAnimator.MustCrossFade = true;
                    charAnimator.SendMessage("OnStartAttackAnim");
                }
                break;
            case MoveData.MoveTypes.Block:
                charAnimator.SendMessage("OnStartBlockAnim");
                break;
            case MoveData.MoveTypes.Evade:
                charAnimator.SendMessage("OnStartEvadeAnim");
                break;
            // Taunt, Other and SpecialOne all trigger the same SpecialOne animation message.
            case MoveData.MoveTypes.Taunt:
                charAnimator.SendMessage("OnSpecialOne");
                break;
            case MoveData.MoveTypes.Other:
                charAnimator.SendMessage("OnSpecialOne");
                break;
            case MoveData.MoveTypes.SpecialOne:
                charAnimator.SendMessage("OnSpecialOne");
                break;
            case MoveData.MoveTypes.SpecialTwo:
                charAnimator.SendMessage("OnSpecialTwo");
                break;
            case MoveData.MoveTypes.SpecialThree:
                charAnimator.SendMessage("OnSpecialThree");
                break;
        }

        if (currentMove.customSoundName != string.Empty)
        {
            // A delay of zero or less plays the sound at once. Any positive delay schedules it
            // instead. The second sound follows the same rule on its own fields.
            if (currentMove.customSoundDelay <= 0.0f)
                GameAudioManager.Instance.PlaySound(currentMove.customSoundName, currentMove.customSoundVolume);
            else
                GameAudioManager.Instance.PlaySoundDelayed(currentMove.customSoundName, currentMove.customSoundVolume, currentMove.customSoundDelay);
        }
        if (currentMove.customSoundNameTwo != string.Empty)
        {
            if (currentMove.customSoundDelayTwo <= 0.0f)
                GameAudioManager.Instance.PlaySound(currentMove.customSoundNameTwo, currentMove.customSoundVolumeTwo);
            else
                GameAudioManager.Instance.PlaySoundDelayed(currentMove.customSoundNameTwo, currentMove.customSoundVolumeTwo, currentMove.customSoundDelayTwo);
        }

        // Only a main beast tells its BattleData about a new move. Minions and the player never
        // do.
        if (IsBeast && currentBattleData != null && !IsMinion)
        {
            currentBattleData.SendMessage("OnNotifyBeastNewMove", currentMove, SendMessageOptions.DontRequireReceiver);
        }
    }

    //------DAMAGE------

    private void OnHealthDamage(int damage)
    {
        // No damage of any kind is applied during a tutorial.
        if (TutorialsManager.Instance.InTutorial)
            return;

        if (isBeast == false)
        {
            if (damage > 0)
                EffectsManager.Instance.AddDamageText(this.transform.position, damage * -1, false, true);

            gameplaysManager.SendMessage("OnAddPlayerDamage", damage);

            // With tempCannotDie set, any hit is ignored once hp is under 15, and so is any hit
            // that would be lethal. For example, hp 20 and damage 25 become damage 0, while hp 40
            // and damage 25 leave hp at 15.
            if (currentBattleData.tempCannotDie)
            {
                if (hp < 15 || damage >= hp)
                    damage = 0;
            }
        }

        // Negative damage raises hp, but SetHp still keeps it within 0..hpMax.
        SetHp(hp - damage, hpMax);

        //qte
        if (isBeast && currentBattleData.OnCheckHealthChange(hp, hpMax))
        {
            if (hp <= 0)
                hp = 10;
        }

        if (hp <= 0)
        {
            // A beast at zero hp ends the current slice through its BattleData instead of being
            // marked dead here. The player goes through the IsDead setter, which only sets the
            // flag for a non-beast.
            if (isBeast)
            {
                currentBattleData.SendMessage("OnSliceEnd");
            }
            else
            {
                IsDead = true;
                gameplaysManager.SendMessage("OnPlayerDead");
            }
        }


        if (UIManager.Instance != null &&
            Manager<UIManager>.Get().ActivePageName.Equals("IngamePage"))
        {
            Manager<UIManager>.Get().ActivePage.SendMessage("UpdateHealthBars", this);
        }
    }

    private void OnStunDamage(float damage)
    {
        if (TutorialsManager.Instance.InTutorial)
            return;

        // Stun energy never drops below 0. Each hit that reaches 0 sends OnNotifyStun to this
        // object's components again, even when it was already at 0.
        stunEnergy -= damage;
        if (stunEnergy <= 0)
        {
            stunEnergy = 0;
            gameObject.SendMessage("OnNotifyStun", SendMessageOptions.DontRequireReceiver);
        }
    }

    public bool WillBeBlockStunned(float stunDamage)
    {
        // Predicts the outcome of OnStunDamage without changing anything. For example, with 5
        // energy left a stun damage of 5 returns true.
        return stunEnergy - stunDamage <= 0;
    }

    private void OnStunRestore(float restoreAmount)
    {
        stunEnergy += restoreAmount;
        if (stunEnergy > maxStunEnergy)
            stunEnergy = maxStunEnergy;
    }

    private void OnHealShield(int howMany)
    {
        // Capped at maxShieldEnergy. Unlike the other shield updates, this one does not refresh
        // the HUD shield button.
        shieldEnergy += howMany;
        if (shieldEnergy > maxShieldEnergy)
            shieldEnergy = maxShieldEnergy;

        if (UIManager.Instance != null &&
            Manager<UIManager>.Get().ActivePageName.Equals("IngamePage"))
        {
            Manager<UIManager>.Get().ActivePage.SendMessage("UpdateShieldUI");
        }
    }

    private void OnShieldDamage(int damage)
    {
        // The full damage is reported before it is applied, so the reported number can be larger
        // than the shield that was actually left.
        gameplaysManager.SendMessage("OnAddShieldDamage", damage);
        
        shieldEnergy -= damage;
        // The effect gets the unclamped damage, and the energy is only floored at 0 afterwards.
        EffectsManager.Instance.OnShieldDamage(this, damage);

        if (shieldEnergy <= 0)
            shieldEnergy = 0;

        if (UIManager.Instance != null &&
            Manager<UIManager>.Get().ActivePageName.Equals("IngamePage"))
        {
            Manager<UIManager>.Get().ActivePage.SendMessage("UpdateShieldUI");
        }
    }
    private void OnHit(HitData hitData)
    {
        currentHitData = hitData;

        // A blocked hit plays the block-hit reaction. Every other direction plays the normal hit
        // reaction. currentHitData is stored first so that both paths can read it.
        if (hitData.hitDirection == PlayerFightLogic.HitDirections.BlockHit)
            charAnimator.SendMessage("OnBlockHitStart");
        else charAnimator.SendMessage("OnHitStart");
    }

    private void OnRevive(bool restoreHealth)
    {
        // Passing false revives the fighter with whatever hp it has, which can be 0.
        if (restoreHealth)
            OnResetHealth(hpMax);

        // Sets the field directly, which skips the IsDead setter and its quest and achievement
        // notices.
        isDead = false;

        reviveTime = TimeManager.Instance.MasterSource.TotalTime;
    }

    private void OnStunned()
    {
        isStunned = true;
    }

    private void OnEndStunned()
    {
        // Refills stun energy to its current max, and through OnResetStunEnergy also clears
        // isStunned and willBeStunned.
        OnResetStunEnergy(maxStunEnergy);
    }

    private void OnInitBattle(BattleData battleData)
    {
        currentBattleData = battleData;

        // Lets the death effect play again in the new battle.
        deadFxShown = false;
    }

    void Awake()
    {
        if (id == ID.Undefined)
            Debug.LogWarning("id of Character " + this.name + " is Undefined , please set it in the inspector!");

        charAnimator = transform.GetComponent<CharacterAnimator>();
        gameplaysManager = GameplaysManager.Instance;

        // Any object whose name does not contain "Player" counts as a beast. The check is
        // case-sensitive, so a name like "Wolf_minion_left" gives a beast that is a left minion.
        isBeast = !transform.name.Contains("Player");

        isMinion = transform.name.Contains("minion");

        if (isMinion)
        {
            isLeftMinion = transform.name.Contains("_left");

            // A minion expects a BattleData on its parent. A minion with no parent would throw
            // here.
            currentBattleData = transform.parent.GetComponent<BattleData>();
        }

        activePage = Manager<UIManager>.Get().ActivePage;
    }

    void Update()
    {
        float time = TimeManager.Instance.MasterSource.TotalTime;

        // A dead enemy or minion only runs the death timeline and is never repositioned. A dead
        // player falls through to the code below.
        if (IsDead && (isBeast || isMinion))
        {
            float deadFor = time - deadTime;

            // The effect starts 0.65 s before deactivation. With the default deadDelay of 3, it
            // appears after 2.35 s and the object is turned off after 3 s.
            if (hasDeadFx && deadTime > 0.0f && deadFor > deadDelay - 0.65f && !deadFxShown)
            {
                deadFxShown = true;

                EffectsManager.Instance.AddDeathEffect(transform.TransformPoint(deadFxOffset));
            }

            if (deadTime > 0.0f && deadFor > deadDelay)
            {
                // Resetting to -1 means a later revive and death starts a fresh timeline.
                deadTime = -1.0f;

                gameObject.SetActive(false);
            }

            return;
        }

        // Minions are never snapped to slice anchors, so they keep whatever position they have.
        if (isMinion)
            return;
        
        if (currentBattleData == null)
            return;
        
        // The fighter is snapped only during a Fight, with a slice loaded and updateTransform on.
        // Turning updateTransform off lets other code move it.
        if (!(currentBattleData.CurrentSliceData != null 
              && gameplaysManager.currentGameplayType == GameplaysManager.GameplayTypes.Fight 
              && updateTransform))
            return;

        if (isBeast)
        {
            if(gameplaysManager.currentGameplayType != GameplaysManager.GameplayTypes.KillQTE)           
            {
                // Position and rotation are copied from the slice's beast anchor every frame, so
                // anything that moves a beast during a fight is overwritten on the next frame.
                transform.position = currentBattleData.CurrentSliceData.beastPosTr.position;
    
                transform.rotation = currentBattleData.CurrentSliceData.beastPosTr.rotation;
            }
        }
        else
        {
            // The player follows the slice's player anchor in the same way.
            transform.position = currentBattleData.CurrentSliceData.playerPosTr.position;

            transform.rotation = currentBattleData.CurrentSliceData.playerPosTr.rotation;
        }
    }
}
