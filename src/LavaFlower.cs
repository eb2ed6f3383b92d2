/*
 * On collection it passes its Item to the manager for the opening animation, hides the model and
 * prepares the tap reward 0.1 seconds later.
 */
using UnityEngine;

public class LavaFlower : Collectable
{
	void OnCollect()
	{
		Item item = GetComponent<Item>();
		AnimatedCollectablesManager.Instance.OnCollectableCollect(item);

		WorldGame.Instance.StartCoroutine(PrepareTapRewardDelayed(0.1f));

		if (reactivateGfxMdlCollectDelay > 0.0f)
		{
			reactivateGfxMdlCollectTimer = reactivateGfxMdlCollectDelay;
		}
		gfxMdl.SetActive(false);
	}
}
