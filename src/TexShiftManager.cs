/*
 * Keeps a velocity per material and each frame adds it, times the game clock's frame time, to that
 * material's main texture offset, so scrolling stops while the game clock is paused.
 */
using System.Collections.Generic;
using UnityEngine;

// Scrolls the main texture of water materials: ChangeMaterial sets a material's scroll speed and direction.
public class TexShiftManager : Manager<TexShiftManager>
{
	public static TexShiftManager Instance { get { return Manager<TexShiftManager>.Get(); } }

	private Dictionary<Material, Vector2> m_kShifts = new Dictionary<Material, Vector2>();

	public void ChangeMaterial(Material pMaterial, float fSpeed, Vector2 kDirection, bool bActive)
	{
		if (bActive)
		{
			// Speed 0.5 with direction (1, 0) stores (0.5, 0); calling again for the same material
			// replaces its velocity.
			m_kShifts[pMaterial] = new Vector2(kDirection.x * fSpeed, kDirection.y * fSpeed);
		}
		else
		{
			m_kShifts.Remove(pMaterial);
		}
	}

	void Update()
	{
		foreach (KeyValuePair<Material, Vector2> kShift in m_kShifts)
		{
			Vector2 kOffset = kShift.Key.mainTextureOffset;
			kShift.Key.mainTextureOffset = new Vector2(kOffset.x + kShift.Value.x * TimeManager.deltaTime, kOffset.y + kShift.Value.y * TimeManager.deltaTime);
		}
	}
}
