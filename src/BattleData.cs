/*
 * Drives one scripted beast battle: it splits the fight into slices, scales beast damage and
 * health by difficulty and minion count, and brings in, hides and resets the optional left and
 * right minions. Most methods are Unity messages sent by name from other managers. Awake caches
 * singletons, components and the positions container's starting pose. The spawner calls
 * InitBasedOnMonsterSpawner, SetMinionsCount and SetDifficulty, and OnInitBattle prepares the
 * scene. OnChangeSlice then loads each slice, and OnCheckHealthChange may trigger mid-slice
 * gameplay changes. OnSliceEnd reports success after the last slice, and OnRespawnBattle restores
 * the starting state for another run.
 */
using UnityEngine;
using System;

public class BattleData : MonoBehaviour
{
    /// <summary>
    /// Serializable so that Unity can store and edit instances in the inspector; each instance
    /// pairs an index with a MoveData.
    /// </summary>
    [Serializable]
    public class SequenceItem
    {
        public int index;
        public MoveData move;
    }

    //values used to change behaviour
    protected int currentSliceIdx = 0;
    /// <summary>
    /// Counts how many gameplay-change thresholds of the current slice have fired, and indexes
    /// changeConditionMin and changeConditionMax. OnChangeSlice and OnRestart reset it to 0.
    /// currentSliceIdx above becomes one-based once a slice loads: it holds one more than the
    /// position of currentSliceData in slices.
    /// </summary>
    protected int changeCondIdx = 0;
    /// <summary>
    /// Assigned only in OnChangeSlice and null before the first call. OnSliceEnd,
    /// OnCheckHealthChange, OnForceChangeGameplay and OnForceSliceMoveSequence all read it, so a
    /// slice must be loaded before they run.
    /// </summary>
    protected SliceData currentSliceData;
    protected GameObject playerGO;
    protected Character beastCharacter;
    protected Character playerCharacter;
    /// <summary>
    /// These two are fetched in Awake only when minionLeft or minionRight is set, and stay null
    /// otherwise. Code that reads IsDead through them checks the matching GameObject first.
    /// </summary>
    protected Character minionLeftChar;
    protected Character minionRightChar;
    protected CutscenesManager cutscenesManager;
    protected GameplaysManager gameplayManager;
    protected MinionFightDirector minionFightDirector;
    /// <summary>
    /// Only stored and exposed through CurrentQteRequest; nothing in this class reads it.
    /// </summary>
    protected PlayerFightLogic.PlayerAttackTypes currentQteRequest;
    protected int minionsCount;
    protected MonsterSpawner.SpawnDifficulty difficulty;
    protected MonsterSpawner monsterSpawner;
    /// <summary>
    /// A negative value means no deactivation is pending. OnMinionEscape sets it to the current
    /// master time plus 1.5 seconds, and Update fires once past that time, then puts it back to -1.
    /// </summary>
    protected float deactivateMinionsTime = -1.0f;
    /// <summary>
    /// These flags steer OnMinionCall's choice when exactly one minion spawns; forceLeftMinion wins
    /// if both are set. InitBasedOnMonsterSpawner overwrites both, and the ForceLeftMinion and
    /// ForceRightMinion messages can only set them to true.
    /// </summary>
    protected bool forceLeftMinion = false;
    protected bool forceRightMinion = false;

    //values used to change this script
	//cutscenes to play if both minion types can spawns
    public bool optimizeCutscenes = true;

    /// <summary>
    /// Awake tolerates a null beast, but InitBasedOnMonsterSpawner, RelativizePositions,
    /// OnRespawnBattle and OnChangeSlice dereference it, so a battle that runs needs one.
    /// </summary>
    public GameObject mainBeastGO;
    /// <summary>
    /// OnStartCutscene plays one of the four cutscene fields, chosen by whether minions are missing
    /// and by relativizePositions. InitBasedOnMonsterSpawner destroys the ones it rules out and
    /// nulls those fields.
    /// </summary>
    public Cutscene firstCutscene;
    public Cutscene noMinionsCutscene;

    //Instant Cutscenes (camera doesn't move to the cutscene marker position)
    public Cutscene instantFirstCutscene;
    public Cutscene instantNoMinionsCutscene;

	//camera
	public float cameraFOV;

    //relative positioning
    [HideInInspector] public bool relativizePositions = false;
    /// <summary>
    /// RelativizePositions moves and rotates positionsContainer by the offset between this marker
    /// and a ground point near the real player, facing the beast.
    /// </summary>
    public GameObject firstPlayerPos;
    public GameObject firstBeastPos;
    public GameObject positionsContainer;
    /// <summary>
    /// Picks which MinionPool prefab pair OnInitBattle attaches; any value other than None also
    /// makes IsMinionFight true.
    /// </summary>
    public MinionPool.MinionType minionType = MinionPool.MinionType.None;
    public GameObject minionLeft;
    public GameObject minionRight;
    public Transform minionLeftPos;
    public Transform minionRightPos;

    //battle descriptor
    public SliceData[] slices;

    //background music
    public string music;
    public float musicVolume = 1.0f;

