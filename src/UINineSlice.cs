using UnityEngine;

// Nine-slice sprite of the in-house UI framework: its size (UI units) and pivot.
public class UINineSlice : MonoBehaviour
{
	public float width = 1f;
	public float height = 1f;
	public Vector2 pivot;
}
