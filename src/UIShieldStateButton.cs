/*
 * Shows one of three icons for the player's shield percentage, set on enable and on each
 * UpdateShieldUI call.
 */
using UnityEngine;

public class UIShieldStateButton : MonoBehaviour {
	public GameObject goodIcon;
	public GameObject yellowIcon;
	public GameObject redIcon;

	protected Character playerRef = null;
	public static int GetBehaviourID()
    { return (int)GameInfoMono.scriptIDs.UIShiedState; }


	// Use this for initialization
	void OnEnable () {
		playerRef = GameManager.Instance.playerGO.GetComponent<Character>();
		UpdateShieldUI();
	}

	public void UpdateShieldUI()
	{
		if ( playerRef != null )
		{
			float fPercent = playerRef.GetShieldPercent();

			// Red covers up to 25, yellow above 25 through 75, and good above 75, so a value of 50
			// shows only yellow.
			redIcon.SetActive( fPercent <= 25 );
			yellowIcon.SetActive( fPercent <= 75 &&  fPercent > 25 );
			goodIcon.SetActive( fPercent > 75 );
		}
	}
}
