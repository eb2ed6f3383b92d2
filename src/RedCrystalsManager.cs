/*
 * Hands out RedCrystalBroken objects from a fixed pool using the rule in searchRule, and exposes
 * itself through a static Instance set in Awake and cleared in OnDestroy. The oldest and farthest
 * rules return the first inactive entry if there is one, and otherwise reuse an active one. The
 * sequential rule cycles through the slots regardless of their state. Unspawn deactivates an entry
 * so it counts as free, and nothing here activates a returned entry.
 */
using UnityEngine;

public class RedCrystalsManager : MonoBehaviour 
{
	public static RedCrystalsManager Instance;

	public RedCrystalBroken[] pool;

	public enum SearchRule {
		OLDEST,
		FARTHEST,
		SEQUENTIAL,
	};

	public SearchRule searchRule = SearchRule.OLDEST;

	int sequentialIdx = 0;

	public static int GetBehaviourID() 
	{
		return 980428536;
	}


	void Awake()
	{
		Instance = this;
	}
	
	void OnDestroy()
	{
		Instance = null;
	}


	public RedCrystalBroken SpawnFromPool()
	{
		if (searchRule == SearchRule.OLDEST) {
			return SpawnFromPoolOldest();
		} else if (searchRule == SearchRule.FARTHEST) {
			return SpawnFromPoolFarthest();
		} else {
			return SpawnFromPoolSequential();
		}
	}

	public void Unspawn(RedCrystalBroken redCrystalBroken)
	{
		redCrystalBroken.gameObject.SetActive(false);
	}

	RedCrystalBroken SpawnFromPoolOldest()
	{
		RedCrystalBroken result = null;
		
		for(int i=0; i<pool.Length; i++) {
			RedCrystalBroken rcb = pool[i];
			
			if (!rcb.gameObject.activeInHierarchy) {
				result = rcb;
				break;
			} else {
				// When every entry is active, the smallest spawnTime wins: spawn times 5, 2 and 8
				// give the second entry.
				if (result == null || rcb.spawnTime < result.spawnTime) {
					result = rcb;
				}
			}
		}

		return result;
	}

	RedCrystalBroken SpawnFromPoolFarthest()
	{
		RedCrystalBroken result = null;
		
		float farthestDist = -1.0f;

		for(int i=0; i<pool.Length; i++) {
			RedCrystalBroken rcb = pool[i];
			
			if (!rcb.gameObject.activeInHierarchy) {
				result = rcb;
				break;
			} else {

				if (result == null) {
					result = rcb;

					continue;
				}

				Vector3 posApart = WorldGame.Instance.PlayerTransform.position - rcb.transform.position;
				// Height is ignored, so this is the squared horizontal distance to the player.
				posApart.y = 0.0f;

				float dist = posApart.sqrMagnitude;

				if (dist > farthestDist) {
					farthestDist = dist;
					result = rcb;
				}
			}
		}
		
		return result;
	}


	RedCrystalBroken SpawnFromPoolSequential()
	{
		RedCrystalBroken result = pool[sequentialIdx];
		++sequentialIdx;
		if (sequentialIdx >= pool.Length) {
			sequentialIdx = 0;
		}
		return result;
	}
}
