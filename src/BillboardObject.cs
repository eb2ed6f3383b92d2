using UnityEngine;

// A flat graphic that always faces the main camera.
public class BillboardObject : MonoBehaviour
{
	void LateUpdate()
	{
		if (Camera.main != null)
		{
			transform.rotation = Camera.main.transform.rotation;
		}
	}
}
