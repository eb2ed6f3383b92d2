/*
 * Acts as a front end for effect spawning. Each Add call picks one prefab field and passes it to
 * Effects.AddCachedEffect with effectLifeTime and play turned on, so a missing prefab still yields
 * a placeholder. Texts are bare TextMesh objects destroyed after textLifeTime. Shakes go to
 * CameraManager only when one exists. The critical flash is switched on and hidden again by an
 * Invoke timer.
 */
using UnityEngine;

// The game's effects (on the GameManagers object): prefabs of hits, puffs, coins, molds..., spawned through Effects;
// floating texts (damage, heal, experience, collect) as TextMesh objects; the critical flash; camera shakes.
public class EffectsManager : Manager<EffectsManager>
{
	public static EffectsManager Instance { get { return Manager<EffectsManager>.Get(); } }

	public enum DamageTextElements
	{
		None,
		Fire,
		Ice
	}

	public GameObject FX_Hit01;
	public GameObject FX_Hit01_small;
	public GameObject Fx_Ground_Smash;
	public GameObject Fx_Snow_puff;
	public GameObject CoinFx;
	public GameObject GemCoinFx;
	public GameObject ItemCoinCommonFx;
	public GameObject PotionCoinFx;
	public GameObject PuffFx;
	public GameObject CollectFx;
	public GameObject CritterTapFx;
	public GameObject LightPofFx;
	public GameObject WaterSplashFx;
	public GameObject ExplosionBigFx;
	public GameObject DeathFx;
	public GameObject HealFx;
	public GameObject LevelUpFx;
	public GameObject MoldPrefab;
	public GameObject FireRuneHitFx;
	public GameObject IceRuneHitFx;
	public GameObject LeechRuneHitFx;
	public GameObject BlockFx;
	public GameObject PerfectBlockFx;
	public GameObject ShieldDamageFx;
	public GameObject PlayerHitFx;
	public GameObject CriticalFlash;

	/// <summary>
	/// Lifetimes and flash duration are in seconds.
	/// </summary>
	public float effectLifeTime = 2f;
	public float textLifeTime = 1.2f;
	public float criticalFlashDuration = 0.15f;

	public void OnCriticalFlash()
	{
		if (CriticalFlash == null)
		{
			return;
		}
		CriticalFlash.SetActive(true);
		// Cancelling first means each new critical restarts the full duration, so an older timer
		// cannot hide the flash early.
		CancelInvoke("HideCriticalFlash");
		Invoke("HideCriticalFlash", criticalFlashDuration);
	}

	void HideCriticalFlash()
	{
		CriticalFlash.SetActive(false);
	}

	public void ShakeEffect(CameraManager.ShakeTypes eType, float fIntensity, float fDuration)
	{
		ShakeEffect(eType, fIntensity, fDuration, 0f, 0f);
	}

	public void ShakeEffect(CameraManager.ShakeTypes eType, float fIntensity, float fDuration, float fSmoothStart, float fSmoothEnd)
	{
		if (CameraManager.Instance != null)
		{
			// Always overrides and runs on game time, so an effect shake replaces any shake under
			// way.
			CameraManager.Instance.StartShake(eType, fIntensity, fDuration, fSmoothStart, fSmoothEnd, false, true);
		}
	}

	protected GameObject Add(GameObject pPrefab, Vector3 kPos)
	{
		// Play is on, so the copy's particle systems start as soon as it spawns.
		return Effects.AddCachedEffect(kPos, pPrefab, effectLifeTime, true);
	}

	// A text shown at kPos for a moment.
	protected GameObject AddText(Vector3 kPos, string strText)
	{
		GameObject pText = new GameObject("FloatingText");
		pText.transform.position = kPos;
		TextMesh pMesh = pText.AddComponent<TextMesh>();
		pMesh.text = strText;
		// Destroyed after textLifeTime whatever the caller later does to it.
		Destroy(pText, textLifeTime);
		return pText;
	}

	// Coins, gems, items, potions flying out of kPos (one effect per unit, after fDelay).
	public void AddCoin(Vector3 kPos, int iCount, float fDelay) { AddMany(CoinFx, kPos, iCount); }
	public void AddGemCoin(Vector3 kPos, int iCount, float fDelay) { AddMany(GemCoinFx, kPos, iCount); }
	public void AddItemCoinCommon(Vector3 kPos, int iCount, float fDelay) { AddMany(ItemCoinCommonFx, kPos, iCount); }
	public void AddPotionCoin(Vector3 kPos, int iCount, float fDelay) { AddMany(PotionCoinFx, kPos, iCount); }

	protected void AddMany(GameObject pPrefab, Vector3 kPos, int iCount)
	{
		for (int i = 0; i < iCount; i++)
		{
			// Copies stack 0.1 units apart upward; for example, 3 coins at y, y+0.1 and y+0.2. A
			// count of zero or less spawns none.
			Add(pPrefab, kPos + Vector3.up * 0.1f * i);
		}
	}

