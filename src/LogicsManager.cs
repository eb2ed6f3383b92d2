/*
 * Keeps enabled only the Logic and CameraType components on this GameObject whose gameplayType
 * matches the new gameplay. It gathers them once in Awake and toggles them on each
 * OnGameplayChanged message.
 */
using UnityEngine;

public class LogicsManager: MonoBehaviour
{
	protected Logic[] logics;
	protected CameraType[] cameras;

	
	void OnGameplayChanged(GameplaysManager.GameplayTypes newGameplayType)
	{
		int count = logics.Length;
		
		for(int i = 0; i < count; i++)
		{
			logics[i].enabled = logics[i].gameplayType == newGameplayType;
		}

		count = cameras.Length;
		for(int i = 0; i < count; i++)
		{
			cameras[i].enabled = cameras[i].gameplayType == newGameplayType;
		}
	}
	

    void Awake()
	{
		logics = gameObject.GetComponents<Logic>();
		cameras = gameObject.GetComponents<CameraType>();
	}
}
