using UnityEngine;

// A broken red crystal from RedCrystalsManager's pool; spawnTime tells which one is the oldest.
public class RedCrystalBroken : MonoBehaviour
{
	[HideInInspector]
	public float spawnTime;

	void OnEnable()
	{
		spawnTime = TimeManager.time;
	}
}
