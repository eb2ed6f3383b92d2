using UnityEngine;

// The world's lights (object tagged "LightsManager"): the beast light is on during battles only.
public class LightsManager : MonoBehaviour
{
	public GameObject BeastLight;

	void OnDeactivateBeastLight()
	{
		if (BeastLight != null)
		{
			BeastLight.SetActive(false);
		}
	}
}
