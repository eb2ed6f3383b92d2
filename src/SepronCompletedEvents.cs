/*
 * Runs once at scene start: if all normal quests are done it removes the Sepron spawners, the door
 * and the totems, and it destroys its own object in either case.
 */
using System;
using UnityEngine;

public class SepronCompletedEvents : MonoBehaviour
{
	public static int GetBehaviourID()
	{
		return 1735864968;
	}

	private void Start()
	{
		bool bFinished = QuestManager.Instance.HasCompletedAllNormalQuests();
		Debug.Log("FINISHED SEPRON STAGE " + bFinished);
		if (!bFinished)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		ExecuteEvent();
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Static, so other code can apply the same cleanup without this component.
	/// </summary>
	public static void ExecuteEvent()
	{
		GameObject pSpawner = GameObject.Find("MonsterSpawner(sepron 4)");
		if (pSpawner != null)
		{
			UnityEngine.Object.Destroy(pSpawner);
		}
		UnityEngine.Object.Destroy(GameObject.Find("magicStonesDoor"));
		UnityEngine.Object.Destroy(GameObject.Find("ActivateTotems(Explore)"));
		UnityEngine.Object.Destroy(GameObject.Find("Habitats").transform.Find("3_OpenSea/MonsterSpawn(sepron2)").gameObject);
	}
}
