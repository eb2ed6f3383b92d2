// Stand-in for KGFMapSystem (KGF MapSystem, Unity Asset Store): the minimap; keeps its target and which icons it shows (no drawing).
using System.Collections.Generic;
using UnityEngine;

public class KGFMapSystem : MonoBehaviour
{
	private GameObject m_pTarget;
	private List<KGFMapIcon> m_pShownIcons = new List<KGFMapIcon>();

	public void SetTarget(GameObject theTarget)
	{
		m_pTarget = theTarget;
	}

	// An icon is shown when its object is active, the component enabled and its visibility set.
	public void RefreshIconsVisibility()
	{
		m_pShownIcons.Clear();
		foreach (KGFMapIcon pIcon in FindObjectsOfType<KGFMapIcon>())
		{
			if (pIcon.enabled && pIcon.GetVisibility())
			{
				m_pShownIcons.Add(pIcon);
			}
		}
	}

	// Stand-in readers (tests): the followed object and the icons shown at the last refresh.
	public GameObject GetTarget()
	{
		return m_pTarget;
	}

	public List<KGFMapIcon> GetShownIcons()
	{
		return m_pShownIcons;
	}
}
