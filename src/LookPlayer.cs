/*
 * Each frame eases the object's rotation toward the player, staying still during cutscenes.
 */
using UnityEngine;

public class LookPlayer : MonoBehaviour
{
	public static int GetBehaviourID()
	{ return (int)GameInfoMono.scriptIDs.LookPlayer; }

	void Update ()
	{	
		// stop rotation when cutscene
		if( CutscenesManager.Instance.InCutscene() )
			return;

		Vector3 direction = (WorldGame.Instance.Player.transform.position - transform.position).normalized;
		Quaternion lookRotation = Quaternion.LookRotation(direction);

		Quaternion rot = new Quaternion( transform.rotation.x, lookRotation.y, transform.rotation.z, lookRotation.w );

		// solo si cambiamos la rotacion
		if( transform.rotation != rot )
		{
			// The Lerp factor is deltaTime times 6, so at 60 fps it is 0.1 and each frame covers a
			// tenth of the remaining turn.
			transform.rotation = Quaternion.Lerp( transform.rotation, rot, Time.deltaTime * 6);
		}	
	}
}
