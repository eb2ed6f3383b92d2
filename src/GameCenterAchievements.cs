/*
 * Tracks progress for a fixed set of achievements, saves it in PlayerPrefs and reports it to a
 * social service. Awake publishes the component as the static Instance. It then builds one tracker
 * per achievement type, loads each one's saved state and refreshes it, so achievements that were
 * finished but never confirmed are reported again. Game code feeds progress through
 * AchievementEvent, which adds to a counter and sends the percentage once the target is reached.
 * The social side confirms delivery by calling OnAchievementProgressSent, which stores the sent
 * flag and may open a share popup.
 */
using UnityEngine;
using System.Collections.Generic;

using KGFUtils;

public class GameCenterAchievements : MonoBehaviour
{
    /// <summary>
    /// Values run from 0 upward with no gaps, which GetAchievementType relies on when it casts loop
    /// indices back to this enum.
    /// </summary>
    public enum AchievementType
    {
        //ARCTA
        SurviveNanook_ID = 0,
        SaveBrendan_ID,
        RepairBridge_ID,
        RecoverSatchel_ID,
        BlowupFence_ID,
        KillKrazbal_ID,
        KillBlackfang_ID,
        CompleteNanook_ID,
        DefendBaseCamp_ID,
        //FERNO
        SurviveSepron_ID,
        RepairBoat_ID,
        DefeatTitanCrab_ID,
        SurviveSepron2_ID,
        OpenPiratesLair_ID,
        DefeatSharkEye_ID,
        CompleteSepron_ID,
        KillIceGolem_ID,
        //TAGUS
        SurviveEposFirstTime_ID,
        ActivateCatapult_ID,
        DefeatEternalKing_ID,
        PlatformPuzzleSolved_ID,
        SurviveEposSecondTime_ID,
        DefeatSpecter_ID,
        CompleteEpos_ID,
    }

    /// <summary>
    /// Assigned in Awake, and it must be set before any GameCenterAchievement is constructed.
    /// </summary>
    public static GameCenterAchievements Instance  =  null;

    /// <summary>
    /// Holds one achievement's progress. The counter grows toward levelToReach, done latches once
    /// the target is reached, and sent records whether the current state has been confirmed as
    /// delivered.
    /// </summary>
    public class GameCenterAchievement
    {
        public string               id;
        public AchievementType      type;
        public float                levelToReach;
        protected string            titleTag;

        protected bool              done;
        protected float             counter;
        protected bool              sent;//Has been sent to Social?

        /// <summary>
        /// Reads GameCenterAchievements.Instance, so it fails if Instance is not yet set. The _num
        /// value is used only to build a fallback id when the lookup returns an empty string.
        /// </summary>
        public GameCenterAchievement(int _num, AchievementType _type, float _levelToReach = 0, string _titleTag = "")
        {
            id                  =   GameCenterAchievements.Instance.GetAchievementID(_type);
            titleTag            =   _titleTag;

            if (id == string.Empty)
                id = _type.ToString() + "_" + _num.ToString();

            this.type           =   _type;
            this.levelToReach   =   _levelToReach;
            this.done           =   false;
            this.counter        =   0;

            sent = false;
        }

        public float Counter
        {
            get
            {
                return counter;
            }
            // Changes memory only; callers such as ResetAchievement call save afterwards to
            // persist the value.
            set
            {
                counter = value;
            }
        }
        public bool Done
        {
            get
            {
                return done;
            }
            // Writes only the done key straight away; the counter and sent values are persisted
            // separately by save.
            set
            {
                done = value;

                PlayerPrefs.SetInt( id + "_d", done ? 1 : 0 );
            }
        }
        public bool Sent
        {
            get
            {
                return sent;
            }
            // Persists all three values, not just the sent flag.
            set
            {
                sent = value;

                save();
            }
        }
        public string LocalizedTitle
        {
            get
            {
                return LocalizationsManager.GetLocaleString(titleTag);
            }
        }

        /// <summary>
        /// Returns 100 once done, otherwise the counter as a share of levelToReach; for example,
        /// counter 1 with levelToReach 4 gives 25.
        /// </summary>
        public float Perc
        {
            get
            {
                if (done)
                    return 100;
                return (counter / levelToReach) * 100;

            }
        }

