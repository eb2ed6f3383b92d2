using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Root of the game's UI (the object tagged "UI"): its children are the pages and popups, found by name.
// Opens pages and popups through UIManager, fades the screen (fader) and shows the transient flyers, the swipe arrow
// and the QTE flying buttons, which it makes itself as its children.
public class UIRoot : Manager<UIRoot>
{
	public static UIRoot Instance { get { return Manager<UIRoot>.Get(); } }

	public UIFader fader;
	// Enemy portraits by Character.ID value.
	public Sprite[] enemyIcons;
	public float flyerDuration = 1.5f;
	public Vector3 fightFeedbackFlyerPosition = new Vector3(0f, 1f, 0f);
	public Vector2 flyingButtonSize = new Vector2(120f, 120f);
	public Color badFeedbackColor = Color.red;

	private List<GameObject> m_flyingButtons = new List<GameObject>();
	private GameObject m_pSwipeArrow;
	private GameObject m_pBlinkFlyer;

	private new void Awake()
	{
		base.Awake();
		if (fader == null)
		{
			GameObject pFaderGO = new GameObject("Fader");
			pFaderGO.transform.parent = transform;
			fader = pFaderGO.AddComponent<UIFader>();
			fader.fadeGo = new GameObject("FadeGo");
			fader.fadeGo.transform.parent = pFaderGO.transform;
			fader.fadeGo.SetActive(false);
		}
	}

	public void OpenPage(string strName)
	{
		UIManager.Instance.GoToPage(strName);
	}

	public UIPopup OpenPopup(string strName)
	{
		UIManager.Instance.PushPopup(strName);
		UIPopup pFront = UIManager.Instance.FrontPopup;
		return pFront != null && pFront.name == strName ? pFront : null;
	}

	public void ClosePopup(string strName)
	{
		UIManager pUI = UIManager.Instance;
		if (pUI.IsPopupInStack(strName))
		{
			pUI.RemovePopupFromStack(strName);
			return;
		}
		Transform pChild = GameUtils.FindChildRecursive(transform, strName);
		if (pChild != null)
		{
			pChild.gameObject.SetActive(false);
		}
	}

	public bool IsActive(string strName)
	{
		Transform pChild = GameUtils.FindChildRecursive(transform, strName);
		return pChild != null && pChild.gameObject.activeInHierarchy;
	}

	public bool IsOpen(string strName)
	{
		return IsActive(strName);
	}

	public bool ThereAreActivePopups()
	{
		return GetComponentsInChildren<UIPopup>().Length > 0;
	}

	public void FadeToBlack(float fDuration)
	{
		fader.FadeTo(1f, fDuration);
	}

	public void FadeToTransparent(float fDuration)
	{
		fader.FadeTo(0f, fDuration);
	}

	// The help/pause popups closed: the game's time runs again unless the pause popup is still up (nothing to do as the
	// scene unloads, its managers gone).
	public void PausePopupClosed()
	{
		if (UIManager.Instance != null && TimeManager.Instance != null && !UIManager.Instance.IsPopupInStack("PausePopup") && TimeManager.Instance.MasterSource.IsPaused)
		{
			TimeManager.Instance.MasterSource.Resume();
		}
	}

	public Sprite GetEnemyIco(Character.ID eID)
	{
		return enemyIcons[(int)eID];
	}

	// A button at the screen point of a world position: pressing it sends strSignal (with the button) to pTarget and
	// pops it; it goes away after fLifeTime seconds or at HideAllFlyingButtons.
	public void SpawnFlyingButton(Vector3 kWorldPos, GameObject pTarget, string strSignal, float fLifeTime)
	{
		GameObject go = new GameObject("FlyingButton");
		go.transform.parent = transform;
		go.transform.position = kWorldPos;
		UIButton pButton = go.AddComponent<UIButton>();
		Vector3 kScreen = Camera.main.WorldToScreenPoint(kWorldPos);
		pButton.screenPosition = new Vector2(kScreen.x, kScreen.y);
		pButton.screenSize = flyingButtonSize;
		pButton.onPressedEvent.AddTarget(pTarget, strSignal);
		pButton.onPressedEvent.AddTarget(gameObject, "OnFlyingButtonPressed");
		m_flyingButtons.RemoveAll(b => b == null);
		m_flyingButtons.Add(go);
		Destroy(go, fLifeTime);
	}

