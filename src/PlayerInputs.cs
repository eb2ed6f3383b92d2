using UnityEngine;

// The player's input. Open world: taps on world objects (UpdateWorldTap). Fights: the fight controls, read from the engine's Input while a fight gameplay is under way and sent to the player and the
// current battle object: a mouse/touch drag is a swipe ("OnSwipeRequest" with its direction, 8 ways), a short press
// is a tap ("TouchInput"); keys: Up arrow = sword ("OnSwordRequest"/"OnSwordRelease"), Down arrow or Space = shield
// ("OnBlockRequest"/"OnBlockRelease"), Left/Right arrows = evade ("OnEvadeRequest"/"OnEvadeRelease" with the side).
public class PlayerInputs : MonoBehaviour
{
	public enum SwipeDirections
	{
		Left,
		Right,
		Up,
		Down,
		ToUpLeft,
		ToUpRight,
		ToDownLeft,
		ToDownRight
	}

	// a drag longer than this share of the screen height is a swipe
	public float swipeMinDistance = 0.06f;

	protected Vector3 m_kPressPos;
	protected bool m_bPressed;

	protected void Send(string strMessage)
	{
		GameManager.Instance.playerGO.SendMessage(strMessage, SendMessageOptions.DontRequireReceiver);
		GameObject pBattle = GameManager.Instance.currentBattleGO;
		if (pBattle != null)
		{
			pBattle.SendMessage(strMessage, SendMessageOptions.DontRequireReceiver);
		}
	}

	protected void Send(string strMessage, object pValue)
	{
		GameManager.Instance.playerGO.SendMessage(strMessage, pValue, SendMessageOptions.DontRequireReceiver);
		GameObject pBattle = GameManager.Instance.currentBattleGO;
		if (pBattle != null)
		{
			pBattle.SendMessage(strMessage, pValue, SendMessageOptions.DontRequireReceiver);
		}
	}

	public static SwipeDirections GetSwipeDirection(Vector2 kDelta)
	{
		float fAngle = (float)(System.Math.Atan2(kDelta.y, kDelta.x) * 180.0 / System.Math.PI);
		int iSector = Mathf.RoundToInt(fAngle / 45f);
		switch (iSector)
		{
			case 0: return SwipeDirections.Right;
			case 1: return SwipeDirections.ToUpRight;
			case 2: return SwipeDirections.Up;
			case 3: return SwipeDirections.ToUpLeft;
			case -1: return SwipeDirections.ToDownRight;
			case -2: return SwipeDirections.Down;
			case -3: return SwipeDirections.ToDownLeft;
		}
		return SwipeDirections.Left;
	}

	// Open world: a tap on a world object within reach of the camera (and not on a button) sends the object (the collider's
	// object and its parents) its tap message: "OnTapSecretWall" to a secret wall, "OnStoneHandTap" to a stone hand, "OnTap" to the others (critters).
	protected void UpdateWorldTap()
	{
		if (!Input.GetMouseButtonDown(0) || TimeManager.Instance.MasterSource.IsPaused || Camera.main == null
			|| !WorldGame.CanInteractWithWorld() || !WorldGame.IsValidInput())
		{
			return;
		}
		RaycastHit hit;
		if (!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Collectable.COLLECT_DISTANCE * 2f))
		{
			return;
		}
		GameObject go = hit.collider.gameObject;
		string strMessage = go.GetComponentInParent<SecretWall>() != null ? "OnTapSecretWall" : go.GetComponentInParent<StoneHand>() != null ? "OnStoneHandTap" : "OnTap";
		go.SendMessageUpwards(strMessage, SendMessageOptions.DontRequireReceiver);
	}

	void Update()
	{
		GameplaysManager pGameplays = GameplaysManager.Instance;
		if (pGameplays != null && pGameplays.currentGameplayType == GameplaysManager.GameplayTypes.OpenWorld && WorldGame.Instance != null)
		{
			UpdateWorldTap();
		}
		if (pGameplays == null || !pGameplays.IsFightGameplay() || GameManager.Instance.playerGO == null)
		{
			m_bPressed = false;
			return;
		}

		if (Input.GetMouseButtonDown(0))
		{
			m_bPressed = true;
			m_kPressPos = Input.mousePosition;
		}
		if (m_bPressed && Input.GetMouseButtonUp(0))
		{
			m_bPressed = false;
			Vector3 kDelta = Input.mousePosition - m_kPressPos;
			if (kDelta.magnitude >= swipeMinDistance * Screen.height)
			{
				Send("OnSwipeRequest", GetSwipeDirection(kDelta));
			}
			else
			{
				Send("TouchInput");
			}
		}

		if (Input.GetKeyDown(KeyCode.UpArrow)) Send("OnSwordRequest");
		if (Input.GetKeyUp(KeyCode.UpArrow)) Send("OnSwordRelease");
		if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.Space)) Send("OnBlockRequest");
		if (Input.GetKeyUp(KeyCode.DownArrow) || Input.GetKeyUp(KeyCode.Space)) Send("OnBlockRelease");
		if (Input.GetKeyDown(KeyCode.LeftArrow)) Send("OnEvadeRequest", Character.EvadeDirections.Left);
		if (Input.GetKeyUp(KeyCode.LeftArrow)) Send("OnEvadeRelease", Character.EvadeDirections.Left);
		if (Input.GetKeyDown(KeyCode.RightArrow)) Send("OnEvadeRequest", Character.EvadeDirections.Right);
		if (Input.GetKeyUp(KeyCode.RightArrow)) Send("OnEvadeRelease", Character.EvadeDirections.Right);
	}
}
