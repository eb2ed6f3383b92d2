using UnityEngine;

// The secret codes page (page "SecretCodesMenu"; from the stone hand, FromStoneHand, for UIArtifactItem.LastCodeArtifact):
// digits typed by their buttons (the button object's name ends with its digit), erase, back to the world.
public class UISecretCodesMenu : UIPage
{
	public static bool FromStoneHand = false;

	public UITextField CodeText;
	public int MaxDigits = 4;

	private string m_strCode = string.Empty;

	void OnShow(UIPage pPage)
	{
		m_strCode = string.Empty;
		CodeText.text = m_strCode;
	}

	void OnDigitClick(UIButton pButton)
	{
		if (m_strCode.Length >= MaxDigits)
		{
			return;
		}
		GameAudioManager.Instance.PlaySound("Interface/click", true);
		m_strCode += pButton.gameObject.name.Substring(pButton.gameObject.name.Length - 1);
		CodeText.text = m_strCode;
	}

	void OnEraseClick(UIButton pButton)
	{
		m_strCode = string.Empty;
		CodeText.text = m_strCode;
	}

	// Which code opens which artifact is data the game's files do not hold.
	void OnConfirmClick(UIButton pButton)
	{
		throw new System.NotImplementedException("world");
	}

	void OnBackClick(UIButton pButton)
	{
		GameAudioManager.Instance.PlaySound("Interface/click", true);
		FromStoneHand = false;
		UIManager.Instance.GoToPage("WorldHUD");
	}
}