    //rewards
    public float basicXP = 20;
    public float basicCoins = 10;
    public int gems = 0;
    public int DailyGems = 0;

	//constants beast
    public float beastNormalDamage = 12;
    /// <summary>
    /// These base values are multiplied by the difficulty coefficient in the matching Beast…Damage
    /// properties, for example heavy 20 on hard gives 30.
    /// </summary>
    public float beastHeavyDamage = 20;
    public float beastSoftDamage = 10;
    public float statusTriggerChance = 50;
    public bool tempCannotDie = false;
    public GameplaysManager.PlayerStatusChanges statusAbility = GameplaysManager.PlayerStatusChanges.None;
    public float statusChangeValue;
    public float statusChangeFrequency;

    //collision layers for physics positioning
    public LayerMask layerMaskForGround;
    public bool usePlayerProjectilesCollider = false;

    /// <summary>
    /// When true, SaveUniqueData stores a flag keyed by this object's name plus a fixed suffix, and
    /// Awake destroys the battle on later loads once that flag reads true. Two unique battles with
    /// the same name share one flag.
    /// </summary>
    public bool UniqueBattle = false;

    //what needs to be activated deactivated before and after beast encounter
    public GameObject[] deactivateAtBeginning;
    /// <summary>
    /// Activated in OnSliceEnd once the final slice ends. By contrast, deactivateAtBeginning is
    /// switched off in OnInitBattle and back on in OnRespawnBattle.
    /// </summary>
    public GameObject[] reactivateAtEnd;

    /// <summary>
    /// Captured in Awake, and true when there is no beast. OnRespawnBattle restores it after
    /// forcing the beast active to revive it.
    /// </summary>
    protected bool mainBeastActiveAtBeginning;

    //accelerate Hell speed
    public bool HellAccelerateAnim = true;

    /// <summary>
    /// World pose recorded in Awake; OnRespawnBattle puts it back when the spawner has no
    /// MainBeastOnly.
    /// </summary>
    protected Vector3 positionsContainerStartPos = Vector3.zero;
    protected Quaternion positionsContainerStartRot = Quaternion.identity;

	/// <summary>
	/// Returns a fixed number, the same for every instance and independent of any state.
	/// </summary>
	public static int GetBehaviourID()
	{
		return 1290859763;
	}

	//this is important to loop the battles. It basically prevents a monsterspawner to spwan the same fight again and again
	public void SaveUniqueData()
	{
        // The key must match the string Awake reads, name plus "UniqueBattleFinished", so renaming
        // the GameObject orphans an earlier flag.
        if (UniqueBattle)
        {
            DataManager.SetGenericData(this.name + "UniqueBattleFinished", true);
        }
	}

    //
    // Messages
    //

    public SliceData CurrentSliceData
    {
        get { return currentSliceData; }
    }

    public int CurrentSliceIdx
    {
        get { return currentSliceIdx; }
    }

    public PlayerFightLogic.PlayerAttackTypes CurrentQteRequest
    {
        get { return currentQteRequest; }
        set { currentQteRequest = value; }
    }

    public MonsterSpawner.SpawnDifficulty Difficulty
    {
        get { return difficulty; }
    }

    public int ChangeCondIdx
    {
        get { return changeCondIdx; }
    }

    /// <summary>
    /// Scales the base damage by difficulty: easy 0.75, medium 1, hard 1.5, nightmare 2, hell 2.3,
    /// and 1 for any other value. With the default 12 on nightmare this returns 24.
    /// </summary>
    public float BeastNormalDamage
    {
        get {
            float coeff = 1.0f;
            switch (difficulty)
            {
                case MonsterSpawner.SpawnDifficulty.easy:
                    coeff = 0.75f;
                    break;
                case MonsterSpawner.SpawnDifficulty.medium:
                    coeff = 1.0f;
                    break;
                case MonsterSpawner.SpawnDifficulty.hard:
                    coeff = 1.5f;
                    break;
                case MonsterSpawner.SpawnDifficulty.nightmare:
                    coeff = 2.0f;
                    break;
                case MonsterSpawner.SpawnDifficulty.hell:
                    coeff = 2.3f;
                    break;
            }
            return beastNormalDamage * coeff;
        }
    }

    /// <summary>
    /// Same difficulty table as BeastNormalDamage; the default 20 on easy returns 15.
    /// </summary>
    public float BeastHeavyDamage
    {
        get
        {
            float coeff = 1.0f;
            switch (difficulty)
            {
                case MonsterSpawner.SpawnDifficulty.easy:
                    coeff = 0.75f;
                    break;
                case MonsterSpawner.SpawnDifficulty.medium:
                    coeff = 1.0f;
                    break;
                case MonsterSpawner.SpawnDifficulty.hard:
                    coeff = 1.5f;
                    break;
                case MonsterSpawner.SpawnDifficulty.nightmare:
                    coeff = 2.0f;
                    break;
                case MonsterSpawner.SpawnDifficulty.hell:
                    coeff = 2.3f;
                    break;
            }
            return beastHeavyDamage * coeff;
        }
    }

