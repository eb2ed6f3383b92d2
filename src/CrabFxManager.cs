/*
 * Hands out the first inactive object in crabBalls, or reuses the first entry when all are active.
 */
using UnityEngine;

public class CrabFxManager : MonoBehaviour {
	
	public GameObject[] crabBalls;
	
	
	public static int GetBehaviourID() {
		return -1916083981;
	}

	public GameObject GetCrabBall() {

		for (int i = 0; i < crabBalls.Length; i++) {
			if (!crabBalls[i].activeInHierarchy) {
				return crabBalls[i];
			}			
		}	

		return crabBalls[0];
	}
}
