/*
 * Tracks one step of the Quest on the same GameObject: what must happen, how far the player has
 * got, and when the step is done. Activate shows the step's scene objects, and the handlers below
 * (CollectItem, KilledEnemy, InteractWithObject and others) check the step type, the current step
 * and quest availability before they advance a counter or flag and save. Update reads those values
 * every frame and calls Complete once the target is met. Complete can wait first, then marks the
 * step done, saves, tells QuestManager and queues any follow-up dialog or cutscene. LoadStepData
 * must run before SaveStepData, because it creates the QuestStepData that holds the saved values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Quest component is required because GetQuest finds it with GetComponent on this same
/// GameObject.
/// </summary>
[RequireComponent (typeof (Quest))]
public class QuestStep : MonoBehaviour
{
	public string StepID;
	public string StepName;
	public string StepDescription;
	public StepType Type;
	public GenericTaskTypes GenericStepType;

	public bool IsNew = true;
	public bool ShowStepNotification = true;
	
	public bool IsCompleted;
	public bool HasRewards;
	/// <summary>
	/// Set by the first CheckIfCompleted call so that its work runs only once. ResetStepData does
	/// not clear it.
	/// </summary>
	public bool HasChecked;
	public Dialog DialogAfterQuest;
	public Cutscene CutsceneAfterQuest;
	
	/// <summary>
	/// SaveStepData copies this into the saved data, but nothing in this class changes it.
	/// </summary>
	public int RandomValue;

	public string WaitMsgEventString;
	
	/// <summary>
	/// Used with FixItemsTransform and m_bFixed so that Activate can re-enable hidden collectible
	/// items at most once per instance.
	/// </summary>
	public bool FixQuestItems;
	public Transform FixItemsTransform;
	private bool m_bFixed;

	/// <summary>
	/// Seconds that Complete waits before finishing the step. Zero or a negative value finishes at
	/// once.
	/// </summary>
	public float WaitTimeBeforeComplete;
	
	public enum GenericTaskTypes {
		None,
		PerfectBlocks,
		Evades,
		PowerAttacksAnyLevel,
		PowerAttackMaxLevel,
		PowerFinishAnyLevel,
		PowerFinishMaxLevel,
		ScareRabbit,
		ScareCrow,
		RepairShield,
		DrinkPotion,
		GoldByTappingEnv,
		ComboMin,
		ComboMiddle,
		ComboMax,
		AduroChest,
		CleanBattle,
		NoShieldBattle,
		NoEvadesBattle,
		ThirtySecondsBattle,
		OpenShell,
		OpenFlowers,
		ScareCrabs,
		Blocks,
		Fishing,
		FishingBig,
		ScareBeetles,
		BrokeJar,
		WinBowChallenge,
		BrokeBarrel,
		ScareFireToad,
	};
	
	/// <summary>
	/// The type decides which handler accepts events and which counter or flag Update checks.
	/// </summary>
	public enum StepType
	{
		DIALOGUE,
		INTERACT,
		COLLECT_ITEM,
		KILL,
		REACH,
		FISH,
		EXPLORE,
		GENERIC_TASK,
		FILLER,
		WAIT_MSG_EVENT,
	}
	
	// Dialogue
	public Character.ID CharID;
	/// <summary>
	/// A KillCount of exactly 1 has its own rules: IsSpecialCase holds completion while the battle
	/// HUD is visible, and GetStatus shows no x/y counter.
	/// </summary>
	public int KillCount;
	public Dialog QuestDialog;
	
	// Collect
	public Item.ItemID ItemToCollect;
	/// <summary>
	/// Also the target count for GENERIC_TASK steps, which count progress in ItemsCollected.
	/// </summary>
	public int ItemToCollectCount;
	public GameObject ObjectToReach;
	
	public GameObject ObjectToInteractObj;
	public string ObjectToInteract;
	public int InteractTimes;
	/// <summary>
	/// When set, interactions whose name contains AccumulateWhenDisabledName are counted in
	/// DataManager even while this step is not current. CheckIfCompleted reads that count later.
	/// </summary>
	public bool AccumulateWhenDisabled;
	public string AccumulateWhenDisabledName;
	
	public FishData.FishTypes FishTypeToCatch;
	public int FishToCatchCount;
	public int FishesCatched;

	/// <summary>
	/// Explore removes each zone once it is reached, so the list holds only the zones still left.
	/// </summary>
	public List<GameObject> ZonesToExplore = new List<GameObject>();
	
	// Rewards
	public int ExpReward;
	public int GoldReward;
	public int GemsReward;
	public int PotionsReward;
	
	/// <summary>
	/// Filled lazily by GetQuest. GiveReward reads the field directly, so GetQuest must have been
	/// called before it.
	/// </summary>
	private Quest m_pQuest;

	/// <summary>
	/// These completion flags are not saved. Only IsCompleted and the counters go through
	/// QuestStepData.
	/// </summary>
	private bool m_bDialogComplete;
	public int ItemsCollected;
	public int CurrentKills;
	public int InteractedCount;

	private bool m_bReceivedEvent;
	
	private bool m_bInteracted;
	private bool m_bReached;
	private bool m_bExplored;
	
	/// <summary>
	/// True while CompleteDelayed is waiting. It stops the repeated Complete calls from Update from
	/// finishing the step early.
	/// </summary>
	private bool m_bWaitingForCompletition;
	
	private float m_fUpdateTimer;
	
	public QuestStepData QuestStepSavedData;
	
	public static int GetBehaviourID()
	{
		return 917318995;
	}
	
	public void Activate()
	{
		// HACK to make sure that Elenna is following first step
		if (WorldGame.Instance.ElennaNPC != null && !WorldGame.Instance.ElennaNPC.IsControlledByPlayer()
			&& GetQuest().ElennaOnlyQuest)
		{
			WorldGame.Instance.ElennaNPC.ForceElennaPlayer();
		}
		
		// Sends the quest's start message by name through SendMessage each time this step
		// activates while OnStart is set.
		if (GetQuest().OnStart && GetQuest().OnQuestStartTarget != null
			&& !string.IsNullOrEmpty(GetQuest().OnQuestStartFunction))
		{
			Debug.Log("Quest " + name+ " on start event -> "+GetQuest().OnQuestStartFunction);
			GetQuest().OnQuestStartTarget.SendMessage(GetQuest().OnQuestStartFunction);
		}
		
		if (ObjectToInteractObj != null)
			ObjectToInteractObj.SetActive(true);
		
		if (ObjectToReach != null)
		{
			if(ObjectToReach.name.Contains("ReachSatchelStep1"))
			{
				Debug.Log("BACO QUI");
			}
			ObjectToReach.SetActive(true);
		}
		
		if (Type == StepType.EXPLORE)
		{
			// GetComponent gives null when the component is missing, so every zone in the list
			// needs a ReachTrigger.
			foreach (GameObject zone in ZonesToExplore)
			{
				ReachTrigger p = zone.GetComponent<ReachTrigger>();
				p.gameObject.SetActive(true);
			} 
		}
		
		// Runs only for quests that save single steps, where restored progress could leave too few
		// items in the scene to finish the step.
		if (FixQuestItems && GetQuest().SaveSingleSteps && !m_bFixed)
		{
			m_bFixed = true;
			if (FixItemsTransform == null)
				Debug.LogError("Missing fix items transform in " + name);
			
			// The first call also includes inactive children, while the count below includes only
			// active ones.
			Item[] pChilds = FixItemsTransform.GetComponentsInChildren<Item>(true);
			int itemsActive = FixItemsTransform.GetComponentsInChildren<Item>().Length;
			
			// Example: 5 needed, 2 collected, 1 still active; since 1 < 3, every inactive item
			// under the transform is re-enabled.
			if (itemsActive < ItemToCollectCount - ItemsCollected)
			{
				int iCount = pChilds.Length;
				for (int i = 0; i < iCount; ++i)
				{
					if (!pChilds[i].gameObject.activeInHierarchy)
					{
						pChilds[i].gameObject.SetActive(true);
						// Saves the item's re-enabled state so it lasts past the next load.
						GameUtils.SavePersistentStatus(pChilds[i].gameObject);
					}
				}
			}
		}
		
		if (Type == StepType.FILLER)
		{
			// Runs on GameManager, so the coroutine's life does not depend on this component being
			// enabled.
			GameManager.Instance.StartCoroutine(FillerQuest());
		}
	}
	
	/// <summary>
	/// Finishes a filler step with no player action: it waits for the reward popup to close, hides
	/// the bow HUD meanwhile, then completes and rewards.
	/// </summary>
	IEnumerator FillerQuest()
	{
		yield return new WaitForEndOfFrame();
		
		while (WorldGame.Instance.RewardPopup.gameObject.activeSelf)
			yield return new WaitForEndOfFrame();
		
		if (Elenna.BowEnabled)
			WorldGame.Instance.BowHUD.gameObject.SetActive(false);
		
		// If WaitTimeBeforeComplete is above zero, Complete only starts the delay, so GiveReward
		// runs before IsCompleted is set.
		Complete();
		GiveReward();
		
		yield return new WaitForEndOfFrame();
		
		// hack
		QuestManager.Instance.ActiveQuests.Clear();
		QuestManager.Instance.StartAvailableQuests();
		
		yield return new WaitForEndOfFrame();
		
		while (DialogsManager.Instance.IsInDialog)
			yield return new WaitForEndOfFrame();
		
		if (Elenna.BowEnabled)
			WorldGame.Instance.BowHUD.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Hides the step's interact, reach and explore objects. It is the reverse of Activate, with no
	/// saving.
	/// </summary>
	public void Deactivate()
	{
		if (ObjectToInteractObj != null)
			ObjectToInteractObj.SetActive(false);
		
		if (ObjectToReach != null)
			ObjectToReach.SetActive(false);
		
		if (Type == StepType.EXPLORE)
		{
			foreach (GameObject zone in ZonesToExplore)
			{
				ReachTrigger p = zone.GetComponent<ReachTrigger>();
				p.gameObject.SetActive(false);
			} 
		}
	}
	
	public void DestroyItems()
	{
		if (ObjectToReach != null)
			UnityEngine.Object.Destroy(ObjectToReach);
		
		if (Type == StepType.EXPLORE)
		{
			// The list may already be shorter, since Explore removes zones as they are reached, so
			// only the zones left are destroyed.
			print(ZonesToExplore.Count);
			for(int i = 0; i < ZonesToExplore.Count; i++)
				UnityEngine.Object.Destroy(ZonesToExplore[i]);
		}
	}
	
	/// <summary>
	/// Rebuilds the save key, restores counters and IsNew, and ends with Deactivate, so a loaded
	/// step stays hidden until Activate runs.
	/// </summary>
	public void LoadStepData()
	{
		// With saving off, QuestStepSavedData stays null, so ResetStepData and SaveStepData must
		// not rely on it.
		if (!QuestManager.SaveAndLoad)
			return;
		
		// GameObject.Find looks up only active objects, by the stored name.
		ObjectToInteractObj = GameObject.Find(ObjectToInteract);
		
		// Example: quest object "Q", third entry in Steps (index 2), Type KILL gives
		// "q=Q_step=2_type=KILL". Reordering Steps changes the key, so saved progress no longer
		// matches.
		StepID = "q=" + gameObject.name + "_step=" + GetQuest().Steps.IndexOf(this) + "_type=" + Type;
		QuestStepSavedData = new QuestStepData();
		QuestStepSavedData.Load(StepID, this);
		
		IsCompleted = QuestStepSavedData.IsCompleted;
		CurrentKills = QuestStepSavedData.CurrentKills;
		ItemsCollected = QuestStepSavedData.ItemsCollected;
		InteractedCount = QuestStepSavedData.InteractedCount;
		FishesCatched = QuestStepSavedData.FishesCatched;
		
		IsNew = QuestStepSavedData.IsNew;
		
		Deactivate();
	}
	
	/// <summary>
	/// Writes counters, IsCompleted, RandomValue and IsNew to storage. It returns early unless both
	/// global saving and the quest's SaveSingleSteps are on.
	/// </summary>
	public void SaveStepData()
	{
		if (!QuestManager.SaveAndLoad)
			return;
		
		if (!GetQuest().SaveSingleSteps)
			return;
		
		QuestStepSavedData.IsCompleted = IsCompleted;
		QuestStepSavedData.ItemsCollected = ItemsCollected;
		QuestStepSavedData.CurrentKills = CurrentKills;
		QuestStepSavedData.InteractedCount = InteractedCount;
		QuestStepSavedData.FishesCatched = FishesCatched;
		QuestStepSavedData.RandomValue = RandomValue;
		QuestStepSavedData.IsNew = IsNew;
		
		QuestStepSavedData.Save();
	}
	
	/// <summary>
	/// Clears all progress and both the runtime and saved copies, then reactivates the step. It
	/// loads first if no saved data exists yet.
	/// </summary>
	public void ResetStepData()
	{
		if (QuestStepSavedData == null)
			LoadStepData();
		
		IsCompleted = false;
		m_bDialogComplete = false;
		
		m_bReceivedEvent = false;
		
		m_bInteracted = false;
		m_bReached = false;
		m_bExplored = false;
		
		ItemsCollected = 0;
		CurrentKills = 0;
		InteractedCount = 0;
		FishesCatched = 0;
		
		IsNew = true;
		
		QuestStepSavedData.IsCompleted = false;
		QuestStepSavedData.ItemsCollected = 0;
		QuestStepSavedData.CurrentKills = 0;
		QuestStepSavedData.InteractedCount = 0;
		QuestStepSavedData.FishesCatched = 0;
		QuestStepSavedData.IsNew = true;
		
		// Activate runs before the save, so the start message and item fix-up happen as on a fresh
		// start.
		Activate();
		
		QuestStepSavedData.Save();
	}

	/// <summary>
	/// Calls Complete every frame while the target is met and the step is not done yet. Complete
	/// and CompleteInternal handle these repeat calls.
	/// </summary>
	void Update()
	{
		if (IsCompleted)
			return;
		
		if (IsSpecialCase())
			return;
		
		if (Type == StepType.DIALOGUE)
		{
			if (m_bDialogComplete)
				Complete();
		}
		else if (Type == StepType.COLLECT_ITEM)
		{
			// Uses >= because CollectItem does not clamp, so ItemsCollected can go past the
			// target.
			if (ItemsCollected >= ItemToCollectCount)
				Complete();
		}
		else if (Type == StepType.KILL)
		{
			if (CurrentKills >= KillCount)
				Complete();
		}
		else if (Type == StepType.INTERACT)
		{
			if (m_bInteracted)
				Complete();
		}
		else if (Type == StepType.REACH)
		{
			if (m_bReached)
				Complete();
		}
		else if (Type == StepType.FISH)
		{
			if (FishesCatched >= FishToCatchCount)
				Complete();
		}
		else if (Type == StepType.EXPLORE)
		{
			if (m_bExplored)
				Complete();
		}
		else if (Type == StepType.GENERIC_TASK)
		{
			if (ItemsCollected >= ItemToCollectCount)
				Complete();
		}
		else if (Type == StepType.WAIT_MSG_EVENT)
		{
			if (m_bReceivedEvent)
				Complete();
		}
	}
	
	/// <summary>
	/// Keeps a single-kill step open while the battle HUD is visible, so it completes only after
	/// the battle UI closes.
	/// </summary>
	bool IsSpecialCase()
	{
		if (Type == StepType.KILL && KillCount == 1 && WorldGame.Instance.BattleHUD.gameObject.activeSelf)
		{
			// do not complete, wait before battle end event!
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Applies kills or interactions counted while the step was inactive: it copies the DataManager
	/// count into InteractedCount, saves, and completes once InteractTimes is reached.
	/// </summary>
	public void CheckIfCompleted()
	{
		if (HasChecked)
			return;
		
		HasChecked = true;
		
		if (AccumulateWhenDisabled)
		{
			if (Type == StepType.INTERACT && ObjectToInteract == AccumulateWhenDisabledName)
			{
				// The stored value is parsed as a string, with 0 as the default when nothing was
				// stored.
				InteractedCount = int.Parse(DataManager.GetGenericData( name + "TempCollectedTreasures", 0));
				
				SaveStepData();
				
				Debug.LogWarning("has collected befoore ----------------- " + InteractedCount + " " + InteractTimes);
				
				string msg = "\n" + LocalizationsManager.GetLocaleString("quest_step_completed");
				
				if (InteractedCount < InteractTimes)
					msg = string.Empty;
				
				if (InteractedCount >= InteractTimes)
					WorldGame.Instance.StartCoroutine(CompleteAfterInteraction());
				
				// Shows the HUD line only when at least one interaction was recorded.
				if (InteractedCount != 0)
				WorldGame.Instance.GenericHUD.ShowQuestStep(GetStatus() + msg);
			}
		}
	}
	
	/// <summary>
	/// Sets the interact flag after 0.6 seconds; Update then completes the step on the next frame.
	/// </summary>
	IEnumerator CompleteAfterInteraction()
	{
		yield return new WaitForSeconds(0.6f);
		
		m_bInteracted = true;
	}
	
	/// <summary>
	/// Holds the follow-up dialog until the battle HUD, equipment menu and level-up popup are all
	/// closed.
	/// </summary>
	IEnumerator TryToShowDialog()
	{
		while (WorldGame.Instance.BattleHUD.gameObject.activeSelf)
			yield return new WaitForEndOfFrame();
		
		UIArtifactCollectedMenu pCollectedArtifactMenu = UIRoot.Instance.GetComponentInChildren<UIArtifactCollectedMenu>();
		while (pCollectedArtifactMenu != null)
			yield return new WaitForEndOfFrame();
		
		while (WorldGame.Instance.EquipmentMenu.gameObject.activeSelf)
			yield return new WaitForEndOfFrame();
		
		while (WorldGame.Instance.LevelUpPopup.gameObject.activeSelf)
			yield return new WaitForEndOfFrame();
		
		DialogsManager.Instance.ShowDialog(DialogAfterQuest, null);
	}
	
	/// <summary>
	/// Waits the given seconds and one more frame, then finishes the step and skips the waiting
	/// check.
	/// </summary>
	IEnumerator CompleteDelayed(float fTimeToWait)
	{
		yield return new WaitForSeconds(fTimeToWait);
		yield return new WaitForEndOfFrame();
		
		CompleteInternal(true);
		
		m_bWaitingForCompletition = false;
	}
	
	/// <summary>
	/// Example with a 2-second wait: the first Update call sets the flag and starts
	/// CompleteDelayed. Later calls reach CompleteInternal, which returns because the flag is set.
	/// After 2 seconds the coroutine finishes the step.
	/// </summary>
	public void Complete()
	{
		if (!m_bWaitingForCompletition && WaitTimeBeforeComplete > 0f)
		{
			m_bWaitingForCompletition = true;
			Debug.LogWarning("Wait additional time after complete ... "+WaitTimeBeforeComplete+" seconds");
			GameManager.Instance.StartCoroutine(CompleteDelayed(WaitTimeBeforeComplete));
		}
		else
		{
			CompleteInternal();
		}
	}
	
	/// <summary>
	/// The order matters: IsCompleted is set and saved before QuestManager is told and the step
	/// objects are hidden.
	/// </summary>
	private void CompleteInternal(bool bSkipWait = false)
	{
		if (!bSkipWait && m_bWaitingForCompletition)
			return;
		
		if (DialogAfterQuest != null)
		{
			GameManager.Instance.StartCoroutine(TryToShowDialog());
		}
		
		if (CutsceneAfterQuest != null)
		{
			// Runs on QuestManager, so the coroutine does not depend on this component's state.
			QuestManager.Instance.StartCoroutine(StartCutscene());
		}
		
		print("[ ! ] completed step " + StepName + " of Quest " + GetQuest().name + " type " + Type);
		IsCompleted = true;
		
		SaveStepData();
		
		QuestManager.Instance.SwitchToCompleted();
		Deactivate();
		
		// Ends any fishing session still running once a fishing step completes.
		if (Type == StepType.FISH && WorldGame.Instance.CurrentFishingSpot != null)
		{
			 WorldGame.Instance.CurrentFishingSpot.QuitFishingSession();
		}
	}
	
	/// <summary>
	/// While a dialog is open, marks it to fade afterwards and not fade out. It then waits for
	/// battle and the reward page to close before playing the cutscene.
	/// </summary>
	IEnumerator StartCutscene()
	{
		while (DialogsManager.Instance.IsInDialog)
		{
			DialogsManager.Instance.CurrentDialog.FadeAfterDialog = true;
			DialogsManager.Instance.CurrentDialog.DontFadeOut = true;
			yield return new WaitForEndOfFrame();
		}
		
		while (WorldGame.Instance.BattleHUD.gameObject.activeSelf)
			yield return new WaitForEndOfFrame();
		
		while (UIRoot.Instance.IsOpen ("RewardPage"))
			yield return new WaitForEndOfFrame();
		
		CutscenesManager.Instance.SendMessage("OnPlayCutscene", CutsceneAfterQuest);
	}
	
	public void GiveReward()
	{
		// Counts this step toward the quest, completes the quest once it can, and then removes
		// this step from it.
		m_pQuest.StepsCompleted++;
		
		if (!m_pQuest.IsCompleted && m_pQuest.CanComplete())
			m_pQuest.Complete();
		
		m_pQuest.RemoveStep(this);
	}
	
	public Quest GetQuest()
	{
		if (m_pQuest == null)
			m_pQuest = GetComponent<Quest>();
		
		return m_pQuest;
	}
	
	/// <summary>
	/// Returns the last space-separated word of the status, e.g. "Gold 3/10" gives "3/10". An empty
	/// status gives an empty string.
	/// </summary>
	public string GetStatusStripped()
	{
		string status = GetStatus();
		
		string[] items = status.Split(' ');
		
		string last = items[items.Length-1];
		
		return last;
	}

	public string GetStatus()
	{
		Debug.Log("GetStatus Type " + Type +" CharID "+CharID);
		
		if (Type == StepType.COLLECT_ITEM)
		{
			int iCount = 0;
			if (GetQuest().name == "18b_CollectRelics")
				iCount = 1;
			
			// Shows the count clamped to the target. For the quest named "18b_CollectRelics" the
			// shown total is one higher, e.g. 10 collected of 10 shows "10/11".
			return Item.GetNameFromID(ItemToCollect) + " " + Mathf.Min(ItemsCollected, ItemToCollectCount) + "/" + (ItemToCollectCount + iCount);
		}
		else if (Type == StepType.FISH)
		{
			string sFishType = FishData.GetLocaleString(FishTypeToCatch);
			string catches = sFishType + " " + Mathf.Min(FishesCatched, FishToCatchCount) + "/" + FishToCatchCount;
			
			// For any fish, the fish-type name is replaced by the generic word, and the counter
			// appears only when more than one is needed.
			if (FishTypeToCatch == FishData.FishTypes.AnyFish)
			{
				if (FishToCatchCount > 1)
					catches = LocalizationsManager.GetLocaleString("fish") + " " + Mathf.Min(FishesCatched, FishToCatchCount) + "/" + FishToCatchCount;
				else
					catches = LocalizationsManager.GetLocaleString("fish");
			}
			
			return catches;
		}
		else if (Type == StepType.KILL)
		{
			// default kill - used to do kill in the story -- displayed in quest
			string msgfight = KillCount == 1 ? LocalizationsManager.GetLocaleString("defeated") + " " : string.Empty;
			// The x/y counter appears only for targets above one.
			string kills = string.Empty;
			
			if (KillCount > 1)
				kills = Mathf.Min(CurrentKills, KillCount) + "/" + KillCount;
			
			string nameVillains = Character.GetNameFromID(CharID);
			// In these worlds the boss's own fight gets a "fight" prefix, and in the Nanook world
			// the Nanook entry shows nothing.
			if (WorldGame.Instance.CurrentWorld == WorldGame.WorldType.SEPRON)
			{
				if (nameVillains.Contains("Sepron"))
					msgfight = LocalizationsManager.GetLocaleString("fight") + " ";
			}

			else if (WorldGame.Instance.CurrentWorld == WorldGame.WorldType.NANOOK)
			{
				if (nameVillains.Contains("Nanook"))
				{
					return string.Empty;
				}
			}

			else if (WorldGame.Instance.CurrentWorld == WorldGame.WorldType.EPOS)
			{
				if (nameVillains.Contains("Epos"))
				{
					msgfight = LocalizationsManager.GetLocaleString("fight") + " ";
				}
			}
			
			return msgfight + nameVillains + " " + kills;
		}
		else if (Type == StepType.INTERACT)
		{
			string say_ = string.Empty;
			
			// Single interactions show only the step name.
			if (InteractTimes > 1)
			{
				say_ = " " + Mathf.Min(InteractedCount, InteractTimes) + "/" + InteractTimes;
			}
			
			return StepName + say_;
		}
		else if (Type == StepType.GENERIC_TASK)
		{
			string sGenericTask = string.Empty;
			
			switch (GenericStepType)
			{
			case GenericTaskTypes.PowerAttacksAnyLevel:
			{
				sGenericTask = LocalizationsManager.GetLocaleString("task_pAttackAnyLev");
				break;
			}
			case GenericTaskTypes.PowerFinishAnyLevel:
			{
				sGenericTask = LocalizationsManager.GetLocaleString("task_pFinishAnyLev");
				break;
			}
			case GenericTaskTypes.GoldByTappingEnv:
			{
				sGenericTask = LocalizationsManager.GetLocaleString("task_GoldByTap");
				break;
			}
			case GenericTaskTypes.ScareCrow:
			{
				sGenericTask = LocalizationsManager.GetLocaleString("task_ScareCrows");
				break;
			}
			case GenericTaskTypes.ScareRabbit:
			{
				sGenericTask = LocalizationsManager.GetLocaleString("task_ScareRabbits");
				break;
			}
			case GenericTaskTypes.ScareFireToad:
			{
				sGenericTask = LocalizationsManager.GetLocaleString("task_ScareFireToads");
				break;
			}
			// Other task types build the key from the enum name, e.g. Evades gives "task_Evades".
			default:
			{
				sGenericTask = LocalizationsManager.GetLocaleString("task_" + GenericStepType);
				break;
			}
			}

			return sGenericTask + " " + Mathf.Min(ItemsCollected, ItemToCollectCount) + "/" + ItemToCollectCount;
		}
		else if (Type == StepType.WAIT_MSG_EVENT)
		{
			return StepName;
		}
		
		// REACH, EXPLORE, DIALOGUE and FILLER steps have no status text.
		return string.Empty;
	}
	
	public void RandomizeCounts()
	{
	}
		
	/// <summary>
	/// Adds a gold amount and clamps it to the target. Example: target 100, 90 collected, +25 gives
	/// 115, clamped to 100, and the completed line is shown.
	/// </summary>
	void CollectGold (int iAmount)
	{
		if (IsCompleted)
			return;
		
		if (Type != StepType.COLLECT_ITEM)
			return;
		
		if (GetQuest().GetCurrentStep() != this)
			return;
		
		if (!GetQuest().IsAvailable())
			return;
		
		if (ItemToCollect != Item.ItemID.Gold)
			return;
		
		ItemsCollected += iAmount;
		
		if (ItemsCollected > ItemToCollectCount)
			ItemsCollected = ItemToCollectCount;
		
		string msg = "\n" + LocalizationsManager.GetLocaleString("quest_step_completed");
		
		if (ItemsCollected != ItemToCollectCount)
			msg = string.Empty;
		
		WorldGame.Instance.GenericHUD.ShowQuestStep(GetStatus() + msg);
		
		SaveStepData();
	}
		
	/// <summary>
	/// Counts one item when the type matches. SaveStepData runs even for items of another type.
	/// </summary>
	void CollectItem (Item.ItemID eCollectedItemType)
	{
		if (IsCompleted)
			return;
		
		if (Type != StepType.COLLECT_ITEM)
			return;
		
		if (GetQuest().GetCurrentStep() != this)
			return;
		
		if (!GetQuest().IsAvailable())
			return;
		
		if (ItemToCollect == eCollectedItemType)
		{
			ItemsCollected++;
			
			string msg = "\n" + LocalizationsManager.GetLocaleString("quest_step_completed");
			
			if (ItemsCollected != ItemToCollectCount)
				msg = string.Empty;
			
			// That quest never shows the completed line here.
			if (GetQuest().name == "18b_CollectRelics")
				msg = string.Empty;
			
			WorldGame.Instance.GenericHUD.ShowQuestStep(GetStatus() + msg);
		}
		
		SaveStepData();
	}

	/// <summary>
	/// Counts a kill when the ID matches. Nanook kills update the count but show no HUD line.
	/// </summary>
	void KilledEnemy (Character.ID eKilledID)
	{
		if (IsCompleted)
			return;
		
		if (Type != StepType.KILL)
			return;
		
		if (GetQuest().GetCurrentStep() != this)
			return;
		
		if (!GetQuest().IsAvailable())
			return;
		
		if (CharID == eKilledID)
		{
			CurrentKills++;
			
			string msg = "\n" + LocalizationsManager.GetLocaleString("quest_step_completed");
			
			if (CurrentKills != KillCount)
				msg = string.Empty;
			
			if (CharID != Character.ID.Nanook)
				WorldGame.Instance.GenericHUD.ShowQuestStep(GetStatus() + msg);
		}
		
		SaveStepData();
	}

	void InteractWithObject (string strName)
	{
		if (IsCompleted)
			return;
		
		if (Type != StepType.INTERACT)
			return;
		
		// Runs before the current-step check so that interactions are counted even while this step
		// is not active yet.
		if (AccumulateWhenDisabled && strName.Contains(AccumulateWhenDisabledName))
		{
			int alreadycollected = int.Parse(DataManager.GetGenericData( name + "TempCollectedTreasures", 0));
			alreadycollected += 1;
			
			 DataManager.SetGenericData( name + "TempCollectedTreasures", alreadycollected);
		}
		
		if (GetQuest().GetCurrentStep() != this)
			return;
		
		if (!GetQuest().IsAvailable())
			return;
		
		// Matching is by substring after trimming, so a target "Chest" also matches "Chest_03".
		if (strName.Trim ().Contains (ObjectToInteract.Trim ()))
		{
			InteractedCount++;
			
			if (InteractedCount >= InteractTimes)
				m_bInteracted = true;

			if (ShowStepNotification)
			{
				string msg = "\n" + LocalizationsManager.GetLocaleString("quest_step_completed");
			
				if (!m_bInteracted)
					msg = string.Empty;

				WorldGame.Instance.GenericHUD.ShowQuestStep(GetStatus() + msg);
			}
			
			SaveStepData();
		}
	}
	
	/// <summary>
	/// Sets the reached flag when the given object is the step's target. The flag is checked by
	/// Update.
	/// </summary>
	void Reach (GameObject pObj)
	{
		if (IsCompleted)
			return;
		
		if (Type != StepType.REACH)
			return;
		
		if (ObjectToReach == null)
		{
			Debug.LogWarning ("Object to reach not assigned in quest " + GetQuest().name);
			return;
		}
		
		if (GetQuest().GetCurrentStep() != this)
			return;
		
		if (!GetQuest().IsAvailable())
			return;
		
		if (ObjectToReach == pObj)
		{
			m_bReached = true;
		}
		
		SaveStepData();
	}
	
	/// <summary>
	/// Sets the dialog flag when the finished dialog is QuestDialog. A null dialog is logged and
	/// ignored.
	/// </summary>
	void CompleteDialog (Dialog pDialog)
	{
		if (IsCompleted)
			return;
		
		if (Type != StepType.DIALOGUE)
			return;
		
		if (pDialog == null)
		{
			Debug.LogWarning ("Dialog not assigned in quest " + GetQuest().name);
			return;
		}
		
		if (GetQuest().GetCurrentStep() != this)
			return;
		
		if (!GetQuest().IsAvailable())
			return;
		
		if (QuestDialog == pDialog)
		{
			m_bDialogComplete = true;
		}
		
		SaveStepData();
	}
	
	/// <summary>
	/// Counts a catch when the fish type matches or the step accepts any fish.
	/// </summary>
	void CatchFish (FishData.FishTypes eFish)
	{
		if (IsCompleted)
			return;
		
		if (Type != StepType.FISH)
			return;
		
		if (GetQuest().GetCurrentStep() != this)
			return;
		
		if (!GetQuest().IsAvailable())
			return;
		
		bool bValid = false;
		
		if (FishTypeToCatch == FishData.FishTypes.AnyFish)
			bValid = true;
		else
			bValid = FishTypeToCatch == eFish;
		
		if (!bValid)
			return;
		
		FishesCatched++;
		
		string msg = "\n" + LocalizationsManager.GetLocaleString("quest_step_completed");
		
		if (FishesCatched != FishToCatchCount)
			msg = string.Empty;
		
		WorldGame.Instance.GenericHUD.ShowQuestStep(GetStatus() + msg);
		
		SaveStepData();
	}
	
	/// <summary>
	/// Removes a reached zone and disables it. The step counts as explored when no zones are left.
	/// </summary>
	void Explore (GameObject pObj)
	{
		if (IsCompleted)
			return;
		
		if (Type != StepType.EXPLORE)
			return;
		
		if (!ZonesToExplore.Contains(pObj))
			return;
		
		if (GetQuest().GetCurrentStep() != this)
			return;
		
		if (!GetQuest().IsAvailable())
			return;
		
		Debug.LogWarning ("EXPLORED place " + pObj.name);
		ZonesToExplore.Remove (pObj);
		pObj.SetActive(false);
		
		if (ZonesToExplore.Count == 0)
		{
			m_bExplored = true;
		}
		
		SaveStepData();
	}
	
	/// <summary>
	/// Counts one task of the matching generic type in ItemsCollected, which is the counter Update
	/// compares to ItemToCollectCount.
	/// </summary>
	void GenericTaskDone (GenericTaskTypes genericTaskType)
	{
		if (IsCompleted)
			return;
		
		if (Type != StepType.GENERIC_TASK)
			return;
		
		if (GenericStepType != genericTaskType)
			return;
		
		if (GetQuest().GetCurrentStep() != this)
			return;
		
		if (!GetQuest().IsAvailable())
			return;
		
		ItemsCollected++;
		
		string msg = "\n" + LocalizationsManager.GetLocaleString("quest_step_completed");
		
		if (ItemsCollected != ItemToCollectCount)
			msg = string.Empty;
		
		WorldGame.Instance.GenericHUD.ShowQuestStep(GetStatus() + msg);
		
		SaveStepData();
	}	
	
	/// <summary>
	/// Shows the status for every event while the step is current. Once WaitMsgEventString arrives,
	/// the flag stays set and the completed line is added.
	/// </summary>
	void QuestMsgEvent (string strEvent)
	{
		if (IsCompleted)
			return;
		
		if (Type != StepType.WAIT_MSG_EVENT)
			return;
		
		if (GetQuest().GetCurrentStep() != this)
			return;
		
		if (!GetQuest().IsAvailable())
			return;
		
		string msg = "\n" + LocalizationsManager.GetLocaleString("quest_step_completed");
		
		if (strEvent == WaitMsgEventString)
		{
			m_bReceivedEvent = true;
		}
		
		if (!m_bReceivedEvent)
			msg = string.Empty;
		
		WorldGame.Instance.GenericHUD.ShowQuestStep(GetStatus() + msg);
		
		SaveStepData();
	}
}