    /// <summary>
    /// Same difficulty table again; the default 10 on hell returns 23.
    /// </summary>
    public float BeastSoftDamage
    {
        get
        {
            float coeff = 1.0f;
            switch (difficulty)
            {
                case MonsterSpawner.SpawnDifficulty.easy:
                    coeff = 0.75f;
                    break;
                case MonsterSpawner.SpawnDifficulty.medium:
                    coeff = 1.0f;
                    break;
                case MonsterSpawner.SpawnDifficulty.hard:
                    coeff = 1.5f;
                    break;
                case MonsterSpawner.SpawnDifficulty.nightmare:
                    coeff = 2.0f;
                    break;
                case MonsterSpawner.SpawnDifficulty.hell:
                    coeff = 2.3f;
                    break;
            }
            return beastSoftDamage * coeff;
        }
    }

    public int MinionsCount
    {
        get { return minionsCount; }
    }

    /// <summary>
    /// Returns a random factor between 0.5 and 0.7 only when the fight has a minion anchor, some
    /// minions were counted, and neither minion is both alive and active. This means every called
    /// minion is dead or gone. In all other cases it returns 1. Reading IsDead relies on Awake
    /// having fetched the Character whenever the minion object is set.
    /// </summary>
    public float MoveDelayCoeff
    {
        get {
            float coeff = 1.0f;
            bool hasMinionSlots = ((minionLeftPos != null || minionRightPos != null) && minionsCount > 0);
            bool leftMinionCall = (minionLeft != null && !minionLeftChar.IsDead && minionLeft.activeSelf);
            bool rightMinionCall = (minionRight != null && !minionRightChar.IsDead && minionRight.activeSelf);
            if (hasMinionSlots && !leftMinionCall && !rightMinionCall)
            {
                coeff = UnityEngine.Random.Range(0.5f, 0.7f); 
            }
            return coeff;
        }
    }

    /// <summary>
    /// With destroyStuff false, it only refreshes the force flags, the spawner reference,
    /// beastCharacter and relativizePositions, then returns. With destroyStuff true, it keeps an
    /// already cached spawner and also destroys cutscenes and minion objects this setup cannot use.
    /// Destroyed fields are nulled so that later null checks skip them.
    /// </summary>
    public void InitBasedOnMonsterSpawner(int maxMinions, bool forceLeft, bool forceRight, bool relativize, bool destroyStuff)
    {
        this.forceLeftMinion = forceLeft;
        this.forceRightMinion = forceRight;

        if (monsterSpawner == null || !destroyStuff)
        {
            monsterSpawner = transform.parent.GetComponent<MonsterSpawner>();
        }
        beastCharacter = mainBeastGO.GetComponent<Character>();
        this.relativizePositions = monsterSpawner.relativizePositions;

        if (!destroyStuff)
        {
            return;
        }
        //we remove unnecessary gameobjects when we finish the battle since each monster spawner destroys the currently spawned minion or saved container etc.
        bool needToDestroyMinions = false;
        bool needToDestroyMinionsContainer = false;
        // Zero allowed minions removes both minion objects.
        if (maxMinions == 0)
        {
            needToDestroyMinions = true;
            needToDestroyMinionsContainer = true;
        }

        // When this is a minion fight with optimizeCutscenes on, these four checks keep exactly
        // one cutscene. With maxMinions 2 and relativize true, only firstCutscene survives. With
        // maxMinions 0 and relativize false, only instantNoMinionsCutscene survives. In each case
        // the survivor is the one OnStartCutscene will request.
        bool cutscene1Check1 = (maxMinions > 0 || !relativize) && IsMinionFight() && optimizeCutscenes;
        bool cutscene1Check2 = (maxMinions > 0 || relativize) && IsMinionFight() && optimizeCutscenes;
        bool cutscene2Check1 = (maxMinions <= 0 || !relativize) && IsMinionFight() && optimizeCutscenes;
        bool cutscene2Check2 = (maxMinions <= 0 || relativize) && IsMinionFight() && optimizeCutscenes;
        if (cutscene1Check1 && noMinionsCutscene != null)
        {
            Destroy(noMinionsCutscene.gameObject);
            noMinionsCutscene = null;
        }
        if (cutscene1Check2 && instantNoMinionsCutscene != null)
        {
            Destroy(instantNoMinionsCutscene.gameObject);
            instantNoMinionsCutscene = null;
        }
        if (cutscene2Check1 && firstCutscene != null)
        {
            Destroy(firstCutscene.gameObject);
            firstCutscene = null;
        }
        if (cutscene2Check2 && instantFirstCutscene != null)
        {
            Destroy(instantFirstCutscene.gameObject);
            instantFirstCutscene = null;
        }
        if (needToDestroyMinions && minionLeft != null)
        {
            Destroy(minionLeft);
            minionLeft = null;
        }
        if (needToDestroyMinionsContainer && minionRight != null)
        {
            Destroy(minionRight);
            minionRight = null;
        }
    }

