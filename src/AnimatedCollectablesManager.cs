/*
 * Keeps two fixed pools for each collectable type: animated opening objects and static opened
 * objects. OnCollectableCollect moves a free animated object onto the collected item and plays it.
 * When that animation finishes, AnimatedCollectable calls OnPlaceOpenAnimatedCollectable, which
 * puts an opened object at the same spot and later shrinks it away. Instance is set in Awake, and
 * every pool must hold at least one element.
 */
using System.Collections;
using UnityEngine;

public class AnimatedCollectablesManager : MonoBehaviour
{
	public static AnimatedCollectablesManager Instance;

	public AnimatedCollectable[] typeAPoolAnimated;
	public GameObject[] typeAPoolOpened;

	public AnimatedCollectable[] typeBPoolAnimated;
	public GameObject[] typeBPoolOpened;

	protected float lastNotFoundTime = -1.0f;

	private void Awake()
	{
		Instance = this;
	}

	public void OnCollectableCollect(Item item)
	{
		AnimatedCollectable[] pool = typeAPoolAnimated;
		if (item.animatedType == Item.AnimatedCollectableType.typeB)
		{
			pool = typeBPoolAnimated;
		}

		// If no object is inactive, pool[0] is reused; ForceDeactivation first places its opened
		// version and then hides it.
		AnimatedCollectable pickedCollectable = pool[0];
		bool bEmptyCollectableFound = false;
		foreach (AnimatedCollectable col in pool)
		{
			if (col.gameObject.activeInHierarchy == false)
			{
				pickedCollectable = col;
				bEmptyCollectableFound = true;
				break;
			}
		}
		if (!bEmptyCollectableFound)
		{
			pickedCollectable.ForceDeactivation();
		}

		pickedCollectable.transform.position = item.transform.position;
		pickedCollectable.transform.rotation = item.transform.rotation;
		pickedCollectable.transform.localScale = item.transform.localScale;
		pickedCollectable.gameObject.SetActive(true);
		pickedCollectable.SetWorldItem(item);
		pickedCollectable.PlayAnimation();
	}

	public void OnPlaceOpenAnimatedCollectable(Item item)
	{
		GameObject[] pool = typeAPoolOpened;
		if (item.animatedType == Item.AnimatedCollectableType.typeB)
		{
			pool = typeBPoolOpened;
		}

		GameObject pickedCollectable = pool[0];
		bool bEmptyCollectableFound = false;
		foreach (GameObject col in pool)
		{
			if (col.gameObject.activeInHierarchy == false)
			{
				pickedCollectable = col;
				bEmptyCollectableFound = true;
				break;
			}
		}
		if(!bEmptyCollectableFound)
		{				
			float currentTime = TimeManager.Instance.MasterSource.TotalTime;
			// When every opened object is busy, a second shortage within 10 seconds of the last
			// one reuses the final element instead of pool[0]. Otherwise the current time is
			// recorded and pool[0] is reused.
			if (currentTime - lastNotFoundTime < 10.0f)
			{
				pickedCollectable = pool[pool.Length - 1];
			}
			else
			{
				lastNotFoundTime = currentTime;
			}
		}

		pickedCollectable.transform.position = item.transform.position;
		pickedCollectable.transform.rotation = item.transform.rotation;
		pickedCollectable.transform.localScale = item.transform.localScale;
		pickedCollectable.gameObject.SetActive(true);
		// Example: a RespawnTime of 20 keeps the opened object visible for 6 seconds before it
		// starts shrinking.
		StartCoroutine(DeActivateAfter(pickedCollectable, item.GetComponent<Collectable>().RespawnTime * 0.3f));
	}

	IEnumerator DeActivateAfter(GameObject GO, float fTime)
	{
		yield return new WaitForSeconds(fTime);
		while (GO.transform.localScale.x > 0.0f)
		{
			// MoveTowards cuts the length of the scale vector by 1.5 per second, so a unit scale
			// (length about 1.73) disappears in roughly 1.15 seconds. The scale is then reset to
			// one for the next reuse.
			GO.transform.localScale = Vector3.MoveTowards(GO.transform.localScale, Vector3.zero, 1.5f * Time.deltaTime);
			yield return new WaitForEndOfFrame();
		}
		GO.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		GO.gameObject.SetActive(false);
	}
}
