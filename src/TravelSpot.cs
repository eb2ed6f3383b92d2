using UnityEngine;

// A place (e.g. a raft) that, tapped, takes the player to the teleport point TP_Name.
public class TravelSpot : MonoBehaviour
{
	public string TP_Name;
	public LayerMask Mask = -1;

	void Update()
	{
		if (!WorldGame.CanInteractWithWorld() || !Input.GetMouseButtonDown(0) || !WorldGame.IsValidInput())
		{
			return;
		}

		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 10f, Mask) && hit.collider.gameObject == gameObject)
		{
			Teleporter.Instance.Teleport(TP_Name, 0.5f, 0.6f, 1f);
		}
	}
}
