// Stand-in for KGFMapIcon (KGF MapSystem, Unity Asset Store): an icon of the minimap; keeps its visibility (no drawing).
using UnityEngine;

public class KGFMapIcon : MonoBehaviour
{
	private bool m_bVisible = true;

	// The second flag of the SDK's call has no effect on the stand-in.
	public void SetVisibility(bool theVisibility, bool theForce)
	{
		m_bVisible = theVisibility;
	}

	// Stand-in reader (tests): the visibility last set.
	public bool GetVisibility()
	{
		return m_bVisible;
	}
}
