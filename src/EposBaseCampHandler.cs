using UnityEngine;

// The Epos base camp ("BaseCampStuff"): Camp is shown once the party is reunited.
public class EposBaseCampHandler : MonoBehaviour
{
	public GameObject Camp;
}
