using System;
using System.Collections;
using UnityEngine;

// In-game tutorials, shown once each (watched flags in PlayerPrefs). A tutorial's object is the child of this object named
// after it (shown while it runs; it receives the notifications). A tutorial ends on its completion notification, or, when it
// has none (info tutorials), on the next tap.
public class TutorialsManager : Manager<TutorialsManager>
{
	public static bool TutorialsEnabled = true;

	public static TutorialsManager Instance { get { return Manager<TutorialsManager>.Get(); } }

	[HideInInspector]
	public bool InTutorial = false;
	[HideInInspector]
	public string ActiveTutorialName = string.Empty;

	// Tutorial name -> the notification that completes it.
	private static readonly string[,] k_aEndMessages = new string[,]
	{
		{ "Attack_Tutorial", "AttackedInTutorial" },
		{ "ChargedAttack_Tutorial", "ChargedAttackedInTutorial" },
		{ "Evade_Tutorial", "EvadedInTutorial" },
		{ "UseShield_Tutorial", "UsedShieldInTutorial" },
		{ "Swipe_Tutorial", "TutorialSwipeComplete" },
		{ "Collectables_Tutorial", "PickedTutorialCollectable" }
	};

	private string m_strEndMessage = null;
	private float m_fStartTime;
	private GameObject m_pTutorialObj;

	private static string GetEndMessage(string strName)
	{
		for (int i = 0; i < k_aEndMessages.GetLength(0); i++)
		{
			if (k_aEndMessages[i, 0] == strName)
			{
				return k_aEndMessages[i, 1];
			}
		}
		return null;
	}

	public bool HasWatched(string strName)
	{
		return PlayerPrefs.GetInt("TutorialWatched_" + strName, 0) == 1;
	}

	public void ShowTutorial(string strName)
	{
		if (!TutorialsEnabled || InTutorial || HasWatched(strName))
		{
			return;
		}
		PlayerPrefs.SetInt("TutorialWatched_" + strName, 1);
		PlayerPrefs.Save();

		InTutorial = true;
		ActiveTutorialName = strName;
		m_strEndMessage = GetEndMessage(strName);
		m_fStartTime = Time.realtimeSinceStartup;
		Transform tTutorial = transform.Find(strName);
		m_pTutorialObj = tTutorial != null ? tTutorial.gameObject : null;
		if (m_pTutorialObj != null)
		{
			m_pTutorialObj.SetActive(true);
		}
	}

	// Shows the tutorial after fDelay seconds and then iFrames more frames.
	public void ShowTutorialDelayed(string strName, float fDelay, int iFrames = 0)
	{
		if (!TutorialsEnabled || HasWatched(strName))
		{
			return;
		}
		StartCoroutine(ShowTutorialDelayedTask(strName, fDelay, iFrames));
	}

	private IEnumerator ShowTutorialDelayedTask(string strName, float fDelay, int iFrames)
	{
		if (fDelay > 0f)
		{
			yield return new WaitForSeconds(fDelay);
		}
		for (int i = 0; i < iFrames; i++)
		{
			yield return null;
		}
		ShowTutorial(strName);
	}

	// A game event for the running tutorial: handed to its object; its completion notification ends it.
	public void NotifyTutorial(string strName, string strMessage)
	{
		if (!InTutorial || ActiveTutorialName != strName)
		{
			return;
		}
		if (m_pTutorialObj != null)
		{
			m_pTutorialObj.SendMessage(strMessage, SendMessageOptions.DontRequireReceiver);
		}
		if (strMessage == m_strEndMessage)
		{
			EndTutorial();
		}
	}

	private void EndTutorial()
	{
		if (m_pTutorialObj != null)
		{
			m_pTutorialObj.SetActive(false);
		}
		m_pTutorialObj = null;
		InTutorial = false;
		ActiveTutorialName = string.Empty;
		m_strEndMessage = null;
		if (TimeManager.Instance.MasterSource.TimeMultiplier == 0f)
		{
			TimeManager.Instance.MasterSource.TimeMultiplier = 1f;
		}
	}

	private void Update()
	{
		if (InTutorial && m_strEndMessage == null && Input.GetMouseButtonDown(0) && Time.realtimeSinceStartup - m_fStartTime >= 0.5f)
		{
			EndTutorial();
		}
	}
}
