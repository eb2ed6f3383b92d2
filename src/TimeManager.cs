using UnityEngine;

// The game's clock (on the GameManagers object): MasterSource is the game time, slowed by InterpolatedTimeEffects and
// paused by the UI; time and deltaTime are its total and frame time.
public class TimeManager : Manager<TimeManager>
{
	public static TimeManager Instance { get { return Manager<TimeManager>.Get(); } }

	public TimeSource MasterSource = new TimeSource();

	public static float time
	{
		get { return Instance.MasterSource.TotalTime; }
	}

	public static float deltaTime
	{
		get { return Instance.MasterSource.DeltaTime; }
	}

	private void Update()
	{
		MasterSource.Sync();
	}
}
