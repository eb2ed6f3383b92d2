using UnityEngine;

// The trigger of a monster spawner's battle (MonsterSpawner.battleTrigger, on the roaming beast): the player walking into
// it while exploring starts the battle ("OnBattleTriggered" up to the spawner).
public class BattleTrigger : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		if (GameplaysManager.Instance.currentGameplayType == GameplaysManager.GameplayTypes.OpenWorld && other.gameObject == GameManager.Instance.playerGO)
		{
			SendMessageUpwards("OnBattleTriggered");
		}
	}
}
