using UnityEngine;

// The switches below it form a puzzle: once all are down, SolvedMessage is sent to SolvedTarget (default: itself)
// and the quests get the QuestMsgEvent SolvedMessage.
public class SwitchGroup : MonoBehaviour
{
	public GameObject SolvedTarget;
	public string SolvedMessage;

	public void OnSwitchDown(Switch pSwitch)
	{
		Switch[] aSwitches = GetComponentsInChildren<Switch>();
		for (int i = 0; i < aSwitches.Length; ++i)
		{
			if (!aSwitches[i].IsDown)
			{
				return;
			}
		}

		if (string.IsNullOrEmpty(SolvedMessage))
		{
			return;
		}

		(SolvedTarget != null ? SolvedTarget : gameObject).SendMessage(SolvedMessage, SendMessageOptions.DontRequireReceiver);
		QuestManager.Instance.Notify(QuestManager.QUEST_MSG_EVENT, SolvedMessage, false);
	}

	public void ResetGroup()
	{
		Switch[] aSwitches = GetComponentsInChildren<Switch>();
		for (int i = 0; i < aSwitches.Length; ++i)
		{
			aSwitches[i].ResetSwitch();
		}
	}
}