    /// <summary>
    /// Moves the arena markers to fit where the player actually is. It places positionsContainer at
    /// a ground point 0.344 units from the player toward the beast, turns it to face that
    /// direction, then snaps the beast and minion markers to nearby ground. It needs playerGO from
    /// Awake.
    /// </summary>
    public void RelativizePositions()
    {
        Vector3 playerBeastVector = mainBeastGO.transform.position - playerGO.transform.position;
        // Dropping y keeps the alignment to yaw only. If the beast is straight above or below the
        // player, the vector becomes zero, and normalizing it in Unity yields zero, so no forward
        // offset is added.
        playerBeastVector = new Vector3(playerBeastVector.x, 0, playerBeastVector.z);


        Vector3 playerPosition = playerGO.transform.position + playerBeastVector.normalized * 0.344f;

        RaycastHit hitinfo;
        float newY;
        // The ray starts 3 units above the point and runs 4 units down, so it finds ground from 3
        // above to 1 below. On a miss the height stays unchanged.
        if (UnityEngine.Physics.Raycast(new Ray(playerPosition + Vector3.up * 3f,Vector3.down), out hitinfo, 4f, layerMaskForGround))
        {
            newY = hitinfo.point.y;
            playerPosition.y = newY;
        }

        // This is the rotation that turns the marker's forward axis onto the flattened
        // player-to-beast direction.
        Quaternion angleDifferenceQuaternion2 = Quaternion.FromToRotation(firstPlayerPos.transform.forward, playerBeastVector);
        Vector3 playerPositionDelta = playerPosition - firstPlayerPos.transform.position;
        Debug.Log("DELTA POS" + playerPositionDelta);
        positionsContainer.transform.position += playerPositionDelta;
        // The rotation is composed with the inverse of the marker's world rotation and multiplied
        // onto the container's rotation, so it acts in the container's local frame.
        Quaternion quatOfDelta2 = (Quaternion.Inverse(firstPlayerPos.transform.rotation) * angleDifferenceQuaternion2);
        positionsContainer.transform.rotation *= quatOfDelta2;
        
        // Zeroing local z removes any roll the composition introduced; pitch (x) is kept as
        // computed.
        positionsContainer.transform.localEulerAngles = new Vector3(positionsContainer.transform.localEulerAngles.x, positionsContainer.transform.localEulerAngles.y, 0);


        // Marker heights may move at most 0.2 units. If the marker sits at y 1.0 and the ray hits
        // 1.5, the marker goes to 1.2.
        if (UnityEngine.Physics.Raycast(new Ray(firstBeastPos.transform.position + Vector3.up * 3f, Vector3.down), out hitinfo, 4f, layerMaskForGround))
        {
            newY = hitinfo.point.y;
            newY = Mathf.Clamp(newY, firstBeastPos.transform.position.y-0.2f, firstBeastPos.transform.position.y + 0.2f);
            firstBeastPos.transform.position = new Vector3(firstBeastPos.transform.position.x, newY, firstBeastPos.transform.position.z);
        }

        // Minion markers are snapped only when minions will appear; the same ±0.2 clamp applies.
        if (minionsCount > 0)
        {
            if (minionLeftPos != null)
            {
                if (UnityEngine.Physics.Raycast(new Ray(minionLeftPos.transform.position + Vector3.up * 3f, Vector3.down), out hitinfo, 4f, layerMaskForGround))
                {
                    newY = hitinfo.point.y;
                    newY = Mathf.Clamp(newY, minionLeftPos.transform.position.y - 0.2f, minionLeftPos.transform.position.y + 0.2f);
                    minionLeftPos.transform.position = new Vector3(minionLeftPos.transform.position.x, newY, minionLeftPos.transform.position.z);
                }             
            }
            if (minionRightPos != null)
            {
                if (UnityEngine.Physics.Raycast(new Ray(minionRightPos.transform.position + Vector3.up * 3f, Vector3.down), out hitinfo, 4f, layerMaskForGround))
                {
                    newY = hitinfo.point.y;
                    newY = Mathf.Clamp(newY, minionRightPos.transform.position.y - 0.2f, minionRightPos.transform.position.y + 0.2f);
                    minionRightPos.transform.position = new Vector3(minionRightPos.transform.position.x, newY, minionRightPos.transform.position.z);
                }
            }
        }
    }