        /// <summary>
        /// While unfinished, adds progress and clears sent because the stored state has changed and
        /// is not yet confirmed; reaching the target reports at once. On a finished achievement
        /// whose report was never confirmed, it only resends, so calling it with 0 acts as a retry.
        /// </summary>
        public void Update(float increaseQuantity = 1)
        {
            if ( !done )
            {
                counter += increaseQuantity;

                // With counter 0 and levelToReach 1, an increase of 1 gives 1 >= 1 and completes
                // the achievement.
                if ( counter >= levelToReach )
                    done = true;

                sent = false;

                if ( done )
                {
                    sendProgress();
                }

                // Persists the new counter, the done flag and the cleared sent flag.
                save();
            }
            else if ( !sent )
            {
                sendProgress();
            }
        }

        /// <summary>
        /// Reads the three values stored under id plus _d, _c and _s; a missing key gives 0,
        /// meaning not done, no progress and not sent.
        /// </summary>
        public void load()
        {
            done    = PlayerPrefs.GetInt( id + "_d", 0 ) == 1 ? true : false;
            counter = PlayerPrefs.GetFloat( id + "_c", 0 );
            sent    = PlayerPrefs.GetInt( id + "_s", 0 ) == 1 ? true : false;
        }
        public void save()
        {
            PlayerPrefs.SetInt( id + "_d", done ? 1 : 0 );
            PlayerPrefs.SetFloat( id + "_c", counter );
            PlayerPrefs.SetInt( id + "_s", sent ? 1 : 0 );
        }

        /// <summary>
        /// Reports only when a social instance exists and there is some progress, so an untouched
        /// achievement is never sent. It does not set sent itself; that waits for
        /// OnAchievementProgressSent.
        /// </summary>
        public void sendProgress()
        {
            if ( BeastQuest_Social.Instance && Perc > 0 )
            {
                BeastQuest_Social.Instance.ReportAchievementDone( type, Perc );
            }
        }
    }


    /// <summary>
    /// Keyed by type. Created lazily by AddAchi and set to null by Reset just before Reset rebuilds
    /// it.
    /// </summary>
    protected Dictionary<AchievementType, GameCenterAchievement>    achievements;

    public static int GetBehaviourID()
    {
        return 942615166;
    }

    /// <summary>
    /// Loading must come after registration so every tracker exists, and refreshing must come after
    /// loading so stored done-but-unsent achievements are reported again. Registration order
    /// differs from enum order; for example, KillIceGolem_ID is added ninth.
    /// </summary>
    void Initialize()
    {
        AddAchi(AchievementType.SurviveNanook_ID, 1, "game_center_achiev_title_1_survivor");
        AddAchi(AchievementType.SaveBrendan_ID, 1, "game_center_achiev_title_2_savior");
        AddAchi(AchievementType.RepairBridge_ID, 1, "game_center_achiev_title_4_carpenter");
        AddAchi(AchievementType.RecoverSatchel_ID, 1, "game_center_achiev_title_3_hardearned");
        AddAchi(AchievementType.BlowupFence_ID, 1, "game_center_achiev_title_5_knock");
        AddAchi(AchievementType.KillKrazbal_ID, 1, "game_center_achiev_title_6_deadly");
        AddAchi(AchievementType.KillBlackfang_ID, 1, "game_center_achiev_title_7_presence");
        AddAchi(AchievementType.CompleteNanook_ID, 1, "game_center_achiev_title_8_icyplains");
        AddAchi(AchievementType.KillIceGolem_ID, 1, "game_center_achiev_title_9_stoneice");

        AddAchi(AchievementType.DefendBaseCamp_ID, 1, "game_center_achiev_title_1_defend");

        AddAchi(AchievementType.SurviveSepron_ID, 1, "game_center_achiev_title_2_sepron1");
        AddAchi(AchievementType.RepairBoat_ID, 1, "game_center_achiev_title_3_carpenter");
        AddAchi(AchievementType.DefeatTitanCrab_ID, 1, "game_center_achiev_title_4_crab");

        AddAchi(AchievementType.SurviveSepron2_ID, 1, "game_center_achiev_title_5_sepron2");
        AddAchi(AchievementType.OpenPiratesLair_ID, 1, "game_center_achiev_title_6_openlair");
        AddAchi(AchievementType.DefeatSharkEye_ID, 1, "game_center_achiev_title_7_sharkeye");

        AddAchi(AchievementType.CompleteSepron_ID, 1, "game_center_achiev_title_8_endsepron");

        AddAchi(AchievementType.SurviveEposFirstTime_ID, 1, "game_center_achiev_title_1_survive_epos1");
        AddAchi(AchievementType.ActivateCatapult_ID, 1, "game_center_achiev_title_2_catapult");
        AddAchi(AchievementType.DefeatEternalKing_ID, 1, "game_center_achiev_title_3_eternalking");
        AddAchi(AchievementType.PlatformPuzzleSolved_ID, 1, "game_center_achiev_title_4_platform");
        AddAchi(AchievementType.SurviveEposSecondTime_ID, 1, "game_center_achiev_title_5_survive_epos2");
        AddAchi(AchievementType.DefeatSpecter_ID, 1, "game_center_achiev_title_6_specter");
        AddAchi(AchievementType.CompleteEpos_ID, 1, "game_center_achiev_title_7_endepos");

        LoadAchievements();
        RefreshAchievements();
    }

