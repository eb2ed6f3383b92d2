/// <summary>
/// Mirrors the artifact's active state into static fields: enabling sets the flag, copies its three
/// values and shows the oak shield emblem; disabling clears only the flag and hides the emblem when
/// the graphics manager still exists.
/// </summary>
public class EmblemOfTheOak : ArtifactBehaviour
{
	public override void EnableArtifactBehaviour()
	{
		EmblemOfTheOak.EnabledAbility = true;
		EmblemOfTheOak.value1 = this.m_pArtifact.GetValue1();
		EmblemOfTheOak.value2 = this.m_pArtifact.GetValue2();
		EmblemOfTheOak.value3 = this.m_pArtifact.GetValue3();
		WorldGame.Instance.Player.ArtifactsGfxManager.EnableShieldEmblem(Artifact.ArtifactTypes.EmblemOfTheOak);
	}

	public override void DisableArtifactBehaviour()
	{
		EmblemOfTheOak.EnabledAbility = false;
		if (WorldGame.Instance.Player.ArtifactsGfxManager != null)
		{
			WorldGame.Instance.Player.ArtifactsGfxManager.DisableShieldEmblem();
		}
	}

	public static bool EnabledAbility;

	public static float value1;

	public static float value2;

	public static float value3;
}
