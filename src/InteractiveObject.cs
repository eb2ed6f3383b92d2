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
				GameObject obj = kHit.collider.gameObject;

				if (obj != null && obj.name == this.gameObject.name)
				{
                    if (this.m_iInteractions < this.InteractionsCount)
                    {
                        this.m_iInteractions++;
                        QuestManager.Instance.Notify("InteractWithObject", obj.name, false);

                        if (this.DisableAfterInteraction)
                        {
                            if (this.m_iInteractions == this.InteractionsCount)
                            {
                                QuestManager.Instance.StartCoroutine(this.Deactivate(obj));
                            }
                        }
                    }
				}
			}
		}
	}
}           
