using UnityEngine;

// Text field of the in-house UI framework drawn with a bitmap font: only its text matters here.
public class UIBitmapTextField : MonoBehaviour
{
	public string text = string.Empty;
}
