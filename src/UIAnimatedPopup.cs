using System.Collections;
using UnityEngine;

// Popup whose opening animation (the Animation on its object, if any) plays Delay seconds of UI time after it is shown.
public class UIAnimatedPopup : UIPopup
{
	public float Delay;

	public override void Show()
	{
		base.Show();
		StartCoroutine(PlayOpenAnimation(Delay));
	}

	private IEnumerator PlayOpenAnimation(float fDelay)
	{
		float fStart = UIManager.Instance.UITimeSource.TotalTime;
		while (UIManager.Instance.UITimeSource.TotalTime - fStart < fDelay)
		{
			yield return null;
		}
		Animation pAnim = GetComponent<Animation>();
		if (pAnim != null && pAnim.clip != null)
		{
			pAnim.Rewind();
			pAnim.Play();
		}
	}
}
