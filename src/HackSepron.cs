/*
 * On start, if this object's quest is completed but the health-recovery quest is not, disables the
 * open-sea monster spawn and unblocks that quest.
 */
using UnityEngine;

public class HackSepron : MonoBehaviour
{
	public static int GetBehaviourID()
	{return -1547626781;}

	void Start()
	{
		Quest goRecoverHealth = QuestManager.Instance.transform.Find("21_RecoverHealth").GetComponent<Quest>();
		
		if (this.GetComponent<Quest>().IsCompleted && !goRecoverHealth.IsCompleted)
		{			
			GameObject goSeaMonsters = GameObject.Find("3_OpenSea").transform.Find("MonsterSpawn(sepron2)").gameObject;
			goSeaMonsters.SetActive(false);

			// Requirements are cleared first, so the following StartAvailableQuests call sees the
			// quest with none left.
			goRecoverHealth.QuestRequirements.Clear();
			QuestManager.Instance.StartAvailableQuests();
		}
	}
}
