using UnityEngine;

// The XP bar of the top status bar: its Fill is scaled along x to value/max.
public class UIExpBar : MonoBehaviour
{
	public Transform Fill;
	public UITextField ValueText;

	[HideInInspector] public int Value;
	[HideInInspector] public int Max;

	public void Init(int iValue, int iMax)
	{
		Value = iValue;
		Max = iMax;

		float fRatio = iMax > 0 ? Mathf.Clamp01((float)iValue / iMax) : 0f;
		if (Fill != null)
		{
			Fill.localScale = new Vector3(fRatio, Fill.localScale.y, Fill.localScale.z);
		}
		if (ValueText != null)
		{
			ValueText.text = iValue + "/" + iMax;
		}
	}
}
