/*
 * Plays the opening animation of a pooled animated collectable and reports flower or shell
 * openings to the quest system. After a delay it hides itself and asks AnimatedCollectablesManager
 * to place the opened version. SetWorldItem must run before PlayAnimation or ForceDeactivation,
 * because both of them read the stored item.
 */
using System.Collections;
using UnityEngine;

public class AnimatedCollectable : MonoBehaviour
{
	public Animator animatorComp;
	public float deActivateAfterTime = 1.0f;
	protected Item myWorldItem;
	protected Vector3 startScale;

	private void Awake()
	{
		startScale = transform.localScale;
	}

	public void SetWorldItem(Item _item)
	{
		myWorldItem = _item;		
	}

	public void PlayAnimation()
	{
		animatorComp.Play("collectable_open", 0, 0.0f);
		
		// The quest type is chosen from the GameObject name. "Flower" is checked before "Shell",
		// and a name with neither sends no notification.
		if(transform.name.Contains("Flower"))
		{
			QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.OpenFlowers);
		}
		else if(transform.name.Contains("Shell"))
		{
			QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.OpenShell);
		}
		
		
		StartCoroutine(DeActivateAfter(deActivateAfterTime));
	}

	public void ForceDeactivation()
	{
		if (myWorldItem.ID != Item.ItemID.AnimatedDestructible)
		{
			AnimatedCollectablesManager.Instance.OnPlaceOpenAnimatedCollectable(myWorldItem);			
		}

		this.gameObject.SetActive(false);
	}

	IEnumerator DeActivateAfter(float fTime)
	{
		yield return new WaitForSeconds(fTime);
		animatorComp.transform.parent.gameObject.SetActive(false);
		if (myWorldItem.ID != Item.ItemID.AnimatedDestructible)
		{
			AnimatedCollectablesManager.Instance.OnPlaceOpenAnimatedCollectable(myWorldItem);
		}
	}
}
