using UnityEngine;

// A floor switch (e.g. a pirate sword): tapped, it goes down and tells its SwitchGroup (on a parent).
public class Switch : MonoBehaviour
{
	public LayerMask Mask = -1;

	[HideInInspector]
	public bool IsDown;

	void Update()
	{
		if (IsDown || !WorldGame.CanInteractWithWorld() || !Input.GetMouseButtonDown(0) || !WorldGame.IsValidInput())
		{
			return;
		}

		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 10f, Mask) && hit.collider.gameObject == gameObject)
		{
			IsDown = true;
			GameAudioManager.Instance.PlaySoundRange("mech", 3);

			SwitchGroup pGroup = GetComponentInParent<SwitchGroup>();
			if (pGroup != null)
			{
				pGroup.OnSwitchDown(this);
			}
		}
	}

	// Down for good (its puzzle already solved): no longer tappable, nobody told.
	public void ForceDownSafe()
	{
		IsDown = true;
		Collider pCollider = GetComponent<Collider>();
		if (pCollider != null)
		{
			pCollider.enabled = false;
		}
	}

	public void ResetSwitch()
	{
		IsDown = false;
	}
}
