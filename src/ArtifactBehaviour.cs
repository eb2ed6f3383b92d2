// What an artifact does while the player owns it (the RuneOf*/EmblemOf* classes): enabled and disabled by ArtifactsManager.
public class ArtifactBehaviour
{
	protected Artifact m_pArtifact;

	public Artifact Artifact
	{
		get { return m_pArtifact; }
		set { m_pArtifact = value; }
	}

	public virtual void EnableArtifactBehaviour()
	{
	}

	public virtual void DisableArtifactBehaviour()
	{
	}
}