    /// <summary>
    /// Resets the slice and change counters and any pending minion deactivation, but leaves
    /// currentSliceData as it is. Only a following OnChangeSlice loads slices[0].
    /// </summary>
    void OnInitBattle()
    {
        currentSliceIdx = 0;
        changeCondIdx = 0;
        deactivateMinionsTime = -1.0f;

        positionsContainer.SetActive(true);

        for (int i = 0; i < deactivateAtBeginning.Length; i++)
        {
            // The WorldEntity component is disabled before its object is deactivated;
            // OnRespawnBattle reverses both steps.
            WorldEntity myWE = deactivateAtBeginning[i].GetComponent<WorldEntity>();
            if (myWE != null)
            {
                myWE.enabled = false;
            }
            deactivateAtBeginning[i].SetActive(false);
        }

        if (usePlayerProjectilesCollider)
        {
            WorldGame.Instance.Player.projectilesCollider.SetActive(true);
        }

        // Both minion objects must exist. The default branch covers TypeA and any value other than
        // TypeB to TypeD; None is excluded by the condition. The prefabs are single objects held
        // by the MinionPool singleton, so reparenting moves them from wherever they were.
        if (IsMinionFight() && minionLeft != null && minionRight != null && minionType != MinionPool.MinionType.None)
        {
            GameObject minionLeftPref, minionRightPref;
            switch (minionType)
            {
                case MinionPool.MinionType.TypeB:
                    minionLeftPref = MinionPool.Instance.typeBLeft;
                    minionRightPref = MinionPool.Instance.typeBRight;
                    break;
                case MinionPool.MinionType.TypeC:
                    minionLeftPref = MinionPool.Instance.typeCLeft;
                    minionRightPref = MinionPool.Instance.typeCRight;
                    break;
                case MinionPool.MinionType.TypeD:
                    minionLeftPref = MinionPool.Instance.typeDLeft;
                    minionRightPref = MinionPool.Instance.typeDRight;
                    break;
                default:
                    minionLeftPref = MinionPool.Instance.typeALeft;
                    minionRightPref = MinionPool.Instance.typeARight;
                    break;
            }

            minionLeftPref.SetActive(true);
            minionLeftPref.transform.parent = this.minionLeft.transform;
            minionLeftPref.transform.localPosition = Vector3.zero;
            minionLeftPref.transform.localEulerAngles = Vector3.zero;
            // rootTr is pointed at the newly attached model so that the Character drives that
            // transform.
            minionLeftChar.rootTr = minionLeftPref.transform;

            minionRightPref.SetActive(true);
            minionRightPref.transform.parent = this.minionRight.transform;
            minionRightPref.transform.localPosition = Vector3.zero;
            minionRightPref.transform.localEulerAngles = Vector3.zero;
            minionRightChar.rootTr = minionRightPref.transform;
        }
    }

    /// <summary>
    /// relativizePositions selects the camera-moving cutscenes; otherwise the instant variants
    /// play. A minion fight where the spawner granted zero minions uses the no-minions pair.
    /// </summary>
    void OnStartCutscene()
    {
        if (IsMinionFightWithNoMinions())
        {
            if (relativizePositions)
            {
                cutscenesManager.SendMessage("OnPlayCutscene", noMinionsCutscene);
            }
            else
            {
                cutscenesManager.SendMessage("OnPlayCutscene", instantNoMinionsCutscene);
            }
        }
        else if (relativizePositions)
        {
            cutscenesManager.SendMessage("OnPlayCutscene", firstCutscene);
        }
        else
        {
            cutscenesManager.SendMessage("OnPlayCutscene", instantFirstCutscene);
		}
	}

    /// <summary>
    /// Sent by name; sets the flag read by OnMinionCall when only one minion spawns.
    /// </summary>
    void ForceLeftMinion()
    {
        forceLeftMinion = true;
    }

    void ForceRightMinion()
    {
        forceRightMinion = true;
    }

    /// <summary>
    /// A fight counts as a minion fight if either anchor exists or a minion type is chosen, even
    /// when minionsCount is 0.
    /// </summary>
    bool IsMinionFight()
    {
        return minionLeftPos != null || minionRightPos != null || minionType != MinionPool.MinionType.None;
    }

    bool IsMinionFightWithNoMinions()
    {
        return IsMinionFight() && minionsCount == 0;
    }

	/// <summary>
	/// OnMinionCall handles counts 0, 1 and 2; any other value matches no case there and changes no
	/// activation.
	/// </summary>
	void SetMinionsCount(int _minionsCount)
    {
        minionsCount = _minionsCount;
	}

	void SetDifficulty(MonsterSpawner.SpawnDifficulty diff)
    {
        difficulty = diff;
	}

    /// <summary>
    /// Restores the battle for another run. The spawner is looked up again if missing, and the
    /// container goes back to its Awake world pose or, when relativizing, to a zero local pose that
    /// RelativizePositions can work from again.
    /// </summary>
    void OnRespawnBattle()
    {
        Debug.Log("on respawn battle" + this.monsterSpawner);
        if (monsterSpawner == null)
        {
            monsterSpawner = transform.parent.GetComponent<MonsterSpawner>();
        }

        if (monsterSpawner.MainBeastOnly == null)
        {
            positionsContainer.transform.position = positionsContainerStartPos;
            positionsContainer.transform.rotation = positionsContainerStartRot;
        }
        else if (relativizePositions)
        {
            positionsContainer.transform.localPosition = Vector3.zero;
            positionsContainer.transform.localRotation = Quaternion.identity;
        }        
        // The beast is activated before the messages because Unity does not deliver SendMessage to
        // inactive objects. Its active state is restored afterwards.
        mainBeastGO.SetActive(true);
        mainBeastGO.SendMessage("OnRevive", true);
        mainBeastGO.SendMessage("OnIdle");
        mainBeastGO.SetActive(mainBeastActiveAtBeginning);

        for (int i = 0; i < deactivateAtBeginning.Length; i++)
        {
            WorldEntity myWE = deactivateAtBeginning[i].GetComponent<WorldEntity>();
            if (myWE != null)
            {
                myWE.enabled = true;
            }
            deactivateAtBeginning[i].SetActive(true);
        }
        // Only minions still active are revived, then hidden until the next OnMinionCall.
        if (minionLeft != null && minionLeft.activeSelf)
        {
            minionLeftChar.SendMessage("OnRevive", true);
            minionLeft.SetActive(false);
        }
        if (minionRight != null && minionRight.activeSelf)
        {
            minionRightChar.SendMessage("OnRevive", true);
            minionRight.SetActive(false);
        }
    }