	public void AddPuff(Vector3 kPos) { Add(PuffFx, kPos); }
	public void AddCollectEffect(Vector3 kPos) { Add(CollectFx, kPos); }
	public void AddCritterTap(Vector3 kPos) { Add(CritterTapFx, kPos); }
	public void AddLightPofEffect(Vector3 kPos) { Add(LightPofFx, kPos); }
	public void AddWaterSplash(Vector3 kPos) { Add(WaterSplashFx, kPos); }
	public void AddExplosionBig(Vector3 kPos) { Add(ExplosionBigFx, kPos); }
	public void AddDeathEffect(Vector3 kPos) { Add(DeathFx, kPos); }
	public void AddFireRuneHitFx(Vector3 kPos) { Add(FireRuneHitFx, kPos); }
	public void AddIceRuneHitFx(Vector3 kPos) { Add(IceRuneHitFx, kPos); }
	public void AddLeechRuneHitFx(Vector3 kPos) { Add(LeechRuneHitFx, kPos); }

	public void AddHealEffect(Vector3 kPos, Transform pParent)
	{
		GameObject pFx = Add(HealFx, kPos);
		// Parented after spawning, so it keeps world position kPos and then follows the target.
		pFx.transform.parent = pParent;
	}

	public void AddLevelUpEffect()
	{
		GameObject pPlayer = GameManager.Instance.playerGO;
		// Needs GameManager.Instance.playerGO to be set; the effect starts at the player and moves
		// with them.
		GameObject pFx = Add(LevelUpFx, pPlayer.transform.position);
		pFx.transform.parent = pPlayer.transform;
	}

	// A mold left where a critter ran off (it restarts with "Reset").
	public void AddMold(Vector3 kPos)
	{
		// Lives 10 s rather than effectLifeTime. DontRequireReceiver avoids an error when the
		// prefab has no Reset handler.
		GameObject pMold = Effects.AddCachedEffect(kPos, MoldPrefab, 10f, true);
		pMold.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
	}

	public void AddDamageText(Vector3 kPos, int iDamage)
	{
		AddDamageText(kPos, iDamage, false, false, false, DamageTextElements.None, false);
	}

	public void AddDamageText(Vector3 kPos, int iDamage, bool bCombo)
	{
		AddDamageText(kPos, iDamage, bCombo, false, false, DamageTextElements.None, false);
	}

	public void AddDamageText(Vector3 kPos, int iDamage, bool bCombo, bool bPlayer)
	{
		AddDamageText(kPos, iDamage, bCombo, bPlayer, false, DamageTextElements.None, false);
	}

	public void AddDamageText(Vector3 kPos, int iDamage, bool bCombo, bool bPlayer, bool bBig)
	{
		AddDamageText(kPos, iDamage, bCombo, bPlayer, bBig, DamageTextElements.None, false);
	}

	// bCombo: combo bonus; bPlayer: damage taken by the player; bBig: power attack; eElement: rune damage, bWeak: the beast is weak to it.
	public void AddDamageText(Vector3 kPos, int iDamage, bool bCombo, bool bPlayer, bool bBig, DamageTextElements eElement, bool bWeak)
	{
		// Example: 25 as combo, weak, with element Fire gives "Fire +25!", since the enum prints
		// its name.
		string strText = (bCombo ? "+" : string.Empty) + iDamage + (bWeak ? "!" : string.Empty);
		if (eElement != DamageTextElements.None)
		{
			strText = eElement + " " + strText;
		}
		GameObject pText = AddText(kPos, strText);
		if (bBig)
		{
			// Power attacks show at 1.5 times normal size.
			pText.transform.localScale = Vector3.one * 1.5f;
		}
	}

	public void AddHealText(Vector3 kPos, string strText) { AddText(kPos, strText); }
	public void AddExperienceText(Vector3 kPos, string strText) { AddText(kPos, strText); }
	public void AddCollectText(Vector3 kPos, string strText) { AddText(kPos, strText); }

	public void AddFadeLittleText(Vector3 kPos, string strText, Vector3 kScale)
	{
		GameObject pText = AddText(kPos, strText);
		// The caller's scale replaces the default one.
		pText.transform.localScale = kScale;
	}

	public void OnShieldDamage(Character pChar, int iDamage)
	{
		OnShieldDamage(pChar, iDamage, false);
	}

	// bNegated: an emblem stopped the damage.
	public void OnShieldDamage(Character pChar, int iDamage, bool bNegated)
	{
		// Both the effect and the text appear 1.2 units above the character's origin.
		Vector3 kPos = pChar.transform.position + Vector3.up * 1.2f;
		Add(ShieldDamageFx, kPos);
		// A negated hit shows "0", otherwise minus the damage, such as "-12".
		AddText(kPos, bNegated ? "0" : "-" + iDamage);
	}

	public void OnBlockEffect(Character pChar, bool bPerfect)
	{
		// Spawned half a unit in front of the character and one unit up.
		Add(bPerfect ? PerfectBlockFx : BlockFx, pChar.transform.position + pChar.transform.forward * 0.5f + Vector3.up);
	}

	public void OnPlayerHitEffect(Character pChar)
	{
		// Spawned one unit above the character's origin.
		Add(PlayerHitFx, pChar.transform.position + Vector3.up);
	}
}
