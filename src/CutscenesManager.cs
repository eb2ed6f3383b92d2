using System.Collections;
using UnityEngine;

// Plays cutscenes (on the GameManagers object): the world HUD and input are off while one plays (when it ends by itself,
// unless KeepHUDHidden or a dialog is up, the HUD shows again if it is the active page, which the cutscene's events may
// have changed, and input is given back as it was); its events are sent in time order; it ends after its
// duration or when EndCutscene is called (e.g. by the dialog that closes it).
public class CutscenesManager : Manager<CutscenesManager>
{
	public static CutscenesManager Instance { get { return Manager<CutscenesManager>.Get(); } }

	private Cutscene m_pCurrent;
	private bool m_bInCutscene;
	private bool m_bLocked;
	private Coroutine m_pPlayback;
	private bool m_bInputWasEnabled;

	public bool InCutscene()
	{
		return m_bInCutscene;
	}

	void OnPlayCutscene(Cutscene pCutscene)
	{
		PlayCutscene(pCutscene);
	}

	public void PlayCutscene(string strName)
	{
		GameObject kObj = GameObject.Find(strName);
		if (kObj == null)
		{
			Debug.LogError("Cutscene not found: " + strName);
			return;
		}
		PlayCutscene(kObj.GetComponent<Cutscene>());
	}

	public void PlayCutscene(Cutscene pCutscene)
	{
		if (pCutscene == null)
		{
			return;
		}

		if (m_bInCutscene)
		{
			// Stopping the running playback hides that cutscene's camera and clears any
			// WaitForUnlock hold.
			StopPlayback();	// one started by another's event: the input given back is the one before the first
		}
		else if (WorldGame.Instance != null)
		{
			// The input state is kept only when no cutscene was already playing, so a chained
			// cutscene cannot save input as off.
			m_bInputWasEnabled = WorldGame.Instance.Cam.InputEnabled;
		}

		m_pCurrent = pCutscene;
		m_bInCutscene = true;
		// A lock left by an earlier cutscene must not hold the new one's first WaitForUnlock
		// event.
		m_bLocked = false;

		if (WorldGame.Instance != null)
		{
			WorldGame.Instance.HUD.gameObject.SetActive(false);
			WorldGame.Instance.Cam.InputEnabled = false;
		}

		if (pCutscene.CameraObject != null)
		{
			pCutscene.CameraObject.SetActive(true);
		}

		// The coroutine runs at once up to its first yield, so events timed 0 fire inside this
		// call.
		m_pPlayback = StartCoroutine(Playback(pCutscene));
	}

	IEnumerator Playback(Cutscene pCutscene)
	{
		float fStart = TimeManager.time;

		for (int i = 0; i < pCutscene.Events.Length; ++i)
		{
			Cutscene.CutsceneEvent kEvent = pCutscene.Events[i];

			// Event times count from the start, so Events must be sorted by Time; an entry earlier
			// than the one before it fires right after that one.
			while (TimeManager.time - fStart < kEvent.Time)
			{
				yield return null;
			}

			if (kEvent.WaitForUnlock)
			{
				m_bLocked = true;
				float fLockStart = TimeManager.time;
				while (m_bLocked)
				{
					yield return null;
				}
				// The time spent locked is added to the start, so later events keep their spacing:
				// with events at 2s (locked for 5s) and 3s, the second fires 1s after the unlock.
				fStart += TimeManager.time - fLockStart;
			}

			if (kEvent.Target != null && !string.IsNullOrEmpty(kEvent.Message))
			{
				if (string.IsNullOrEmpty(kEvent.Param))
				{
					kEvent.Target.SendMessage(kEvent.Message, SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					kEvent.Target.SendMessage(kEvent.Message, kEvent.Param, SendMessageOptions.DontRequireReceiver);
				}
			}

			if (kEvent.Dialog != null)
			{
				DialogsManager.Instance.ShowDialog(kEvent.Dialog, null);
			}

			if (m_pCurrent != pCutscene)
			{
				yield break;	// the event started another cutscene (or ended this one): this playback is over
			}
		}

		while (TimeManager.time - fStart < pCutscene.Duration)
		{
			yield return null;
		}

		// This is cleared first, so EndCutscene's StopPlayback does not try to stop the coroutine
		// that is calling it.
		m_pPlayback = null;

		// A dialog still open leaves the HUD hidden and input off.
		bool bRestoreHUD = !pCutscene.KeepHUDHidden && !DialogsManager.Instance.IsInDialog;
		EndCutscene();

		if (bRestoreHUD && WorldGame.Instance != null)
		{
			WorldGame.Instance.HUD.gameObject.SetActive(UIManager.Instance.ActivePage == WorldGame.Instance.HUD);
			WorldGame.Instance.Cam.InputEnabled = m_bInputWasEnabled;
		}
	}

	// Lets a cutscene held by a WaitForUnlock event go on.
	public void OnUnlockCutscene()
	{
		m_bLocked = false;
	}

	/// <summary>
	/// This ends the cutscene without showing the HUD or giving input back; only a cutscene that
	/// runs to its end restores them.
	/// </summary>
	public void EndCutscene()
	{
		if (!m_bInCutscene)
		{
			return;
		}

		StopPlayback();
		m_bInCutscene = false;
		m_pCurrent = null;
	}

	void StopPlayback()
	{
		if (m_pPlayback != null)
		{
			StopCoroutine(m_pPlayback);
			m_pPlayback = null;
		}

		if (m_pCurrent != null && m_pCurrent.CameraObject != null)
		{
			m_pCurrent.CameraObject.SetActive(false);
		}

		m_bLocked = false;
	}
}
