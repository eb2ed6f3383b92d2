using UnityEngine;

// A camera behaviour for one gameplay: LogicsManager enables it when that gameplay starts and disables it otherwise.
public class CameraType : MonoBehaviour
{
	public GameplaysManager.GameplayTypes gameplayType;
}
