using UnityEngine;

// On the player: shows the owned rune on the sword and the owned emblem on the shield. The graphics are children of
// the player (at any depth) named after the rune ("FireSword", "IceSword"...) and after the emblem ("EmblemOfTheWall"...);
// a missing one is skipped.
public class ArtifactsGfxManager : MonoBehaviour
{
	public enum SwordRuneType
	{
		None,
		FireSword,
		IceSword,
		LeechSword,
		FencerSword,
		FighterSword
	}

	protected GameObject m_pShownEmblem;

	public static SwordRuneType GetRuneType(Artifact.ArtifactTypes eType)
	{
		switch (eType)
		{
			case Artifact.ArtifactTypes.RuneOfFire: return SwordRuneType.FireSword;
			case Artifact.ArtifactTypes.RuneOfIce: return SwordRuneType.IceSword;
			case Artifact.ArtifactTypes.RuneOfLeech: return SwordRuneType.LeechSword;
			case Artifact.ArtifactTypes.RuneOfTheFencer: return SwordRuneType.FencerSword;
			case Artifact.ArtifactTypes.RuneOfTheFighter: return SwordRuneType.FighterSword;
		}
		return SwordRuneType.None;
	}

	protected GameObject FindGfx(string strName)
	{
		Transform pChild = GameUtils.FindChildRecursive(transform, strName);
		return pChild != null ? pChild.gameObject : null;
	}

	public void EnableSwordRune(Artifact.ArtifactTypes eType)
	{
		GameObject pGfx = FindGfx(GetRuneType(eType).ToString());
		if (pGfx != null)
		{
			pGfx.SetActive(true);
		}
	}

	public void DisableSwordRune(SwordRuneType eType)
	{
		GameObject pGfx = FindGfx(eType.ToString());
		if (pGfx != null)
		{
			pGfx.SetActive(false);
		}
	}

	public void EnableShieldEmblem(Artifact.ArtifactTypes eType)
	{
		DisableShieldEmblem();
		m_pShownEmblem = FindGfx(eType.ToString());
		if (m_pShownEmblem != null)
		{
			m_pShownEmblem.SetActive(true);
		}
	}

	public void DisableShieldEmblem()
	{
		if (m_pShownEmblem != null)
		{
			m_pShownEmblem.SetActive(false);
			m_pShownEmblem = null;
		}
	}
}
