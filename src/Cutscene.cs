using UnityEngine;

// A scripted scene played by CutscenesManager: at its time (seconds from the start) each event sends Message (with Param
// when given) to Target and/or shows Dialog; an event marked WaitForUnlock holds the playback until
// CutscenesManager.OnUnlockCutscene. A dialog's end ends the cutscene (DialogsManager calls EndCutscene).
public class Cutscene : MonoBehaviour
{
	[System.Serializable]
	public class CutsceneEvent
	{
		public float Time;
		public GameObject Target;
		public string Message;
		public string Param;
		public Dialog Dialog;
		public bool WaitForUnlock;
	}

	public CutsceneEvent[] Events = new CutsceneEvent[0];
	public float Duration;
	public GameObject CameraObject;
	public bool KeepHUDHidden;
}
