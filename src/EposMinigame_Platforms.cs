/*
 * Turns three groups of platforms a quarter turn each time their switch is hit, animating over
 * RotateTime and then checking whether every platform faces 0 degrees. While the puzzle runs,
 * world camera input is off and the HUD page is shown. Ending restores the previous page and
 * camera input, and a solve sends SolvedEvent. Rotations can overlap if switches are hit during an
 * animation, since each hit starts its own coroutine.
 */
using System.Collections;
using UnityEngine;

// The Epos platforms puzzle: each of the three switches turns its platforms a quarter turn (about y, over RotateTime);
// solved when every platform is back at 0 degrees. StartMinigame opens its HUD page; solved, the minigame ends and
// SolvedEvent is sent to EventTarget and to the quests (QuestMsgEvent). Tapping its Lever starts it (until solved).
public class EposMinigame_Platforms : MonoBehaviour
{
	public Transform[] PlatformsSwitch_1;
	public Transform[] PlatformsSwitch_2;
	public Transform[] PlatformsSwitch_3;
	public float RotateTime = 1f;
	public GameObject EventTarget;
	public string SolvedEvent;
	public GameObject Lever;
	public LayerMask Mask = -1;

	private string m_strLastPage;
	private bool m_bSolved;

	void Update()
	{
		// Only a fresh tap on unsolved, interactive world input goes on to the raycast.
		if (Lever == null || m_bSolved || !WorldGame.CanInteractWithWorld() || !Input.GetMouseButtonDown(0) || !WorldGame.IsValidInput())
		{
			return;
		}

		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 10f, Mask) && hit.collider.gameObject == Lever)
		{
			StartMinigame();
		}
	}

	public void StartMinigame()
	{
		// Remembered so EndMinigame can go back to whatever page was open before.
		m_strLastPage = UIManager.Instance.ActivePageName;
		WorldGame.Instance.Cam.InputEnabled = false;
		UIManager.Instance.GoToPage("EposMinigamePlatformsHUD");
	}

	public void OnSwitchHit_1()
	{
		StartCoroutine(Rotate(PlatformsSwitch_1));
	}

	public void OnSwitchHit_2()
	{
		StartCoroutine(Rotate(PlatformsSwitch_2));
	}

	public void OnSwitchHit_3()
	{
		StartCoroutine(Rotate(PlatformsSwitch_3));
	}

	IEnumerator Rotate(Transform[] aPlatforms)
	{
		Quaternion[] aFrom = new Quaternion[aPlatforms.Length];
		Quaternion[] aTo = new Quaternion[aPlatforms.Length];
		for (int i = 0; i < aPlatforms.Length; ++i)
		{
			aFrom[i] = aPlatforms[i].localRotation;
			// Multiplying on the right turns about the platform's own y axis. Four hits of the
			// same switch bring a platform back to where it started.
			aTo[i] = aFrom[i] * Quaternion.Euler(0f, 90f, 0f);
		}

		float fStart = TimeManager.time;
		float t = 0f;
		while (t < 1f)
		{
			// For example, with RotateTime 1 and 0.5 s elapsed, t is 0.5 and the platform is
			// halfway. A RotateTime of zero or less snaps the platform in one step.
			t = RotateTime > 0f ? Mathf.Clamp01((TimeManager.time - fStart) / RotateTime) : 1f;
			for (int i = 0; i < aPlatforms.Length; ++i)
			{
				aPlatforms[i].localRotation = Quaternion.Slerp(aFrom[i], aTo[i], t);
			}
			// No yield after the last step, so the solve check runs in the same frame as the final
			// pose.
			if (t < 1f)
			{
				yield return null;
			}
		}

		if (CheckIfComplete())
		{
			EndMinigame(true);
		}
		else
		{
			// When the puzzle is not solved, the HUD is told to enable its buttons again for the
			// next move.
			UIEposMinigamePlatformsHUD pHUD = FindObjectOfType<UIEposMinigamePlatformsHUD>();
			if (pHUD != null)
			{
				pHUD.SendMessage("EnableButtons");
			}
		}
	}

	public bool CheckIfComplete()
	{
		return IsSolved(PlatformsSwitch_1) && IsSolved(PlatformsSwitch_2) && IsSolved(PlatformsSwitch_3);
	}

	bool IsSolved(Transform[] aPlatforms)
	{
		for (int i = 0; i < aPlatforms.Length; ++i)
		{
			// Folds any angle into 0–360 first, negatives included. For example, 359.5 gives
			// min(359.5, 0.5) = 0.5, which is within 1 degree and counts as solved; 90 fails.
			float fAngle = ((aPlatforms[i].localEulerAngles.y % 360f) + 360f) % 360f;
			if (Mathf.Min(fAngle, 360f - fAngle) > 1f)
			{
				return false;
			}
		}
		return true;
	}

	public void EndMinigame(bool bSolved)
	{
		// The OR keeps a solve once made, so a later end without a solve does not clear it.
		m_bSolved |= bSolved;
		// Falls back to the world HUD when no page was remembered.
		UIManager.Instance.GoToPage(string.IsNullOrEmpty(m_strLastPage) ? "WorldHUD" : m_strLastPage);
		WorldGame.Instance.Cam.InputEnabled = true;

		if (bSolved && !string.IsNullOrEmpty(SolvedEvent))
		{
			if (EventTarget != null)
			{
				EventTarget.SendMessage(SolvedEvent, SendMessageOptions.DontRequireReceiver);
			}
			QuestManager.Instance.Notify(QuestManager.QUEST_MSG_EVENT, SolvedEvent, false);
		}
	}
}
