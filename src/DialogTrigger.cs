/*
 * Shows a dialog when the character the player controls enters the trigger, then destroys this
 * object or optionally deactivates it.
 */
using UnityEngine;

public class DialogTrigger : MonoBehaviour
{
	public Dialog DialogToShow;
	public bool Deactivate;
	public bool DestroyAfter;

	public static int GetBehaviourID() { return -1406455424; }

	void OnTriggerEnter(Collider kCollider)
	{
		// While Elenna is player-controlled only a collider named with Elenna counts; otherwise
		// only one named with Player.
		if (!WorldGame.Instance.ElennaNPC.IsControlledByPlayer() && !kCollider.gameObject.name.Contains("Player"))
			return;
		else if (WorldGame.Instance.ElennaNPC.IsControlledByPlayer() && !kCollider.gameObject.name.Contains("Elenna"))
			return;

		DialogsManager.Instance.ShowDialog(DialogToShow, null);
		if(DestroyAfter)
		{
			Destroy(gameObject);
		}
		else
		{
			// With Deactivate false the object stays active and fires again on later entries.
			gameObject.SetActive(!Deactivate);
		}
	}
}
