/*
 * Draws a digging trail of pooled balls running from a minion toward the player.
 * OnNotifyStartAttackCharge plays a dig sound, fixes the aim line and schedules the tunnel 1.3
 * seconds ahead. Update then places a ball from CrabFxManager every 0.09 seconds (0.2 when slow)
 * along that line until fxDuration has elapsed.
 */
using UnityEngine;

public class CrabMinionAttackFx : MonoBehaviour {

	protected float fxDuration;
	protected bool isSlow;
	
	protected float startFxTime = -1.0f;
	protected float fxBeginTime = -1.0f;
	protected float nextBallPlaceTime = -1.0f;
		
	protected Vector3 startPosition;
	protected Vector3 endPosition;
	protected Vector3 direction;
	
	// Local components
	protected CrabFxManager crabFxManager;
	
	public static int GetBehaviourID() {
		return -1611338543;
	}
	
	void OnNotifyStartAttackCharge(MoveData currentMoveData) {
		
		isSlow = false;
		// isSlow is cleared just before, so the fast values apply: 0.65 s duration, 0.09 s spacing
		// and 6.3 units per second.
		fxDuration = 0.65f; if (isSlow) fxDuration = 1.4f;
		
		GameAudioManager.Instance.PlaySound("crab_dig");
		startFxTime = TimeManager.Instance.MasterSource.TotalTime + 1.3f;
		startPosition = transform.position;
		endPosition = WorldGame.Instance.Player.transform.position;
		direction = endPosition - startPosition;
		direction.Normalize();
		// The trail starts half a unit toward the player rather than at the minion itself.
		startPosition = startPosition + direction * 0.5f;
	}

	// Use this for initialization
	void Start () {
		crabFxManager = EffectsManager.Instance.gameObject.GetComponent<CrabFxManager>();	
	}
	
	// Update is called once per frame
	void Update () {
		if (!enabled) return;
		
		float totalTime = TimeManager.Instance.MasterSource.TotalTime;

		if (startFxTime > 0.0f && totalTime > startFxTime) {
			startFxTime = -1.0f;
			fxBeginTime = totalTime;
			GameAudioManager.Instance.PlaySound("crab_tunnel");
			nextBallPlaceTime = totalTime;
		}

		if (nextBallPlaceTime > 0.0f && totalTime >= nextBallPlaceTime) {
			float consumedTime = totalTime - fxBeginTime;
			
			if (isSlow) {
				nextBallPlaceTime = totalTime + 0.2f;
			}
			else {
				nextBallPlaceTime = totalTime + 0.09f;
			}
			
			// The ball for this call is still placed below, so the last one lands near fxDuration:
			// at 0.65 s it is about 4.1 units past the start.
			if (consumedTime >= fxDuration) {
				nextBallPlaceTime = -1.0f;
			}
			
			GameObject ball = crabFxManager.GetCrabBall();
			ball.SetActive(true);
			if (isSlow) {
				ball.transform.position = startPosition + consumedTime * direction * 3.0f;
			}
			else {
				ball.transform.position = startPosition + consumedTime * direction * 6.3f;
			}
		}
	}
}