	private void OnFlyingButtonPressed(UIButton pButton)
	{
		m_flyingButtons.Remove(pButton.gameObject);
		Destroy(pButton.gameObject);
	}

	public void HideAllFlyingButtons()
	{
		for (int i = 0; i < m_flyingButtons.Count; i++)
		{
			if (m_flyingButtons[i] != null)
			{
				Destroy(m_flyingButtons[i]);
			}
		}
		m_flyingButtons.Clear();
	}

	// bBad: a failure or warning (shown in badFeedbackColor).
	public void LaunchFightFeedbackFlyer(string strText, bool bBad)
	{
		UITextField tf = LaunchFlyer("FightFeedbackFlyer", strText, fightFeedbackFlyerPosition);
		if (bBad)
		{
			tf.color = badFeedbackColor;
		}
	}

	public void LaunchLocationFlyer(string strText, Vector3 kLocalPos)
	{
		LaunchFlyer("LocationFlyer", strText, kLocalPos);
	}

	public void LaunchBlockFlyer(string strText, Vector3 kLocalPos)
	{
		LaunchFlyer("BlockFlyer", strText, kLocalPos);
	}

	// A marker that shows fOnTime and hides fOffTime seconds in turn until BlinkFinished.
	public void LaunchBlinkFlyer(Vector3 kLocalPos, float fOnTime, float fOffTime)
	{
		BlinkFinished();
		m_pBlinkFlyer = new GameObject("BlinkFlyer");
		m_pBlinkFlyer.transform.parent = transform;
		m_pBlinkFlyer.transform.localPosition = kLocalPos;
		StartCoroutine(Blink(m_pBlinkFlyer, fOnTime, fOffTime));
	}

	public void BlinkFinished()
	{
		if (m_pBlinkFlyer != null)
		{
			Destroy(m_pBlinkFlyer);
			m_pBlinkFlyer = null;
		}
	}

	// The arrow shows the swipe's direction (rotation about z; stab and charged point up).
	public void ShowSwipeArrow(PlayerFightLogic.PlayerAttackTypes eType)
	{
		if (m_pSwipeArrow == null)
		{
			m_pSwipeArrow = new GameObject("SwipeArrow");
			m_pSwipeArrow.transform.parent = transform;
		}
		float fAngle = 90f;
		switch (eType)
		{
			case PlayerFightLogic.PlayerAttackTypes.leftToRight: fAngle = 0f; break;
			case PlayerFightLogic.PlayerAttackTypes.leftToUp: fAngle = 45f; break;
			case PlayerFightLogic.PlayerAttackTypes.leftToDown: fAngle = -45f; break;
			case PlayerFightLogic.PlayerAttackTypes.downUp: fAngle = 90f; break;
			case PlayerFightLogic.PlayerAttackTypes.UpDown: fAngle = -90f; break;
			case PlayerFightLogic.PlayerAttackTypes.rightToLeft: fAngle = 180f; break;
			case PlayerFightLogic.PlayerAttackTypes.rightToUp: fAngle = 135f; break;
			case PlayerFightLogic.PlayerAttackTypes.rightToDown: fAngle = -135f; break;
		}
		m_pSwipeArrow.transform.localRotation = Quaternion.Euler(0f, 0f, fAngle);
		m_pSwipeArrow.SetActive(true);
	}

	public void HideSwipeArrow()
	{
		if (m_pSwipeArrow != null)
		{
			m_pSwipeArrow.SetActive(false);
		}
	}

	private UITextField LaunchFlyer(string strName, string strText, Vector3 kLocalPos)
	{
		GameObject go = new GameObject(strName);
		go.transform.parent = transform;
		go.transform.localPosition = kLocalPos;
		UITextField tf = go.AddComponent<UITextField>();
		tf.text = strText;
		Destroy(go, flyerDuration);
		return tf;
	}

	private IEnumerator Blink(GameObject go, float fOnTime, float fOffTime)
	{
		while (go != null)
		{
			go.SetActive(true);
			yield return new WaitForSeconds(fOnTime);
			if (go == null)
			{
				yield break;
			}
			go.SetActive(false);
			yield return new WaitForSeconds(fOffTime);
		}
	}
}
