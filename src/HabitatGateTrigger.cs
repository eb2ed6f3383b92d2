/*
 * Forwards the player character's trigger entry to the parent as OnGateEntered, passing true when
 * this object's name contains Inside.
 */
using UnityEngine;

public class HabitatGateTrigger : MonoBehaviour
{
	public static int GetBehaviourID() { return 1200652047; }

	void OnTriggerEnter(Collider other)
	{
		// If ElennaNPC is null, only a collider named with Player counts.
		if (WorldGame.Instance.ElennaNPC != null && WorldGame.Instance.ElennaNPC.IsControlledByPlayer())
		{
			if (!other.name.Contains("Elenna"))
				return;
		}
		else
		{
			if (!other.name.Contains("Player"))
				return;
		}

		Debug.Log("gate entered" + transform.name);
		transform.parent.SendMessage("OnGateEntered", transform.name.Contains("Inside"));
	}
}