    /// <summary>
    /// Activates zero, one or two minions by minionsCount, then places each active one on its
    /// marker and starts its entrance move. Case 2 dereferences both objects, so it needs both
    /// minions set.
    /// </summary>
    void OnMinionCall()
    {
        switch (minionsCount)
        {
            case 0:
                if (minionLeft != null)
                {
                    minionLeft.SetActive(false);
                }
                if (minionRight != null)
                {
                    minionRight.SetActive(false);
                }
                break;
            case 1:
                // Left is chosen when there is no right minion. Otherwise the left one must exist
                // and either be forced, or win a coin flip (Random.Range(0, 2) yields 0 or 1)
                // while right is not forced. With both forced flags set, left wins.
                bool leftMinion = (minionRight == null || (minionLeft != null && (forceLeftMinion || (UnityEngine.Random.Range(0, 2) == 0 && !forceRightMinion))));
                if (leftMinion)
                {
                    minionLeft.SetActive(true);
                    if (minionRight != null)
                    {
                        minionRight.SetActive(false);
                    }
                }
                else
                {
                    minionRight.SetActive(true);
                    if (minionLeft != null)
                    {
                        minionLeft.SetActive(false);
                    }
                }
                break;
            case 2:
                minionLeft.SetActive(true);
                minionRight.SetActive(true);
                break;
        }
        // activeInHierarchy is used so that a minion whose parent is inactive gets no entrance.
        if (minionLeft != null && minionLeft.activeInHierarchy)
        {
            minionLeft.transform.position = this.minionLeftPos.position;
            minionLeft.transform.rotation = this.minionLeftPos.rotation;
            // CurrentMove must be set before OnStartNewMove so that the move started is the
            // entrance.
            minionLeftChar.CurrentMove = minionFightDirector.minionLeftEntrance;
            minionLeftChar.IsDead = false;
            minionLeftChar.SendMessage("OnStartNewMove");
        }
        if (minionRight != null && minionRight.activeInHierarchy)
        {
            minionRight.transform.position = this.minionRightPos.position;
            minionRight.transform.rotation = this.minionRightPos.rotation;
            minionRightChar.IsDead = false;
            minionRightChar.CurrentMove = minionFightDirector.minionRightEntrance;
            minionRightChar.SendMessage("OnStartNewMove");
        }
    }

    /// <summary>
    /// Every minion still alive and active plays the escape move and slides to a point 7 units
    /// sideways and 1.5 back from its marker. The left one moves along the marker's right axis and
    /// the right one against it. Update hides the living minions 1.5 seconds later.
    /// </summary>
    void OnMinionEscape()
    {
        if (minionLeftChar != null && !minionLeftChar.IsDead && minionLeftChar.gameObject.activeSelf)
        {
            Vector3 finalPos = this.minionLeftPos.position + this.minionLeftPos.transform.right * 7 + this.minionLeftPos.transform.forward * -1.5f;
            minionLeftChar.CurrentMove = minionFightDirector.escapeMove;
            minionLeftChar.SendMessage("OnStartNewMove");
            minionLeft.gameObject.GetComponent<CharacterScriptedMovement>().OnSetScriptedMovement(finalPos, this.minionLeftPos.rotation, CameraManager.EasingTypes.EaseInQuad, 1.0f, false, 0.7f, true, 0.88f, true);
        }
        if (minionRightChar != null && !minionRightChar.IsDead && minionRightChar.gameObject.activeSelf)
        {
            Vector3 finalPos = this.minionRightPos.position + this.minionRightPos.transform.right * -7 + this.minionRightPos.transform.forward * -1.5f;
            minionRightChar.CurrentMove = minionFightDirector.escapeMove;
            minionRightChar.SendMessage("OnStartNewMove");
            minionRight.gameObject.GetComponent<CharacterScriptedMovement>().OnSetScriptedMovement(finalPos, this.minionRightPos.rotation, CameraManager.EasingTypes.EaseInQuad, 1.0f, false, 0.7f, true, 0.88f, true);
        }
        deactivateMinionsTime = TimeManager.Instance.MasterSource.TotalTime + 1.5f;
    }

