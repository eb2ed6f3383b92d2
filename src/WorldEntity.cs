using UnityEngine;

// Something in a habitat that is there only while the player is in that habitat (its Habitat parent calls
// CheckActivation on entering and Deactivate on leaving) and, when quest-bound, only while its quest conditions hold
// (RequiredQuest active or done; HideAfterQuest not done). Entities outside any habitat are always in range.
// What is shown or hidden is Content (default: its own object).
public class WorldEntity : MonoBehaviour
{
	public GameObject Content;
	public Quest RequiredQuest;
	public Quest HideAfterQuest;

	private bool m_bInRange;

	// bFromQuests: called by QuestManager when the quests change (keeps the range), else by the habitat being entered.
	public void CheckActivation(bool bFromQuests)
	{
		if (!enabled)
		{
			return;
		}

		if (!bFromQuests)
		{
			m_bInRange = true;
		}

		SetShown((m_bInRange || !IsInHabitat()) && QuestConditionsHold());
	}

	public void Deactivate()
	{
		m_bInRange = false;
		SetShown(false);
	}

	bool IsInHabitat()
	{
		for (Transform t = transform.parent; t != null; t = t.parent)
		{
			if (t.GetComponent<Habitat>() != null)
			{
				return true;
			}
		}
		return false;
	}

	bool QuestConditionsHold()
	{
		if (RequiredQuest != null && (QuestManager.Instance == null || (!QuestManager.Instance.IsActive(RequiredQuest) && !RequiredQuest.IsCompleted)))
		{
			return false;
		}

		return HideAfterQuest == null || !HideAfterQuest.IsCompleted;
	}

	void SetShown(bool bShown)
	{
		(Content != null ? Content : gameObject).SetActive(bShown);
	}
}
