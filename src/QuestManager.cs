using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class QuestManager : MonoBehaviour 
{
	public static QuestManager Instance = null;
	public static bool SaveAndLoad = true;
	public static float QuestMenuDelay = 2.0f;
	public static bool DontOpenQuestMenu = false;
	public static bool DontShowQuestMenu = false;
	
	[HideInInspector] public bool  Started = false;
	[HideInInspector] public List<WorldEntity> QuestEntities;
	[HideInInspector] public List<Quest> Quests;
	[HideInInspector] public List<Quest> NormalQuests;
	[HideInInspector] public List<Quest> ActiveQuests;
	[HideInInspector] public List<Quest> DailyQuests = new List<Quest>();
	[HideInInspector] public List<Quest> CurrentDailyQuests = new List<Quest>();

	[HideInInspector] public int SelectedQuestIndex = 0;
	
	private float m_fTimer = 0f;
	private static long ONE_SECOND = 1000;
	private static long ONE_MINUTE = ONE_SECOND * 60;
	private static long ONE_HOUR = ONE_MINUTE * 60;
	private static long DAILY_QUEST_TIMEOUT = ONE_HOUR * 24;
	private static long m_LastDailyStartTime = 0;
	
	private Transform DailyQuestsObject = null;
	private List<Quest> m_kDailyQuestsPool_1 = new List<Quest>();
	private List<Quest> m_kDailyQuestsPool_2 = new List<Quest>();
	private List<Quest> m_kDailyQuestsPool_3 = new List<Quest>();
	private List<Quest> m_kRecentDailyQuests = new List<Quest>();

	private int m_iOldCompleted = 0;
	public static readonly string QUEST_MSG_EVENT = "QuestMsgEvent";

	public static int GetBehaviourID()
	{
		return 695064839;
	}

	// MONO
	private void Awake()
	{
		Instance = this;
		
		NormalQuests = gameObject.GetComponentsInChildren<Quest>().ToDynList();
		
		Quests = gameObject.GetComponentsInChildren<Quest>().ToDynList();
		ActiveQuests = new List<Quest>();

		QuestEntities = FindObjectsOfType<WorldEntity>().ToDynList();

		InitializeDailyQuests();
	}

	private void Update()
	{
		UpdateDailyTimer();
	}

	private void OnEnable()
	{
		if (Application.loadedLevelName == "Epos")
		{
			EposSpecificEvents.FirstEposCheck();
		}
	}

	public bool IsActive (Quest pQuest) 
	{
		if (ActiveQuests == null)
		{
			return false;
		}

		for (int i = 0, iLen = ActiveQuests.Count; i < iLen; ++i)
		{
			if (ActiveQuests[i] == pQuest)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public bool IsActive (string strQuestName)
	{
		GameObject kObj = GameObject.Find(strQuestName);
		if (kObj == null)
		{
			return false;
		}

		Quest kQuest = kObj.GetComponent<Quest>();
		if (kQuest == null)
		{
			return false;
		}

		return IsActive(kQuest);
	}

	public void DisableNewStatus ()
	{
		if (ActiveQuests == null)
		{
			return;
		}

		for (int i = 0; i < ActiveQuests.Count; i++)
		{
			if (ActiveQuests[i].GetCurrentStep() == null)
			{
				ActiveQuests.RemoveAt(i--);
			}
			else
			{
				ActiveQuests[i].GetCurrentStep().IsNew = false;
				ActiveQuests[i].GetCurrentStep().SaveStepData();
				ActiveQuests[i].SaveQuestData();
			}
		}
	}

	// MAIN
	public void StartAvailableQuests () 
	{
		Started = true;

		if (HasCompletedAllNormalQuests() && ExistsAnyDailyQuest())
		{
			StartDailyQuests();
		}
		else
		{
			StartQuests(false);
		}
	}

	public bool HasElennaOnlyQuests()
	{
		for (int i = ActiveQuests.Count, j = 0; j < i; ++j)
		{
			if (ActiveQuests[j].ElennaOnlyQuest)
			{
				return true;
			}
		}		

		return false;
	}
	
	// QUESTS
	private void StartQuests (bool bNewQ = false) 
	{
		List<Quest> aOldQuests = ActiveQuests.ToArray().ToDynList();

		ActiveQuests.Clear();
	
		int iLenght = Quests.Count;
		bool bShowQuest = false;

		for (int i = 0; i < iLenght; ++i)
		{
			Quest tQuest = Quests[i];

			if (!tQuest.IsAvailable())
			{
				continue;
			}

			if (tQuest.Steps.Count == 0)
			{
				continue;
			}

			if (tQuest.IsDailyQuest)
			{
				tQuest.Steps[0].StepName = GetQuestTitle(tQuest, true);
				tQuest.Steps[0].StepDescription = GetQuestDecription(tQuest, 0, true);
				
				if (ActiveQuests.Contains(tQuest))
					continue;

				Debug.LogWarning("daily quest --> " + tQuest.name);
			}

			if (!aOldQuests.Contains(tQuest) &&
				tQuest.GetCurrentStep().IsNew)
			{
				if (!tQuest.IsChain() || tQuest.StepsCompleted <= 0)
				{
					bShowQuest = true;
				}
			}

			string sQuestTitle = GetQuestTitle(tQuest, tQuest.IsDailyQuest);

			for (int j = tQuest.Steps.Count, k = 0; k < j; ++k)
			{
				tQuest.Steps[k].Deactivate();
				tQuest.Steps[k].StepName = sQuestTitle;
				tQuest.Steps[k].StepDescription = GetQuestDecription(tQuest, k, tQuest.IsDailyQuest);
			}

			tQuest.GetCurrentStep().Activate();

			ActiveQuests.Add(tQuest);
		}

		// no quest started so lets try again
		if ((aOldQuests.Count <= 0) && CheckNullableQuests())
		{
			StartQuests();
			return;
		}
		
		SelectedQuestIndex = 0;

		UpdateQuestEntities();

		if (bShowQuest)
		{
			Debug.LogWarning("new quests available !");
		}
		
		if (ActiveQuests.Count == 1 && ActiveQuests[0].StepsBackup[0].Type == QuestStep.StepType.FILLER)
		{
			Debug.Log("filler dont show menu");
	   		return;
		}

		if (bShowQuest || bNewQ || !HasCompletedAllDailyQuests() && aOldQuests.Count <= 0)
			StartCoroutine(NewQuests());

		if (ActiveQuests.Count == 0)
		{
			WorldGame.Instance.HUD.ShowQuestInfo(null, string.Empty);
			return;
		}

		PrintQuests(ref ActiveQuests);

		WorldGame.Instance.HUD.ShowQuestInfo(ActiveQuests[SelectedQuestIndex].GetCurrentStep(), (SelectedQuestIndex + 1) + "/" + ActiveQuests.Count);
		MasterCartographerIcon.RefreshMasterCartographerIcons();
	}

	private string GetQuestTitle(Quest currQuest, bool isDaily = false)
	{
		string questName = currQuest.gameObject.name;

		if (!isDaily)
		{
			questName = currQuest.gameObject.name.Substring(currQuest.gameObject.name.IndexOf('_', 0) + 1);
		}

		string replacement_key = questName + "_title";

		string localized_string = LocalizationsManager.GetLocaleString(replacement_key);
		if (localized_string.StartsWith(replacement_key))
		{
			localized_string = currQuest.StepsBackup[0].StepName;
		}

		return localized_string;
	}

	private string GetQuestDecription(Quest currQuest, int stepIndex, bool isDaily = false)
	{
		string questName = currQuest.gameObject.name;

		if (!isDaily)
		{
			questName = currQuest.gameObject.name.Substring(currQuest.gameObject.name.IndexOf('_', 0) + 1);
		}

		string replacement_key = questName + "_step" + (stepIndex + 1);

		string localized_string = LocalizationsManager.GetLocaleString(replacement_key);
		if (localized_string.StartsWith(replacement_key))
		{
			localized_string = currQuest.StepsBackup[stepIndex].StepDescription;
		}

		return localized_string;
	}

	private IEnumerator NewQuests()
	{
		while (UIWorldMapPage.IsFading)
		{
			yield return new WaitForEndOfFrame();
		}

		// in tutorial
		while (TutorialsManager.Instance.InTutorial && 
			   TutorialsManager.Instance.ActiveTutorialName != "Collectables_Tutorial")
		{
			yield return new WaitForEndOfFrame();
		}

		if (!DontShowQuestMenu)
		{
			WorldGame.Instance.QuestMenu.gameObject.GetComponent<UIAnimatedPopup>().Delay = QuestMenuDelay;

			UIQuestMenu controller = UIRoot.Instance.OpenPopup("QuestMenu").GetComponent<UIQuestMenu>();
			controller.NewQuests = true;
		}

		DontShowQuestMenu = false;
		QuestMenuDelay = 0.3f;
	}

	public void SwitchToCompleted()
	{
		for (int i = ActiveQuests.Count, j = 0; j < i; ++j)
		{
			QuestStep kStep = ActiveQuests[j].GetCurrentStep();
			
			if (kStep.IsCompleted)
			{
				SelectedQuestIndex = j;
				
				WorldGame.Instance.HUD.ShowQuestInfo(kStep, (SelectedQuestIndex + 1) + "/" + ActiveQuests.Count, false);
				
				return;
			}
		}
	}

	public void UpdateHUDQuestInfo()
	{
		WorldGame.Instance.HUD.ShowQuestInfo(ActiveQuests[SelectedQuestIndex].GetCurrentStep(), (SelectedQuestIndex + 1) + "/" + ActiveQuests.Count, false);
	}

	public void CollectReward ()
	{
		Debug.Log ("CollectReward " + ActiveQuests[SelectedQuestIndex].GetQuestId() + " - GetCurrentStep= " + ActiveQuests[SelectedQuestIndex].GetCurrentStep().StepID);

		ActiveQuests[SelectedQuestIndex].GetCurrentStep().GiveReward();
		
		StartAvailableQuests();
	}
	
	public QuestStep GetCurrentActiveStep ()
	{
		return (ActiveQuests[SelectedQuestIndex].GetCurrentStep());
	}

	public bool CheckNullableQuests()
	{
		bool bAnnuled = false;

		foreach(Quest tQuest in ActiveQuests)
		{
			if (tQuest.IsNullable)
			{
				foreach(Quest tQuestReq in tQuest.QuestRequirements )
				{
					tQuestReq.AnnulQuest();
				}

				tQuest.GetCurrentStep().Deactivate();

				bAnnuled = true;
			}
		}

		return bAnnuled;
	}

	public void CheckIfCompleted ()
	{
		StartCoroutine(CheckCompleted());
	}

	private IEnumerator CheckCompleted ()
	{
		yield return new WaitForSeconds(0.6f);
	
		int iLen = ActiveQuests.Count;

		for (int i = 0; i < iLen; ++i)
		{
			ActiveQuests[i].CheckIfCompleted();
		}
	}

	private bool HasCompletedQuestInternal (Quest pQuestRequired, ref List<Quest> aQuests) 
	{		
		if (pQuestRequired == null)
		{
			return true;
		}

		for (int i = aQuests.Count, j = 0; j < i; ++j)
		{
			Quest pQuest = aQuests[j];

			if (!pQuest.IsCompleted &&
				(pQuest == pQuestRequired))
			{
				return false;
			}
		}
		
		return true;
	}

	public bool HasCompletedAllNormalQuests()
	{
		bool bCompletedAll = true;

		for (int i = NormalQuests.Count, j = 0; j < i; ++j)
		{
			Quest pQuest = NormalQuests[j];

			if (pQuest.IsDailyQuest)
			{
				continue;
			}
			
			if (!pQuest.IsCompleted)
			{
				bCompletedAll = false;
			}
		}
		
		return bCompletedAll;
	}

	private bool HasCompletedNormalQuest (Quest pQuest)
	{
		return HasCompletedQuestInternal(pQuest, ref NormalQuests);
	}

	private bool HasCompletedDailyQuest (Quest pQuest)
	{
		return HasCompletedQuestInternal(pQuest, ref Quests);
	}

	public bool HasCompleted (Quest pQuest)
	{
		if (pQuest == null)
		{
			return true;
		}

		if (pQuest.IsDailyQuest)
		{
			return HasCompletedDailyQuest(pQuest);
		}

		return HasCompletedNormalQuest(pQuest);
	}

	public void PrintQuests(ref List<Quest> aQuests)
	{
		int iLen = aQuests.Count;

		string sLog = "======== Available Quests ========= \n";

		for (int i = 0; i < iLen; ++i)
		{
			sLog += aQuests[i].name + ",";
		}
		
		Debug.Log(sLog);
	}

	public void AddQuestEntity(WorldEntity pEntity)
	{
		if (QuestEntities.Contains(pEntity))
			return;
		
		QuestEntities.Add(pEntity);
	}

	private void UpdateQuestEntities ()
	{
		int iLen = QuestEntities.Count;
		bool bActive = true;

		for (int i = 0; i < iLen; ++i)
		{
			if (QuestEntities[i] != null)
			{
				QuestEntities[i].CheckActivation(bActive);
			}
		}
	}
	
	private void SkipFirst(UIButton pButton)
	{
		SkipQuest(0);
	}
	
	private void SkipSecond(UIButton pButton)
	{
		SkipQuest(1);
	}
	
	private void SkipThird(UIButton pButton)
	{
		SkipQuest(2);
	}

	private void SkipQuest(int iIndex)
	{
		Quest pQuest = iIndex < ActiveQuests.Count ? ActiveQuests[iIndex] : null;

		if (pQuest == null)
		{
			return;
		}

		if (GameData.Gems >= pQuest.SkipCost)
		{
			for (int i = 0; i < pQuest.Steps.Count; i++)
			{
				QuestStep tStep = pQuest.Steps[i];
				tStep.HasRewards = false;
				tStep.Complete();
			}

			GameData.RemoveGems(pQuest.SkipCost);
			UIRoot.Instance.ClosePopup("QuestMenu");
		}
		else
		{
			Manager<UIManager>.Get().PushPopup("StorePopup");
			Manager<UIManager>.Get().FrontPopup.GetComponent<UIStorePopup>().SetStoreType(UIStorePopup.StoreTypes.Gems);
		}
	}

	public int GetTotalQuests (WorldGame.WorldType eType)
	{
		switch (eType)
		{
			case WorldGame.WorldType.NANOOK:
				return 33;
				
			case WorldGame.WorldType.SEPRON:
				return 32;
				
			case WorldGame.WorldType.EPOS:
				return 30;
		}
		
		return -1;
	}

	public int GetTotalQuests (string strName)
	{
		switch (strName)
		{
			case "Nanook":
				return GetTotalQuests(WorldGame.WorldType.NANOOK);

			case "Sepron":
				return GetTotalQuests(WorldGame.WorldType.SEPRON);

			case "Epos":
				return GetTotalQuests(WorldGame.WorldType.EPOS);
		}
		
		return -1;
	}

	public int GetCompletedQuestsPercent (string strName)
	{
		if (Application.loadedLevelName == strName)
		{
		    int iPerc = int.Parse(DataManager.GetGenericData(strName + "Percent", 0.0f));
			int iCompleted = 0;

			int iCurCompleted = 0;
			int iVal = NormalQuests.Count;
			
			for (int i = 0; i < iVal; ++i)
			{
				if (NormalQuests[i].IsCompleted)
				{
					iCurCompleted++;
				}
			}

			if (NormalQuests.Count == 0)
			{
				iCurCompleted = 100;
			}

			Debug.LogWarning(iCurCompleted + "/" + iVal);
			iCompleted = iVal > 0 ? (int)(((float)iCurCompleted / (float)iVal) * 100) : iCurCompleted;
			
			iPerc = iCompleted;
			
			string name = Application.loadedLevelName;
			DataManager.SetGenericData(name + "Percent", iPerc);
			
			return iPerc;
		}
		
		return int.Parse(DataManager.GetGenericData(strName + "Percent", 0.0f));
	}

	// SAVE
	public void SaveActiveQuests ()
	{
		WorldGame.Instance.BeastQuestDB.WaitForCommit();
		
		for (int i = ActiveQuests.Count, j = 0; j < i; ++j)
		{
			ActiveQuests[j].SaveQuestData();
			
			List<QuestStep> aSteps = ActiveQuests[j].StepsBackup;
			
			for (int k = aSteps.Count, l = 0; l < k; ++l)
			{
				aSteps[l].SaveStepData();
			}
		}

		WorldGame.Instance.BeastQuestDB.Commit();
	}

	// Quest messaging
	public void Notify(string strFunction, object kData, bool bAll = false)
	{
		if (HasActiveDailyQuests())
		{
			NotifyDailyQuests(strFunction, kData, bAll);
		}
		else
		{
			NotifyQuests(strFunction, kData, bAll);
		}
	}

	private void NotifyQuests(string strFunction, object kData, bool bAll)
	{
		if (bAll)
		{
			for (int i = 0; i < NormalQuests.Count; ++i)
			{
				NormalQuests[i].SendMessage(strFunction, kData, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			for (int i = 0; i < ActiveQuests.Count; ++i)
			{
				ActiveQuests[i].SendMessage(strFunction, kData, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	private void NotifyDailyQuests(string strFunction, object kData, bool bAll)
	{
		if (bAll)
		{
			for (int i = 0; i < DailyQuests.Count; ++i)
			{
				DailyQuests[i].SendMessage(strFunction, kData, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			for (int i = 0; i < CurrentDailyQuests.Count; ++i)
			{
				CurrentDailyQuests[i].SendMessage(strFunction, kData, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public void DebugCompleteQuest ()
	{
		if (HasActiveDailyQuests())
		{
			for (int i = 0; i < CurrentDailyQuests.Count; ++i)
			{
				if (!CurrentDailyQuests[i].IsCompleted)
				{
					CurrentDailyQuests[i].GetCurrentStep().Complete();
					return;
				}
			}
		}
		else
		{
			ActiveQuests[0].GetCurrentStep().Complete();
		}
	}

	// DAILIES
	public int GetDailyQuestRemainingSeconds()
	{
		long now = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
		
		long remaining = m_LastDailyStartTime + DAILY_QUEST_TIMEOUT - now;
		return Mathf.CeilToInt(remaining / (float)ONE_SECOND);
	}

	private void InitializeDailyQuests()
	{
		m_kDailyQuestsPool_1.Clear();
		m_kDailyQuestsPool_2.Clear();
		m_kDailyQuestsPool_3.Clear();
		
		GameObject kDaily = GameObject.Find("DailyQuests");
		if (kDaily == null)
		{
			return;
		}

		DailyQuestsObject = kDaily.transform;
		if (DailyQuestsObject == null)
		{
			return;
		}

		m_kDailyQuestsPool_1 = DailyQuestsObject.Find("Pool_1").GetComponentsInChildren<Quest>().ToDynList();
		m_kDailyQuestsPool_2 = DailyQuestsObject.Find("Pool_2").GetComponentsInChildren<Quest>().ToDynList();
		m_kDailyQuestsPool_3 = DailyQuestsObject.Find("Pool_3").GetComponentsInChildren<Quest>().ToDynList();

		foreach (Quest kDailyQuest in m_kDailyQuestsPool_1)
		{
			DailyQuests.Add(kDailyQuest);
		}
		
		foreach (Quest kDailyQuest in m_kDailyQuestsPool_2)
		{
			DailyQuests.Add(kDailyQuest);
		}
		
		foreach (Quest kDailyQuest in m_kDailyQuestsPool_3)
		{
			DailyQuests.Add(kDailyQuest);
		}

		LoadDailyQuests();
	}

	private void LoadDailyQuests()
	{
		string name = Application.loadedLevelName;

		m_LastDailyStartTime = long.Parse(DataManager.GetGenericData(name + "m_LastDailyStartTime", DAILY_QUEST_TIMEOUT + DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond + 1));
		
		CurrentDailyQuests.Clear();
		m_kRecentDailyQuests.Clear();

		string q1 = DataManager.GetGenericData(name + "DailyQuest_1", "none");
		string q2 = DataManager.GetGenericData(name + "DailyQuest_2", "none");
		string q3 = DataManager.GetGenericData(name + "DailyQuest_3", "none");

		bool bNoSaves = (q1 == "none" && q2 == "none" && q3 == "none");

		if (bNoSaves && Application.loadedLevelName.StartsWith("Nanook"))
		{
			m_kRecentDailyQuests.Add(GetDailyQuestFromID("Daily_Nanook"));
			m_kRecentDailyQuests.Add(GetDailyQuestFromID("Daily_DarkFang"));
		}
		
		if (bNoSaves && Application.loadedLevelName == "Sepron")
		{
			m_kRecentDailyQuests.Add(GetDailyQuestFromID("Daily_Sepron"));
			m_kRecentDailyQuests.Add(GetDailyQuestFromID("Daily_SharkEye"));
		}
		
		if (bNoSaves && Application.loadedLevelName == "Epos")
		{
			m_kRecentDailyQuests.Add(GetDailyQuestFromID("Daily_FlameBird"));
			m_kRecentDailyQuests.Add(GetDailyQuestFromID("Daily_Specter"));
		}

		if (q1 != "none")
		{
			Quest pQuest = GetDailyQuestFromID(q1);
			CurrentDailyQuests.Add(pQuest);
			m_kRecentDailyQuests.Add(pQuest);
		}
		
		if (q2 != "none")
		{
			Quest pQuest = GetDailyQuestFromID(q2);
			CurrentDailyQuests.Add(pQuest);
			m_kRecentDailyQuests.Add(pQuest);
		}
		
		if (q3 != "none")
		{
			Quest pQuest = GetDailyQuestFromID(q3);
			CurrentDailyQuests.Add(pQuest);
			m_kRecentDailyQuests.Add(pQuest);
		}
	}

	private void UpdateDailyTimer ()
	{
		if (CurrentDailyQuests.Count <= 0)
		{
			return;
		}
		
		if (m_LastDailyStartTime <= 0)
		{
			return;
		}

		long now = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
		
		if (TimeManager.time - m_fTimer > 1.0f)
		{
			m_fTimer = TimeManager.time;
		
			long remaining = m_LastDailyStartTime + DAILY_QUEST_TIMEOUT - now;
			
			WorldGame.Instance.HUD.UpdateDailyQuestsTime(GetSystemTimeString(remaining));
		}
		
		if (m_LastDailyStartTime > 0 && now - m_LastDailyStartTime > DAILY_QUEST_TIMEOUT)
		{
			m_LastDailyStartTime = now;
			Debug.LogWarning("Daily Quests RESET! Time ran out!");
			
			NewDailyQuests();
		}
	}

	private void NewDailyQuests()
	{		
		if (WorldGame.Instance != null &&
			WorldGame.Instance.QuestMenu.gameObject.activeSelf)
		{			
			UIRoot.Instance.ClosePopup("QuestMenu");
		}

		Quests.Clear();
		
		FakeCompleteRemainingDailyQuests();
		
		GenerateDailyQuests();
		StartAvailableQuests();
	}
	
	private void FakeCompleteRemainingDailyQuests()
	{
		for (int i = 0; i < CurrentDailyQuests.Count; ++i)
		{
			Quest kQuest = CurrentDailyQuests[i];
			kQuest.IsCompleted = true;
			kQuest.SaveQuestData();
		}
	}
	
	private string GetSystemTimeString(long now)
	{
		int s = (int)(((now / ONE_SECOND) % 60));
		int m = (int)(((now / ONE_MINUTE) % 60));
		int h = (int)(((now / ONE_HOUR) % 24));
		
		string ss = s < 10 ? "0" + s : s.ToString();
		string mm = m < 10 ? "0" + m : m.ToString();
		string hh = h < 10 ? "0" + h : h.ToString();

		return hh + ":" + mm + ":" + ss;
	}

	private Quest GetDailyQuestFromID(string strID)
	{
		for (int i = 0; i < DailyQuests.Count; ++i)
		{
			if (strID == DailyQuests[i].name)
			{
				return DailyQuests[i];
			}
		}
		
		return null;
	}
	
	private int GetDailyQuestsCompletedCount()
	{
		int iCount = CurrentDailyQuests.Count;
		int iCompleted = 0;
		
		for (int i = 0; i < iCount; ++i)
		{
			if (CurrentDailyQuests[i].IsCompleted)
			{
				iCompleted++;
			}
		}
		
		return iCompleted;
	}

	public void CompletedDailyQuests()
	{
		string name = Application.loadedLevelName;
		DataManager.SetGenericData(name + "DailyRewardCollected", true);
		GameData.AddGems((int)BeastQuestDataLoader.Instance.GetConfigValue("Daily_Gems_Prize"));

		// play sounds
		GameAudioManager.Instance.PlaySound("open_chest", 1f);
		GameAudioManager.Instance.PlaySound("boost_equip");
	}

	private void DebugNewDailyQuests ()
	{
		GameManager.Instance.StartCoroutine(DebugNewDailyQuestsTask());
	}

	private IEnumerator DebugNewDailyQuestsTask()
	{
		string name = Application.loadedLevelName;
		DataManager.SetGenericData(name + "DailyRewardCollected", false);
		
		WorldGame.Instance.HUD.questButton.State = UIButton.StateType.DISABLED;
		
		yield return new WaitForSeconds(2);
		
		if (WorldGame.Instance.QuestMenu.gameObject.activeSelf)
		{
			UIRoot.Instance.ClosePopup("QuestMenu");
		}

		yield return new WaitForSeconds(5);

		NewDailyQuests();

		WorldGame.Instance.HUD.questButton.State = UIButton.StateType.NORMAL;
	}

	private void StartDailyQuests()
	{
		int dailyQuestsCompleted = GetDailyQuestsCompletedCount();
		bool bForceNewQ = false;

		if (dailyQuestsCompleted != m_iOldCompleted)
		{
			bForceNewQ = true;
		}
		
		m_iOldCompleted = dailyQuestsCompleted;

		if (CurrentDailyQuests.Count == 0)
		{
			Quests.Clear();
			GenerateDailyQuests();
		}

		for (int i = 0; i < CurrentDailyQuests.Count; ++i)
		{
			Quest pQuest = CurrentDailyQuests[i];
			Quests.Add(pQuest);
			
			pQuest.GetBackupStep().StepName = GetQuestTitle(pQuest, true);
			pQuest.GetBackupStep().StepDescription = GetQuestDecription(pQuest, 0, true);
		}
		
		StartQuests(bForceNewQ);
	}
	
	private void GenerateDailyQuests()
	{
		string name = Application.loadedLevelName;
		
		m_LastDailyStartTime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
		DataManager.SetGenericData(name + "m_LastDailyStartTime", m_LastDailyStartTime);
		
		DataManager.SetGenericData(name + "DailyRewardCollected", false);
		
		CurrentDailyQuests.Clear();

		Quest kQuestPool_1 = null;
		Quest kQuestPool_2 = null;
		Quest kQuestPool_3 = null;
		
		int iGenericWorldConfigOption = UnityEngine.Random.Range(0, 7);
		
		if (iGenericWorldConfigOption == 1)
		{
			kQuestPool_1 = GetDailyFromPool(ref m_kDailyQuestsPool_1);
			kQuestPool_2 = GetDailyFromPool(ref m_kDailyQuestsPool_3);
			kQuestPool_3 = GetDailyFromPool(ref m_kDailyQuestsPool_2);
		}
		else
		if (iGenericWorldConfigOption == 2)
		{
			kQuestPool_1 = GetDailyFromPool(ref m_kDailyQuestsPool_2);
			kQuestPool_2 = GetDailyFromPool(ref m_kDailyQuestsPool_1);
			kQuestPool_3 = GetDailyFromPool(ref m_kDailyQuestsPool_3);
		}
		else
		if (iGenericWorldConfigOption == 3)
		{
			kQuestPool_1 = GetDailyFromPool(ref m_kDailyQuestsPool_2);
			kQuestPool_2 = GetDailyFromPool(ref m_kDailyQuestsPool_3);
			kQuestPool_3 = GetDailyFromPool(ref m_kDailyQuestsPool_1);
		}
		else
		if (iGenericWorldConfigOption == 4)
		{
			kQuestPool_1 = GetDailyFromPool(ref m_kDailyQuestsPool_3);
			kQuestPool_2 = GetDailyFromPool(ref m_kDailyQuestsPool_1);
			kQuestPool_3 = GetDailyFromPool(ref m_kDailyQuestsPool_2);
		}
		else
		if (iGenericWorldConfigOption == 5)
		{
			kQuestPool_1 = GetDailyFromPool(ref m_kDailyQuestsPool_3);
			kQuestPool_2 = GetDailyFromPool(ref m_kDailyQuestsPool_2);
			kQuestPool_3 = GetDailyFromPool(ref m_kDailyQuestsPool_1);
		}
		else
		{
			kQuestPool_1 = GetDailyFromPool(ref m_kDailyQuestsPool_1);
			kQuestPool_2 = GetDailyFromPool(ref m_kDailyQuestsPool_2);
			kQuestPool_3 = GetDailyFromPool(ref m_kDailyQuestsPool_3);
		}

		kQuestPool_1.RandomizeCounts();
		kQuestPool_2.RandomizeCounts();
		kQuestPool_3.RandomizeCounts();

		kQuestPool_1.DailySlot = name + "DailyQuest_1";
		kQuestPool_2.DailySlot = name + "DailyQuest_2";
		kQuestPool_3.DailySlot = name + "DailyQuest_3";

		DataManager.SetGenericData(name + "DailyQuest_1", kQuestPool_1.name);
		DataManager.SetGenericData(name + "DailyQuest_2", kQuestPool_2.name);
		DataManager.SetGenericData(name + "DailyQuest_3", kQuestPool_3.name);
				
		CurrentDailyQuests.Add(kQuestPool_1);
		CurrentDailyQuests.Add(kQuestPool_2);
		CurrentDailyQuests.Add(kQuestPool_3);
		
		m_kRecentDailyQuests.Clear();

		DataManager.SetGenericData(name + "RecentDailyQuest_1", kQuestPool_1.name);
		DataManager.SetGenericData(name + "RecentDailyQuest_2", kQuestPool_2.name);
		DataManager.SetGenericData(name + "RecentDailyQuest_3", kQuestPool_3.name);
		
		m_kRecentDailyQuests.Add(kQuestPool_1);
		m_kRecentDailyQuests.Add(kQuestPool_2);
		m_kRecentDailyQuests.Add(kQuestPool_3);
	}
	
	private bool IsRecentDaily(Quest pQuest)
	{
		return m_kRecentDailyQuests.Contains(pQuest);
	}

	public bool HasCollectedDailyReward()
	{
		string name = Application.loadedLevelName;
		return bool.Parse(DataManager.GetGenericData(name + "DailyRewardCollected", false));
	}
	
	private Quest GetDailyFromPool (ref List<Quest> aPool)
	{
		int iLenght = aPool.Count;
		List<Quest> aSelectables = new List<Quest>();

		for (int i = 0; i < iLenght; ++i)
		{
			Quest pQuest = aPool[i];

			if (!pQuest.IsCompleted &&
				!CurrentDailyQuests.Contains(pQuest) &&
				!IsRecentDaily(pQuest))
			{
				aSelectables.Add(pQuest);
			}
		}

		if (aSelectables.Count <= 0)
		{
			Debug.LogWarning("=====  GLOBAL RESET OF DAILY QUESTS =====");

			RefreshDailyQuests (ref aPool);
			
			return GetDailyFromPool (ref aPool);
		}
		
		Quest pSelectedQ = aSelectables[UnityEngine.Random.Range(0, aSelectables.Count)];

		return (pSelectedQ);
	}
	
	private void RefreshDailyQuests(ref List<Quest> aPool)
	{
		foreach(Quest tQuest in aPool)
		{
			tQuest.ResetQuest();
		}
	}
	
	public bool HasActiveDailyQuests()
	{
	    if (DailyQuestsObject == null)
		{
			return false;
		}

		return (CurrentDailyQuests.Count == 3);
	}
	
	public bool HasCompletedAllDailyQuests()
	{
		if (CurrentDailyQuests == null || CurrentDailyQuests.Count <= 0)
		{
			return false;
		}
		
		for (int i = CurrentDailyQuests.Count, j = 0; j < i; ++j)
		{
			if (!CurrentDailyQuests[j].IsCompleted)
			{
				return false;
			}
		}
		
		return true;
	}
	
	private bool ExistsAnyDailyQuest()
	{
	    if (DailyQuestsObject == null)
		{
			return false;
		}
		
		return (m_kDailyQuestsPool_1.Count > 0 &&
				m_kDailyQuestsPool_2.Count > 0 &&
				m_kDailyQuestsPool_3.Count > 0);
	}
}
