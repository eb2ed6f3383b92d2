using UnityEngine;

// An artifact entry of the artifacts pages; LastCodeArtifact is the artifact a secret code is being entered for.
public class UIArtifactItem : MonoBehaviour
{
	public static Artifact LastCodeArtifact;
}
