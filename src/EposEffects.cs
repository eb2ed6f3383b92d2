using UnityEngine;

// Epos world's effects (a manager in that world): arrow and puff prefabs, pools of fireballs and fake arrows (the first
// inactive one is handed out, else the next in turn), the volcano materials, and Epos's roar (sound and shake).
public class EposEffects : Manager<EposEffects>
{
	public static EposEffects Instance { get { return Manager<EposEffects>.Get(); } }

	public GameObject Arrow;
	public GameObject ExplosiveArrow;
	public GameObject ArrowEffect;
	public GameObject ExplosiveArrowEffect;
	public GameObject DirtPuff;
	public GameObject GenericPuff;
	public GameObject GrassPuff;
	public GameObject RockPuff;
	public GameObject WoodPuff;
	public GameObject ProtectiveBubbleFX;
	public GameObject ProtectiveBubbleFXSmash;
	public GameObject fireballExplosionFX;

	public Material VolcanoMat;
	public Material VolcanoShiftMat;
	public Material VolcanoSmokeMat;

	public GameObject[] HellHoundFireballs = new GameObject[0];
	public GameObject[] GiantFireballs = new GameObject[0];
	public GameObject[] FakeArrows = new GameObject[0];

	protected int m_iNextHellHound;
	protected int m_iNextGiant;
	protected int m_iNextFakeArrow;

	protected static GameObject TakeFromPool(GameObject[] pPool, ref int iNext)
	{
		if (pPool.Length == 0)
		{
			return null;
		}
		for (int i = 0; i < pPool.Length; i++)
		{
			if (!pPool[i].activeSelf)
			{
				return pPool[i];
			}
		}
		GameObject pObj = pPool[iNext % pPool.Length];
		iNext++;
		return pObj;
	}

	public GameObject GetHellHoundFireball() { return TakeFromPool(HellHoundFireballs, ref m_iNextHellHound); }
	public GameObject GetGiantFireball() { return TakeFromPool(GiantFireballs, ref m_iNextGiant); }
	public GameObject GetFakeArrow() { return TakeFromPool(FakeArrows, ref m_iNextFakeArrow); }

	public void PlayRoarFX(float fIntensity, float fDelay, string strSound)
	{
		GameAudioManager.Instance.PlaySoundDelayed(strSound, 1f, fDelay);
		CameraManager.Instance.StartShake(CameraManager.ShakeTypes.Random, 0.3f * fIntensity, 1.2f, 0.2f + fDelay, 0.4f, true, true);
	}
}