    /// <summary>
    /// Plays the slice's end cutscene when present. Because currentSliceIdx is one-based, equality
    /// with slices.Length means the last slice just ended. Any other slice end leaves loading the
    /// next slice to a separate OnChangeSlice.
    /// </summary>
    void OnSliceEnd()
    {
        if (currentSliceData.endSliceCutscene != null)
        {
            CutscenesManager.Instance.SendMessage("OnPlayCutscene", currentSliceData.endSliceCutscene);
        }

        if (currentSliceIdx == slices.Length)
        {
            beastCharacter.IsDead = true;
            if (usePlayerProjectilesCollider)
            {
                WorldGame.Instance.Player.projectilesCollider.SetActive(false);
            }
            for(int i=0; i<reactivateAtEnd.Length; i++)
            {
                reactivateAtEnd[i].SetActive(true);
            }
            this.gameplayManager.SendMessage("OnBattleSuccess");
        }
    }

    /// <summary>
    /// Forwards the health change to the minion director, then decides whether the slice switches
    /// to its second gameplay. It returns false when there is no second gameplay or when every
    /// threshold in changeConditionMin is used. changeConditionMax needs at least as many entries
    /// as changeConditionMin.
    /// </summary>
    public bool OnCheckHealthChange(float newHealth, float maxHealth)
    {
        if (minionFightDirector != null)
        {
            minionFightDirector.OnCheckHealthChange(newHealth, maxHealth);
        }

        if (currentSliceData.secondGameplay == GameplaysManager.GameplayTypes.None || changeCondIdx >= currentSliceData.changeConditionMin.Length)
        {
            return false;
        }

        bool changeGameplayCond = false;
        switch (currentSliceData.changeCondition)
        {
            case GameplaysManager.GameplayChangeConditions.BeastHealthUnderPerc:
                // The threshold is drawn anew on each call and drops by 13 points while the beast
                // is stunned. With min 40, max 60, a draw of 50, a stun and maxHealth 1000, the
                // limit is 370, so newHealth 360 triggers.
                float perc = UnityEngine.Random.Range(currentSliceData.changeConditionMin[changeCondIdx], currentSliceData.changeConditionMax[changeCondIdx]);

                if (beastCharacter.IsStunned)
                {
                    perc -= 13.0f;
                }

                changeGameplayCond = (newHealth <= maxHealth * perc * 0.01f);
                break;
            case GameplaysManager.GameplayChangeConditions.BeastHealthUnderPercAndAttack:
                // This condition ignores the configured ranges and always uses 25 percent; any
                // condition not listed leaves the result false.
                perc = 25f;
                changeGameplayCond = (newHealth <= maxHealth * perc * 0.01f);
                break;
        }

        if (changeGameplayCond)
        {
            cutscenesManager.SendMessage("OnPlayCutscene", currentSliceData.changeCutscene);
            // Advancing the index makes the next check use the next threshold pair and stops once
            // the list runs out.
            changeCondIdx++;
        }

        return changeGameplayCond;
    }

    /// <summary>
    /// Plays the same change cutscene and advances the same index as a health trigger, without
    /// testing health or secondGameplay; it is still bounded by the threshold count.
    /// </summary>
    void OnForceChangeGameplay()
    {
        if (changeCondIdx >= currentSliceData.changeConditionMin.Length)
        {
            return;
        }
        cutscenesManager.SendMessage("OnPlayCutscene", currentSliceData.changeCutscene);
        changeCondIdx++;
    }

    /// <summary>
    /// After the reset, OnChangeSlice loads slices[0], sets the index to 1 and resets beast health.
    /// With an empty slices array nothing loads.
    /// </summary>
    void OnRestart()
    {
        currentSliceIdx = 0;
        changeCondIdx = 0;
        OnChangeSlice();
    }

    void OnNotifyPlayerRevive()
    {
        mainBeastGO.SendMessage("OnNotifyPlayerRevive");
    }

    /// <summary>
    /// Replaces the current slice's move sequences, then tells the beast so that it switches to
    /// them.
    /// </summary>
    void OnForceSliceMoveSequence(MoveSequence[] newMoveSequence)
    {
        currentSliceData.MoveSequences = newMoveSequence;
        beastCharacter.SendMessage("TutorialForcedSequence");
    }

    /// <summary>
    /// Does nothing once every slice has loaded, so currentSliceData stays on the last one.
    /// Otherwise the index rises before the lookup. Beast health is the slice maximum times the
    /// minion and difficulty coefficients: 1000 with one minion on hard gives 1000 × 0.85 × 1.56 =
    /// 1326.
    /// </summary>
    void OnChangeSlice()
    {
        bool newSlice = (currentSliceIdx < slices.Length);

        if (newSlice)
        {
            currentSliceIdx++;
            changeCondIdx = 0;

            currentSliceData = slices[currentSliceIdx - 1];
            if (currentSliceData.shuffleMoveSequences)
            {
                OnShuffleMoveSequence();
            }
            mainBeastGO.SendMessage("OnSliceChanged");
            playerGO.SendMessage("OnSliceChanged");
            float beastHealth = currentSliceData.beastMaxHealth * getMinionsCountHealthCoeff() * getDifficultyHealthCoeff();
            Debug.Log("BEAST HEALTH" + beastHealth);
            beastCharacter.SendMessage("OnResetHealth", beastHealth);
            beastCharacter.SendMessage("OnResetStunEnergy", currentSliceData.beastMaxStun);
        }
    }

