using UnityEngine;

// The world's title sequence behind the start page (tagged "TitleCutscene"): its Animation plays when it is shown;
// Skip ends it at once. It hands itself to the start page (UIStartPage.titleCutscene).
public class TitleCutscene : MonoBehaviour
{
	void Awake()
	{
		Object.FindObjectOfType<UIStartPage>().titleCutscene = this;
	}

	void OnEnable()
	{
		Animation pAnim = GetComponent<Animation>();
		if (pAnim != null)
		{
			pAnim.Play();
		}
	}

	public void Skip()
	{
		gameObject.SetActive(false);
	}
}
