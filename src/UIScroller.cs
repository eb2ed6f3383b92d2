using UnityEngine;

// Scrolling area of the in-house UI framework: Content sits at Offset; each frame Offset moves by ScrollSpeed (its own
// scrolling, e.g. the credits) plus OffsetVelocity (a fling, which slows down by Damping per second).
public class UIScroller : MonoBehaviour
{
	public Transform Content;
	public Vector2 Offset;
	public Vector3 OffsetVelocity;
	public Vector2 ScrollSpeed = new Vector2(0f, 0.5f);
	public float Damping = 4f;

	private void Update()
	{
		UpdateScroller(UIManager.Instance.UITimeSource.DeltaTime, true);
	}

	// bMove false only places Content at Offset.
	public void UpdateScroller(float fDeltaTime, bool bMove)
	{
		if (bMove)
		{
			Offset = (Vector3)Offset + ((Vector3)ScrollSpeed + OffsetVelocity) * fDeltaTime;
			OffsetVelocity = Vector3.Lerp(OffsetVelocity, Vector3.zero, Mathf.Clamp01(Damping * fDeltaTime));
		}
		if (Content != null)
		{
			Content.localPosition = new Vector3(Offset.x, Offset.y, Content.localPosition.z);
		}
	}
}
