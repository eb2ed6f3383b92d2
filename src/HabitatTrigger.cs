/*
 * Reports entries and exits of the active player character to the parent object through
 * SendMessage, and sends isSubTrigger with each exit.
 */
using UnityEngine;

public class HabitatTrigger : MonoBehaviour
{
	public bool isSubTrigger;


	public static int GetBehaviourID() { return 227657796; }

	void OnTriggerEnter(Collider other)
	{

		// Only Elenna's collider counts while she is player-controlled, otherwise only the
		// player's; a missing ElennaNPC takes the player path.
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


		// By default SendMessage logs an error if no component on the parent handles this message.
		transform.parent.SendMessage("OnNotifyTriggerEnter");
	}

	void OnTriggerExit(Collider other)
	{
		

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

		transform.parent.SendMessage("OnNotifyTriggerExit", isSubTrigger);
	}

}
