using UnityEngine;

// Spawns one-shot effects: a copy of the effect prefab at a place, removed after its life time. With no prefab (art
// missing) the copy is a blank "Effect" object with a "Particles" child holding a ParticleSystem.
public static class Effects
{
	// bPlay: (re)starts the copy's particle systems.
	public static GameObject AddCachedEffect(Vector3 kPosition, GameObject pPrefab, float fLifeTime, bool bPlay = false)
	{
		GameObject pEffect;
		if (pPrefab != null)
		{
			pEffect = (GameObject)Object.Instantiate(pPrefab, kPosition, pPrefab.transform.rotation);
		}
		else
		{
			pEffect = new GameObject("Effect");
			pEffect.transform.position = kPosition;
			GameObject pParticles = new GameObject("Particles");
			pParticles.transform.parent = pEffect.transform;
			pParticles.transform.localPosition = Vector3.zero;
			pParticles.AddComponent<ParticleSystem>();
		}
		pEffect.SetActive(true);
		if (bPlay)
		{
			ParticleSystem[] pSystems = pEffect.GetComponentsInChildren<ParticleSystem>();
			for (int i = 0; i < pSystems.Length; i++)
			{
				pSystems[i].Play();
			}
		}
		Object.Destroy(pEffect, fLifeTime);
		return pEffect;
	}
}