    /// <summary>
    /// Maps each type to its service id; the default branch returns the enum name for any value
    /// without a case.
    /// </summary>
    public string GetAchievementID(AchievementType type)
    {
        switch (type)
        {
            case AchievementType.SurviveNanook_ID:
                return "YOUR_ACHIEVEMENT_ID_SURVIVE_NANOOK";
            case AchievementType.SaveBrendan_ID:
                return "YOUR_ACHIEVEMENT_ID_SAVE_BRENDAN";
            case AchievementType.RepairBridge_ID:
                return "YOUR_ACHIEVEMENT_ID_REPAIR_BRIDGE";
            case AchievementType.RecoverSatchel_ID:
                return "YOUR_ACHIEVEMENT_ID_RECOVER_SATCHEL";
            case AchievementType.BlowupFence_ID:
                return "YOUR_ACHIEVEMENT_ID_BLOWUP_FENCE";
            case AchievementType.KillKrazbal_ID:
                return "YOUR_ACHIEVEMENT_ID_KILL_KRAZBAL";
            case AchievementType.KillBlackfang_ID:
                return "YOUR_ACHIEVEMENT_ID_KILL_BLACKFANG";
            case AchievementType.CompleteNanook_ID:
                return "YOUR_ACHIEVEMENT_ID_COMPLETE_NANOOK";
            case AchievementType.KillIceGolem_ID:
                return "YOUR_ACHIEVEMENT_ID_KILL_ICE_GOLEM";
            case AchievementType.DefendBaseCamp_ID:
                return "YOUR_ACHIEVEMENT_ID_DEFEND_BASE_CAMP";
            case AchievementType.SurviveSepron_ID:
                return "YOUR_ACHIEVEMENT_ID_SURVIVE_SEPRON";
            case AchievementType.RepairBoat_ID:
                return "YOUR_ACHIEVEMENT_ID_REPAIR_BOAT";
            case AchievementType.DefeatTitanCrab_ID:
                return "YOUR_ACHIEVEMENT_ID_DEFEAT_TITAN_CRAB";
            case AchievementType.SurviveSepron2_ID:
                return "YOUR_ACHIEVEMENT_ID_SURVIVE_SEPRON2";
            case AchievementType.OpenPiratesLair_ID:
                return "YOUR_ACHIEVEMENT_ID_OPEN_PIRATES_LAIR";
            case AchievementType.DefeatSharkEye_ID:
                return "YOUR_ACHIEVEMENT_ID_DEFEAT_SHARK_EYE";
            case AchievementType.CompleteSepron_ID:
                return "YOUR_ACHIEVEMENT_ID_COMPLETE_SEPRON";
            case AchievementType.SurviveEposFirstTime_ID:
                return "YOUR_ACHIEVEMENT_ID_SURVIVE_EPOS_FIRST_TIME";
            case AchievementType.ActivateCatapult_ID:
                return "YOUR_ACHIEVEMENT_ID_ACTIVATE_CATAPULT";
            case AchievementType.DefeatEternalKing_ID:
                return "YOUR_ACHIEVEMENT_ID_DEFEAT_ETERNAL_KING";
            case AchievementType.PlatformPuzzleSolved_ID:
                return "YOUR_ACHIEVEMENT_ID_PLATFORM_PUZZLE_SOLVED";
            case AchievementType.SurviveEposSecondTime_ID:
                return "YOUR_ACHIEVEMENT_ID_SURVIVE_EPOS_SECOND_TIME";
            case AchievementType.DefeatSpecter_ID:
                return "YOUR_ACHIEVEMENT_ID_DEFEAT_SPECTER";
            case AchievementType.CompleteEpos_ID:
                return "YOUR_ACHIEVEMENT_ID_COMPLETE_EPOS";
            default:
                return type.ToString();
        }
    }

