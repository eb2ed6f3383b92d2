using UnityEngine;

// Full-screen fader of UIRoot: fadeGo (the black screen) is active while the screen is black or fading;
// Alpha goes to 1 (FadeToBlack) or to 0 (FadeToTransparent, then fadeGo goes inactive) over the given UI time.
public class UIFader : MonoBehaviour
{
	public GameObject fadeGo;
	public float Alpha;

	private float m_fFrom;
	private float m_fTo;
	private float m_fStartTime;
	private float m_fDuration;
	private bool m_bFading;

	public void FadeTo(float fAlpha, float fDuration)
	{
		fadeGo.SetActive(true);
		m_fFrom = Alpha;
		m_fTo = fAlpha;
		m_fStartTime = UIManager.Instance.UITimeSource.TotalTime;
		m_fDuration = fDuration;
		m_bFading = true;
		Step();
	}

	private void Update()
	{
		if (m_bFading)
		{
			Step();
		}
	}

	private void Step()
	{
		float t = m_fDuration > 0f ? (UIManager.Instance.UITimeSource.TotalTime - m_fStartTime) / m_fDuration : 1f;
		Alpha = Mathf.Lerp(m_fFrom, m_fTo, Mathf.Clamp01(t));
		if (t >= 1f)
		{
			m_bFading = false;
			if (m_fTo <= 0f)
			{
				fadeGo.SetActive(false);
			}
		}
	}
}
