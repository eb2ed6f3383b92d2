using UnityEngine;

// A zone a quest asks to reach or explore: when the controlled character (Tom, or Elenna when played) enters it,
// the active quests get Reach and Explore with this object.
public class ReachTrigger : MonoBehaviour
{
	void OnTriggerEnter(Collider kCollider)
	{
		bool bElenna = WorldGame.Instance.ElennaNPC != null && WorldGame.Instance.ElennaNPC.IsControlledByPlayer();
		if (!kCollider.gameObject.name.Contains(bElenna ? "Elenna" : "Player"))
		{
			return;
		}

		QuestManager.Instance.Notify("Reach", gameObject, false);
		QuestManager.Instance.Notify("Explore", gameObject, false);
	}
}
