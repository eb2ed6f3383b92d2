using System.Collections.Generic;
using UnityEngine;

// Achievements popup: one row per achievement of the current world (its tier in progress, or the last one), cloned from
// ItemTemplate (children tfName, tfDescription, tfProgress: UITextField; btCollect: UIButton, shown while a reward waits).
public class UIAchievementsMenu : MonoBehaviour
{
	public GameObject ItemTemplate;
	public Transform Content;
	public UIButton btClose;

	private List<GameObject> m_pItems = new List<GameObject>();
	private Dictionary<UIButton, AchievementData> m_kCollectButtons = new Dictionary<UIButton, AchievementData>();

	private void Awake()
	{
		ItemTemplate.SetActive(false);
		if (btClose != null)
		{
			btClose.onReleaseEvent.AddTarget(gameObject, "Signal_OnCloseRelease");
		}
	}

	private void OnShow(UIPopup popup)
	{
		Refresh();
	}

	public void Refresh()
	{
		for (int i = 0; i < m_pItems.Count; i++)
		{
			Destroy(m_pItems[i]);
		}
		m_pItems.Clear();
		m_kCollectButtons.Clear();

		foreach (Achievement kAchi in AchievementsManager.Instance.GetWorldAchievements())
		{
			// A waiting reward first, else the tier in progress, else the last tier.
			AchievementData kData = kAchi.Steps.Find(d => d.CanCollect);
			if (kData == null)
			{
				kData = kAchi.CurrentTier ?? kAchi.Steps[kAchi.Steps.Count - 1];
			}
			GameObject pItem = Instantiate(ItemTemplate, Content != null ? Content : ItemTemplate.transform.parent);
			pItem.SetActive(true);
			pItem.transform.Find("tfName").GetComponent<UITextField>().text = LocalizationsManager.GetLocaleString("achievement_name_" + kData.ID);
			pItem.transform.Find("tfDescription").GetComponent<UITextField>().text = kData.GetLocalizedDescription();
			pItem.transform.Find("tfProgress").GetComponent<UITextField>().text = kData.CurrentStep + "/" + kData.TotalSteps;
			UIButton pCollect = pItem.transform.Find("btCollect").GetComponent<UIButton>();
			pCollect.gameObject.SetActive(kData.CanCollect);
			pCollect.onReleaseEvent.AddTarget(gameObject, "Signal_OnCollectRelease");
			m_kCollectButtons[pCollect] = kData;
			m_pItems.Add(pItem);
		}
	}

	private void Signal_OnCollectRelease(UIButton button)
	{
		AchievementData kData;
		if (!m_kCollectButtons.TryGetValue(button, out kData))
		{
			return;
		}
		GameAudioManager.Instance.PlaySound("Interface/click", false);
		AchievementsManager.Instance.CollectReward(kData);
		Refresh();
	}

	private void Signal_OnCloseRelease(UIButton button)
	{
		GameAudioManager.Instance.PlaySound("Interface/click", false);
		UIManager.Instance.PopPopup();
	}
}
