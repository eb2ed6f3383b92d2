/*
 * Collecting stores a flag keyed by the GameObject name; on later loads, Start finds the flag and
 * destroys the amulet.
 */
using UnityEngine;

public class RelicAmulet : Collectable
{
	void Start()
	{
		base.Start();

		if (bool.Parse(DataManager.GetGenericData(name + "Taken", false)))
		{
			gameObject.SetActive(false);
			Destroy(gameObject);
			return;
		}
	}

	private void OnCollect()
	{
		DataManager.SetGenericData(name + "Taken", true);
		gameObject.SetActive(false);
		Destroy(gameObject);
	}
}
