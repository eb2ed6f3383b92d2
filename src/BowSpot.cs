using UnityEngine;

// A place where Elenna's bow is taken out: tapped (Elenna with her bow discovered), it opens the bow session
// and, when StartsChallenge, the bow challenge.
public class BowSpot : MonoBehaviour
{
	public bool StartsChallenge;
	public LayerMask Mask = -1;

	void Update()
	{
		if (!Elenna.BowDiscovered || !WorldGame.CanInteractWithWorld() || !Input.GetMouseButtonDown(0) || !WorldGame.IsValidInput())
		{
			return;
		}

		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 10f, Mask) && hit.collider.gameObject == gameObject)
		{
			WorldGame.Instance.CurrentBowSpot = this;
			WorldGame.Instance.OpenBowSession();

			if (StartsChallenge && BowChallengesManager.Instance != null)
			{
				BowChallengesManager.Instance.StartChallenge();
			}
		}
	}
}
