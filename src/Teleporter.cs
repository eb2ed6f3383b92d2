using System.Collections;
using UnityEngine;

// Moves the controlled character to a named teleport point (an object named TP_...), behind a fade:
// fade to black over fFadeOut, wait fWait, fade back in over fFadeIn (all zero: at once).
public class Teleporter : Manager<Teleporter>
{
	public static Teleporter Instance { get { return Manager<Teleporter>.Get(); } }

	public void Teleport(string strTPName, float fFadeOut, float fWait, float fFadeIn)
	{
		StartCoroutine(TeleportTask(strTPName, fFadeOut, fWait, fFadeIn));
	}

	IEnumerator TeleportTask(string strTPName, float fFadeOut, float fWait, float fFadeIn)
	{
		if (fFadeOut > 0f)
		{
			UIRoot.Instance.FadeToBlack(fFadeOut);
			yield return new WaitForSeconds(fFadeOut);
		}

		GameObject kTP = GameObject.Find(strTPName);
		if (kTP == null)
		{
			Debug.LogError("Teleport point not found: " + strTPName);
		}
		else
		{
			Transform tTarget = WorldGame.Instance.PlayerTransform;
			CharacterController pController = tTarget.GetComponent<CharacterController>();
			bool bControllerEnabled = pController != null && pController.enabled;
			if (bControllerEnabled)
			{
				pController.enabled = false;
			}

			tTarget.position = kTP.transform.position;
			tTarget.rotation = kTP.transform.rotation;

			if (bControllerEnabled)
			{
				pController.enabled = true;
			}

			WorldGame.Instance.Cam.Restore(0f, true);
		}

		if (fWait > 0f)
		{
			yield return new WaitForSeconds(fWait);
		}

		if (fFadeOut > 0f || fFadeIn > 0f)
		{
			UIRoot.Instance.FadeToTransparent(fFadeIn);
		}
	}
}
