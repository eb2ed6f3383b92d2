/// <summary>
/// Enabling sets the static flag, copies the artifact's three values into static fields and shows
/// the wolf shield emblem. Disabling clears the flag, leaves the stored values as they were, and
/// hides the emblem only if the graphics manager exists.
/// </summary>
public class EmblemOfTheWolf : ArtifactBehaviour
{
	public override void EnableArtifactBehaviour()
	{
		EmblemOfTheWolf.EnabledAbility = true;
		EmblemOfTheWolf.value1 = this.m_pArtifact.GetValue1();
		EmblemOfTheWolf.value2 = this.m_pArtifact.GetValue2();
		EmblemOfTheWolf.value3 = this.m_pArtifact.GetValue3();
		WorldGame.Instance.Player.ArtifactsGfxManager.EnableShieldEmblem(Artifact.ArtifactTypes.EmblemOfTheWolf);
	}

	public override void DisableArtifactBehaviour()
	{
		EmblemOfTheWolf.EnabledAbility = false;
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
