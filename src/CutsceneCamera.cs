using UnityEngine;

// On the main camera: while enabled and given an anchor, the camera sits on the anchor (a cutscene's camera object).
public class CutsceneCamera : MonoBehaviour
{
	public Transform cameraAnchor;

	void LateUpdate()
	{
		if (cameraAnchor == null)
		{
			return;
		}
		transform.position = cameraAnchor.position;
		transform.rotation = cameraAnchor.rotation;
	}
}
