using System.Collections.Generic;
using UnityEngine;

// Page and popup navigation and button input of the in-house UI framework.
// Pages (UIPage) and popups (UIPopup) are objects under the UIRoot object, found by their names; the first page in the
// scene is shown first (see Start).
// Each frame it reads the mouse: button 0 down over a button presses it, up releases it (see GetFirstButtonUnder);
// Escape sends "OnBackButtonAction" to the front popup, else to the active page.
public class UIManager : Manager<UIManager>
{
	public static UIManager Instance { get { return Manager<UIManager>.Get(); } }

	private UIPage m_pActivePage;
	private List<UIPopup> m_popups = new List<UIPopup>();
	private UIButton m_pPressedButton;
	private TimeSource m_pUITimeSource = new TimeSource();

	public UIPage ActivePage { get { return m_pActivePage; } }

	public string ActivePageName { get { return m_pActivePage != null ? m_pActivePage.name : string.Empty; } }

	public UIPopup FrontPopup { get { return m_popups.Count > 0 ? m_popups[m_popups.Count - 1] : null; } }

	// Runs on its own: the game's pause and slow motion do not touch it.
	public TimeSource UITimeSource { get { return m_pUITimeSource; } }

	public void GoToPage(string strName)
	{
		UIPage pPage = Find<UIPage>(strName);
		if (pPage == null)
		{
			Debug.LogError("UIManager: no page named " + strName);
			return;
		}
		if (m_pActivePage != null && m_pActivePage != pPage)
		{
			m_pActivePage.Hide();
		}
		m_pActivePage = pPage;
		pPage.Show();
	}

	public void PushPopup(string strName)
	{
		UIPopup pPopup = Find<UIPopup>(strName);
		if (pPopup == null)
		{
			Debug.LogError("UIManager: no popup named " + strName);
			return;
		}
		m_popups.Remove(pPopup);
		m_popups.Add(pPopup);
		pPopup.Show();
	}

	public void PopPopup()
	{
		CleanStack();
		if (m_popups.Count == 0)
		{
			return;
		}
		UIPopup pPopup = m_popups[m_popups.Count - 1];
		m_popups.RemoveAt(m_popups.Count - 1);
		pPopup.Hide();
	}

	public bool IsPopupInStack(string strName)
	{
		CleanStack();
		return m_popups.Exists(p => p.name == strName);
	}

	public void RemovePopupFromStack(string strName)
	{
		CleanStack();
		UIPopup pPopup = m_popups.Find(p => p.name == strName);
		if (pPopup != null)
		{
			m_popups.Remove(pPopup);
			pPopup.Hide();
		}
	}

	// The button under a screen point, disabled ones included (callers check State): while popups are stacked only the
	// front popup's buttons count; among several under the point the smallest area wins, then the higher inputLayer.
	public UIButton GetFirstButtonUnder(Vector3 kScreenPoint)
	{
		CleanStack();
		UIPopup pFront = FrontPopup;
		UIButton pBest = null;
		float fBestArea = 0f;
		UIButton[] buttons = Object.FindObjectsOfType<UIButton>();
		for (int i = 0; i < buttons.Length; i++)
		{
			UIButton b = buttons[i];
			if (!b.enabled || !b.gameObject.activeInHierarchy || !b.Contains(kScreenPoint))
			{
				continue;
			}
			if (pFront != null && b.GetComponentInParent<UIPopup>() != pFront)
			{
				continue;
			}
			float fArea = b.screenSize.x * b.screenSize.y;
			if (pBest == null || fArea < fBestArea || (fArea == fBestArea && b.inputLayer > pBest.inputLayer))
			{
				pBest = b;
				fBestArea = fArea;
			}
		}
		return pBest;
	}

	// The scene leaves its pages and popups active for the game to find them when it wakes; here the popups not opened are
	// hidden (first, while the pages they would close over are still up: e.g. the store gives the HUD its buttons back),
	// then the first page (unless one was shown already) is shown and the other pages are hidden.
	private void Start()
	{
		if (UIRoot.Instance == null)
		{
			return;
		}
		foreach (UIPopup pPopup in UIRoot.Instance.GetComponentsInChildren<UIPopup>())
		{
			if (!m_popups.Contains(pPopup))
			{
				pPopup.Hide();
			}
		}
		UIPage[] pages = UIRoot.Instance.GetComponentsInChildren<UIPage>();
		if (m_pActivePage == null && pages.Length > 0)
		{
			m_pActivePage = pages[0];
			pages[0].Show();
		}
		foreach (UIPage pPage in pages)
		{
			if (pPage != m_pActivePage)
			{
				pPage.Hide();
			}
		}
	}

	private void Update()
	{
		m_pUITimeSource.Sync();
		if (Input.GetMouseButtonDown(0))
		{
			UIButton pButton = GetFirstButtonUnder(Input.mousePosition);
			if (pButton != null && pButton.CanReact())
			{
				m_pPressedButton = pButton;
				pButton.Press();
			}
		}
		if (Input.GetMouseButtonUp(0) && m_pPressedButton != null)
		{
			UIButton pButton = m_pPressedButton;
			m_pPressedButton = null;
			pButton.Release(pButton.Contains(Input.mousePosition));
		}
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			CleanStack();
			GameObject pTarget = FrontPopup != null ? FrontPopup.gameObject : (m_pActivePage != null ? m_pActivePage.gameObject : null);
			if (pTarget != null)
			{
				pTarget.SendMessage("OnBackButtonAction", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	// Popups closed or destroyed behind the manager's back leave the stack.
	private void CleanStack()
	{
		m_popups.RemoveAll(p => p == null || !p.gameObject.activeSelf);
	}

	private T Find<T>(string strName) where T : Component
	{
		UIRoot pRoot = UIRoot.Instance;
		Transform pChild = pRoot != null ? GameUtils.FindChildRecursive(pRoot.transform, strName) : null;
		return pChild != null ? pChild.GetComponent<T>() : null;
	}
}
