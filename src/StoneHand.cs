/*
 * Ties a tappable object to one hidden artifact. A tap stores the artifact in static fields and
 * opens the secret codes page. An artifact already above level 0 disables the collider and sphere
 * on Start.
 */
using UnityEngine;

public class StoneHand : MonoBehaviour
{
    public Artifact.ArtifactTypes HiddenArtifact;
    public GameObject sphere;

    public static int GetBehaviourID()
    {
        return -1921224284;
    }


	
	void OnStoneHandTap() {
		// None marks a hand that hides nothing, so the tap is ignored.
		if( HiddenArtifact == Artifact.ArtifactTypes.None )
			return;
		
		UISecretCodesMenu.FromStoneHand = true;
		UIArtifactItem.LastCodeArtifact = ArtifactsManager.Instance.GetArtifact( HiddenArtifact );
		UIManager.Instance.GoToPage("SecretCodesMenu");
	}


	void OnDisableSphere() {
		gameObject.GetComponent<Collider>().enabled = false;
		if( sphere != null ){
			Destroy( sphere );
		}
	}

	void Start() {
		if( ArtifactsManager.Instance.GetArtifact( HiddenArtifact ).ArtifactLevel > 0 ){
			OnDisableSphere();
		}
	}
}
