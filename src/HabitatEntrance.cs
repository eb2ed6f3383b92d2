/*
 * Works out which way a character crossed a habitat gate from the order in which two child
 * triggers were entered. The child triggers call OnGateEntered with true for the inside one. Once
 * both times are set, their order gives the direction, both times reset, and the gate marker name
 * is stored as LastGateName.
 */
using UnityEngine;

public class HabitatEntrance : MonoBehaviour
{
	public GameObject marker_entrance;
	public GameObject marker_exit;
	public bool isAlternate;

	/// <summary>
	/// A value of -1 means the trigger has not been entered yet; both times must be positive for a
	/// crossing to count.
	/// </summary>
	protected float insideEnterTime = -1f;
	protected float outsideEnterTime = -1f;

	// ------------------------------------------------------------------------

	public static int GetBehaviourID() { return 618451957; }

	void OnGateEntered(bool isInside)
	{

		float fTime = TimeManager.Instance.MasterSource.TotalTime;
		if(isInside)
		{
			insideEnterTime = fTime;
		}
		else
		{
			outsideEnterTime = fTime;
		}

		// Outside then inside counts as entering: for example, outside at 10.0 and inside at 12.5
		// means going in. The parent is notified and the entrance marker is saved to player data.
		if(insideEnterTime > outsideEnterTime && outsideEnterTime > 0.0f)
		{
			insideEnterTime = -1f;
			outsideEnterTime = -1f;
			transform.parent.SendMessage("OnGateEntered", isAlternate);

			//Spawn e pinguino seguono player
			if (marker_entrance != null) {

				Debug.Log ("set last gate to" + marker_entrance.name);
				GameData.LastGateName = marker_entrance.name;
				DataManager.SavePlayerData ();
			}

		}

		// Inside then outside counts as leaving; the exit marker name is stored but not saved
		// here.
		if (outsideEnterTime > insideEnterTime && insideEnterTime > 0f) {
			insideEnterTime = -1f;
			outsideEnterTime = -1f;
			//Spawn e pinguino seguono player
			if (marker_exit != null) {
				GameData.LastGateName = marker_exit.name;
			}
		}



	}

	// ------------------------------------------------------------------------

	void Awake()
	{

	}

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
	
	}
}
