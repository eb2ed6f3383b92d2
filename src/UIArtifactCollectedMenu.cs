using UnityEngine;

// The "artifact collected" notice (a prefab instantiated under UIRoot by UIGenericHUD.CollectedArtifact):
// shows the artifact's level; closed (destroyed) by its button. Others wait while one exists.
public class UIArtifactCollectedMenu : MonoBehaviour
{
	public UITextField TitleText;
	public UITextField LevelText;

	[HideInInspector]
	public Artifact CollectedArtifact;

	public void Setup(Artifact pArtifact)
	{
		CollectedArtifact = pArtifact;
		TitleText.text = LocalizationsManager.GetLocaleString("artifact_collected");
		LevelText.text = pArtifact.ArtifactLevel.ToString();
		GameAudioManager.Instance.PlaySound("Interface/achievement_popup", true);
	}

	void OnCloseClick(UIButton pButton)
	{
		GameAudioManager.Instance.PlaySound("Interface/click", true);
		Destroy(gameObject);
	}
}
