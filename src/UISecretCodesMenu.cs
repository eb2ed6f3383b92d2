using UnityEngine;

// The secret codes page (page "SecretCodesMenu"; from the stone hand, FromStoneHand, for UIArtifactItem.LastCodeArtifact):
// digits typed by their buttons (the button object's name ends with its digit), erase, confirm (the artifact's code
// gives it), back to the world.
public class UISecretCodesMenu : UIPage
{
	public static bool FromStoneHand = false;

	[System.Serializable]
	public class SecretCode
	{
		public Artifact.ArtifactTypes Artifact;
		public string Code;
	}

	public UITextField CodeText;
	public SecretCode[] Codes = new SecretCode[0];
	public int MaxDigits = 4;

	private string m_strCode = string.Empty;

	void OnShow(UIPage pPage)
	{
		m_strCode = string.Empty;
		CodeText.text = m_strCode;
	}

	void OnDigitClick(UIButton pButton)
	{
		// Digits past MaxDigits are ignored and play no click.
		if (m_strCode.Length >= MaxDigits)
		{
			return;
		}
		GameAudioManager.Instance.PlaySound("Interface/click", true);
		// The last character of the button's name is the digit: "Digit7" adds "7".
		m_strCode += pButton.gameObject.name.Substring(pButton.gameObject.name.Length - 1);
		CodeText.text = m_strCode;
	}

	void OnEraseClick(UIButton pButton)
	{
		m_strCode = string.Empty;
		CodeText.text = m_strCode;
	}

	// The right code for the artifact asked for gives it (level 1) and frees the stone hands that hid it; a wrong one is erased.
	void OnConfirmClick(UIButton pButton)
	{
		Artifact pArtifact = UIArtifactItem.LastCodeArtifact;
		// An artifact missing from Codes gets a null code, which the typed string never equals, so
		// no code opens it.
		if (pArtifact == null || GetCode(pArtifact.Type) != m_strCode)
		{
			// A wrong code is erased without a click.
			OnEraseClick(pButton);
			return;
		}
		GameAudioManager.Instance.PlaySound("Interface/click", true);
		// Only an artifact not yet owned is raised to level 1 and saved; an owned one keeps its
		// level, but its hands are still freed.
		if (pArtifact.ArtifactLevel == 0)
		{
			pArtifact.ArtifactLevel = 1;
			// The level is saved under "Artifact_" followed by the type's enum name.
			DataManager.SetGenericData("Artifact_" + pArtifact.Type, pArtifact.ArtifactLevel);
			DataManager.SavePlayerData();
			ArtifactsManager.Instance.RefreshArtifacts();
		}
		foreach (StoneHand pHand in FindObjectsOfType<StoneHand>())
		{
			if (pHand.HiddenArtifact == pArtifact.Type)
			{
				pHand.SendMessage("OnDisableSphere");
			}
		}
		// The flag is cleared before leaving, so the next opening of the page does not count as
		// from the stone hand.
		FromStoneHand = false;
		UIManager.Instance.GoToPage("WorldHUD");
		WorldGame.Instance.GenericHUD.CollectedArtifact(pArtifact.Type);
	}

	// Which code opens which artifact is given by the scene (Codes).
	string GetCode(Artifact.ArtifactTypes eType)
	{
		for (int i = 0; i < Codes.Length; i++)
		{
			if (Codes[i].Artifact == eType)
			{
				return Codes[i].Code;
			}
		}
		return null;
	}

	void OnBackClick(UIButton pButton)
	{
		GameAudioManager.Instance.PlaySound("Interface/click", true);
		FromStoneHand = false;
		UIManager.Instance.GoToPage("WorldHUD");
	}
}
