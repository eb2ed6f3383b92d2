/*
 * Swaps a mausoleum between intact, exploding and destroyed states, saving the explosion in
 * generic data so a later load restores the destroyed state with the boss battle active.
 */
using System;
using UnityEngine;

public class Mausoleum : MonoBehaviour
{
    public GameObject MausoleumStart;
    public GameObject MausoleumAnim;
    public GameObject MausoleumEnd;
    public GameObject BossBattle;


    public static int GetBehaviourID()
    {
        return -1777734999;
    }
    
    private void Start()
    {
        bool isAlreadyExploded = Boolean.Parse(DataManager.GetGenericData("MausoleumExploded", false));

        if (isAlreadyExploded)
        {
            Destroy(MausoleumStart);
            Destroy(MausoleumAnim);

            MausoleumEnd.SetActive(true);
            BossBattle.SetActive(true);
        }
    }

    private void Explode()
	{
		// Hosting the coroutine on GameManager keeps it independent of this object's own component
		// state.
		GameManager.Instance.StartCoroutine(this.ExplodeTask());
	}

	private System.Collections.IEnumerator ExplodeTask()
    {
		// The flag is saved before any visual change, so Start sees it on the next load.
		DataManager.SetGenericData("MausoleumExploded", true);

		CameraManager.Instance.EndShakeImmediately();
		CameraManager.Instance.StartShake(
			CameraManager.ShakeTypes.Random, 
			1f, 
			0.1f, 
			0.1f, 
			0.1f, 
			true, 
			true
		);

		Destroy(this.MausoleumStart);
        this.MausoleumAnim.SetActive(true);

        // After four seconds the animation object is replaced by the end state; the boss battle is
        // not activated in this path.
        yield return new WaitForSeconds(4.0f);

		Destroy(this.MausoleumAnim);
        this.MausoleumEnd.SetActive(true);
	}
}
