/*
 * Spawns MaxEnemies copies of EnemyPrefab at Start, scattered around the spawner. Each EnemyDied
 * call queues one respawn deadline, and Update spawns a replacement when the deadline passes. The
 * respawn queue and the live list are kept apart, so the enemy count stays at MaxEnemies over
 * time.
 */
using System.Collections.Generic;
using UnityEngine;

// Keeps MaxEnemies flying enemies (bats, mosquitoes) around it: each spawned one gets SetSpawner(this) and reports
// EnemyDied; a dead one is replaced after RespawnTime seconds.
public class EnemySpawner : MonoBehaviour
{
	public GameObject EnemyPrefab;
	public int MaxEnemies = 1;
	public float SpawnRadius = 2f;
	public float RespawnTime = 10f;
	public bool UsedInBowChallenge;

	private List<GameObject> m_kEnemies = new List<GameObject>();
	private List<float> m_kRespawnTimes = new List<float>();

	void Start()
	{
		for (int i = 0; i < MaxEnemies; ++i)
		{
			Spawn();
		}
	}

	void Update()
	{
		// Walks backwards because due entries are removed while looping; each due entry spawns
		// exactly one enemy.
		for (int i = m_kRespawnTimes.Count - 1; i >= 0; --i)
		{
			if (TimeManager.time >= m_kRespawnTimes[i])
			{
				m_kRespawnTimes.RemoveAt(i);
				Spawn();
			}
		}
	}

	void Spawn()
	{
		// The offset is on the horizontal plane only, inside a square of side 2×SpawnRadius around
		// the spawner, at its height.
		Vector3 kOffset = new Vector3(Random.Range(-SpawnRadius, SpawnRadius), 0f, Random.Range(-SpawnRadius, SpawnRadius));
		GameObject kEnemy = (GameObject)Instantiate(EnemyPrefab, transform.position + kOffset, transform.rotation);
		kEnemy.SetActive(true);
		m_kEnemies.Add(kEnemy);
		kEnemy.SendMessage("SetSpawner", this, SendMessageOptions.DontRequireReceiver);
	}

	public void EnemyDied(GameObject pEnemy)
	{
		m_kEnemies.Remove(pEnemy);
		// For example, a death at time 30 with RespawnTime 10 queues a spawn at 40.
		m_kRespawnTimes.Add(TimeManager.time + RespawnTime);
	}
}
