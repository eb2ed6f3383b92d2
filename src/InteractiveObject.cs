/*
 * Counts clicks on an object and reports each to the quest system up to InteractionsCount,
 * optionally hiding the object afterwards. On each left-button release Update casts a ray from the
 * main camera within InteractDistance on Mask.
 */
using System.Collections;
using UnityEngine;

public class InteractiveObject : MonoBehaviour
{
	
	public float			InteractDistance;
	public LayerMask 		Mask;
	public bool             DisableAfterInteraction;
	public int              InteractionsCount;

	private int				m_iInteractions;
	
	public static int GetBehaviourID () {return -945394855;}
	
	private IEnumerator Deactivate(GameObject kObj)
	{
		yield return new WaitForSeconds(0.5f);
		m_iInteractions = 0;
		kObj.SetActive(false);
	}
	
	void Update ()
	{
		if (Input.GetMouseButtonUp(0))
		{
			Ray kRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit kHit;

			if (Physics.Raycast(kRay, out kHit, InteractDistance, Mask))
			{
				GameObject kHitObj = kHit.collider.gameObject;

				// Matching is by name, so another object with the same name also counts toward
				// this one.
				if (kHitObj != null && kHitObj.name == this.gameObject.name)
				{
                    if (this.m_iInteractions < this.InteractionsCount)
                    {
                        this.m_iInteractions++;
                        QuestManager.Instance.Notify("InteractWithObject", kHitObj.name, false);

                        if (this.DisableAfterInteraction)
                        {
                            if (this.m_iInteractions == this.InteractionsCount)
                            {
                                // Run on the quest manager so the half-second delay survives the
                                // deactivation; the counter resets for when the object is shown
                                // again.
                                QuestManager.Instance.StartCoroutine(this.Deactivate(kHitObj));
                            }
                        }
                    }
				}
			}
		}
	}
}           