    void OnShuffleMoveSequence()
    {
        GameUtils.Shuffle(currentSliceData.MoveSequences);
    }

    /// <summary>
    /// Scaling is skipped, returning 1, only when there are no minions and at least one anchor is
    /// missing. Hard, nightmare and hell use 1.56, 2.6 and 2.8, steeper than the damage table. Hell
    /// with zero minions and both anchors set still gives 2.8.
    /// </summary>
    float getDifficultyHealthCoeff()
    {
        float coeff = 1.0f;
        if (minionsCount == 0 && (minionLeftPos == null || minionRightPos == null))
        {
            coeff = 1.0f;
        }
        else
        {
            switch (this.difficulty)
            {
                case MonsterSpawner.SpawnDifficulty.easy:
                    coeff = 0.75f;
                    break;
                case MonsterSpawner.SpawnDifficulty.medium:
                    coeff = 1.0f;
                    break;
                case MonsterSpawner.SpawnDifficulty.hard:
                    coeff = 1.56f;
                    break;
                case MonsterSpawner.SpawnDifficulty.nightmare:
                    coeff = 2.6f;
                    break;
                case MonsterSpawner.SpawnDifficulty.hell:
                    coeff = 2.8f;
                    break;
            }
        }
        return coeff;
    }

    /// <summary>
    /// Same gate as the difficulty coefficient. With both anchors set, 0, 1 or 2 minions give 0.7,
    /// 0.85 or 1; any other count gives 1.
    /// </summary>
    float getMinionsCountHealthCoeff()
    {
        float coeff = 1.0f;
        if (minionsCount == 0 && (minionLeftPos == null || minionRightPos == null))
        {
            coeff = 1.0f;
        }
        else
        {
            switch (this.minionsCount)
            {
                case 0:
                    coeff = 0.7f;
                    break;
                case 1:
                    coeff = 0.85f;
                    break;
                case 2:
                    coeff = 1.0f;
                    break;
            }
        }
        return coeff;
    }

    //
    // Unity Update Methods
    //

    void Awake()
    {
        //delete destroyables
        if (UniqueBattle && bool.Parse(DataManager.GetGenericData(this.name + "UniqueBattleFinished", false)))
        {
            // Destroy only takes effect at the end of the frame, so the return keeps a finished
            // unique battle from caching references or reading its parent.
            Destroy(this.gameObject);
            return;
        }

        // These lookups assume the singletons already exist and that this object has a parent,
        // since transform.parent is dereferenced directly.
        gameplayManager = GameplaysManager.Instance;
        cutscenesManager = CutscenesManager.Instance;
        playerGO = GameManager.Instance.playerGO;
        monsterSpawner = transform.parent.GetComponent<MonsterSpawner>();
        playerCharacter = playerGO.GetComponent<Character>();
        if (mainBeastGO != null)
        {
			beastCharacter = mainBeastGO.GetComponent<Character>();
        }
        minionFightDirector = this.gameObject.GetComponent<MinionFightDirector>();
        if (minionLeft != null)
        {
            minionLeftChar = minionLeft.GetComponent<Character>();
        }
        if (minionRight != null)
        {
            minionRightChar = minionRight.GetComponent<Character>();
        }
        if (monsterSpawner != null)
        {
            relativizePositions = monsterSpawner.relativizePositions;
        }
        // Recorded before any RelativizePositions call, so OnRespawnBattle can return to the
        // authored pose.
        this.positionsContainerStartPos = positionsContainer.transform.position;
        this.positionsContainerStartRot = positionsContainer.transform.rotation;
        if (mainBeastGO != null)
        {
            mainBeastActiveAtBeginning = mainBeastGO.activeSelf;
        } else {
			mainBeastActiveAtBeginning = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!this.enabled)
        {
            return;
        }

        // The master time source drives the delayed deactivation, not Unity's frame time.
        float currTime = TimeManager.Instance.MasterSource.TotalTime;

        //save minion since the monster spawner moves it to a new position on death
        if (gameplayManager.currentGameplayType == GameplaysManager.GameplayTypes.Fight)
        {
            // During the Fight gameplay, active minions are snapped back to their markers every
            // frame.
            if (minionLeft != null && minionLeft.activeSelf)
            {
                minionLeft.transform.position = this.minionLeftPos.position;
                minionLeft.transform.rotation = this.minionLeftPos.rotation;
            }
            if (minionRight != null && minionRight.activeSelf)
            {
                minionRight.transform.position = this.minionRightPos.position;
                minionRight.transform.rotation = this.minionRightPos.rotation;
            }
        }

        // Fires once per escape, because the deadline goes back to -1 first. Only minions not
        // marked dead are hidden; dead ones keep their current state.
        if (deactivateMinionsTime > 0 && currTime > deactivateMinionsTime)
        {
            deactivateMinionsTime = -1.0f;
            if (minionRight != null && !minionRightChar.IsDead)
            {
                minionRight.SetActive(false);
            }
            if (minionLeft != null && !minionLeftChar.IsDead)
            {
                minionLeft.SetActive(false);
            }
        }
    }
}