    /// <summary>
    /// Reverse lookup that tries every enum value in turn. An unmatched id yields -1 cast to
    /// AchievementType, which matches no named member.
    /// </summary>
    public AchievementType GetAchievementType(string achievementId)
    {
        var count = System.Enum.GetValues(typeof(AchievementType)).Length;
        for (var i = 0; i < count; i++)
        {
            if (GetAchievementID((AchievementType) i).Equals(achievementId))
                return (AchievementType) i;
        }
        return (AchievementType) (-1);
    }

    /// <summary>
    /// Instance must be assigned before Initialize because each GameCenterAchievement constructor
    /// reads it.
    /// </summary>
    void Awake()
    {
        Instance = this;
        Initialize();
    }

    /// <summary>
    /// The _num passed to the constructor is the current entry count, so the first registered
    /// achievement gets 0. Adding the same type twice throws from Dictionary.Add.
    /// </summary>
    private void AddAchi(AchievementType eType, int iCount = 1, string titleTag = "")
    {
        if (achievements == null)
            achievements = new Dictionary<AchievementType, GameCenterAchievement>();

        achievements.Add(eType, new GameCenterAchievement(achievements.Count, eType, iCount, titleTag));
    }

    /// <summary>
    /// Returns null for a type that was never registered.
    /// </summary>
    public GameCenterAchievement GetAchievement(AchievementType _type)
    {
        GameCenterAchievement kA = null;

        if ( achievements.ContainsKey(_type) )
            kA = achievements[_type];

        return kA;
    }

    public void LoadAchievements()
    {
        foreach (KeyValuePair<AchievementType, GameCenterAchievement> kA in achievements)
        {
            kA.Value.load();
        }
    }

    /// <summary>
    /// Update(0) leaves counters unchanged. It clears and saves sent on unfinished entries and
    /// resends finished entries that are still unconfirmed.
    /// </summary>
    public void RefreshAchievements()
    {
        foreach (KeyValuePair<AchievementType, GameCenterAchievement> kA in achievements)
        {
            kA.Value.Update(0);
        }
    }
    
    /// <summary>
    /// Zeroes and saves every entry first, then drops the dictionary so Initialize builds new
    /// trackers that load the zeroed values. Initialize's refresh then clears their sent flags.
    /// </summary>
    public void Reset()
    {
        foreach (AchievementType eType in achievements.Keys)
            ResetAchievement(eType);

        achievements = null;
        Initialize();
    }

    /// <summary>
    /// Sent is not changed here; save writes it back together with the zeroed counter and done
    /// flag.
    /// </summary>
    public void ResetAchievement(AchievementType _type)
    {
       if (achievements.ContainsKey(_type))
       {
           achievements[_type].Counter = 0;
           achievements[_type].Done = false;
           achievements[_type].save();
       }
    }

    /// <summary>
    /// Unknown types are only logged, not added.
    /// </summary>
    public void AchievementEvent(AchievementType _type, float _updateValue = 1f)
    {
        Debug.Log("[ GameCenter ] : Achievement Event , type = " + _type);

        if (achievements.ContainsKey(_type))
            achievements[_type].Update(_updateValue);
        else
            Debug.LogWarning("[ GameCenter ] : Achievement NOT FOUND! , type = " + _type);
    }

    //
    // Call this function once your Achievement's Progress has been sent to Game Center
    //
    // newlyUnlocked == true
    //      the share menu is shown for the achievement
    //
    public void OnAchievementProgressSent(AchievementType achievementType, bool newlyUnlocked)
    {
        // mark the achievement as sent
        if (achievements != null && achievements.ContainsKey(achievementType))
        {
            // Setting Sent saves all of the tracker's state, so the confirmation is kept across
            // restarts.
            achievements[achievementType].Sent = true;

            if (newlyUnlocked)
            {
                // Calls through the static Instance rather than through this object.
                Instance.ShowShareOnFBMenu(achievements[achievementType]);
            }
        }
    }

    //
    // Call this function once your Achievement's Progress has been sent to Game Center
    //
    // By default calling this function sets "newlyUnlocked" to true
    //
    public void OnAchievementProgressSent(AchievementType achievementType)
    {
        // Treats every confirmation as a new unlock, so the share popup opens each time.
        OnAchievementProgressSent(achievementType, true);
    }

    /// <summary>
    /// Does nothing when no GameManager exists.
    /// </summary>
    public void ShowShareOnFBMenu(GameCenterAchievement kAchiev)
    {
        if (GameManager.Instance == null)
            return;

        // Stores the achievement in a static field before the popup opens, so the share menu class
        // can read it.
        UIShareOnFacebookMenu.AchiToShare = kAchiev;
        WorldGame.Instance.GenericHUD.ShowFacebookSharePopup(kAchiev.type);
    }
}
