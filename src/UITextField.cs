using UnityEngine;

// Text field of the in-house UI framework: its text, colour, alignment and width; ApplyParameters hands the text
// to the TextMesh that draws it (when the object has one), as setting the text does.
public class UITextField : MonoBehaviour
{
	public Color color = Color.white;
	public TextAnchor alignment = TextAnchor.MiddleCenter;
	public float width = 1f;

	[SerializeField]
	private string m_strText = string.Empty;

	public string text
	{
		get { return m_strText; }
		set
		{
			m_strText = value;
			ApplyParameters();
		}
	}

	public void ApplyParameters()
	{
		TextMesh pMesh = GetComponent<TextMesh>();
		if (pMesh != null)
		{
			pMesh.text = m_strText;
		}
	}
}
