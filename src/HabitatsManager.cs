using UnityEngine;

// Parent of the world's habitats; the habitat the player last entered tells it (OnSetCurrentHabitat).
public class HabitatsManager : Manager<HabitatsManager>
{
	public static HabitatsManager Instance { get { return Manager<HabitatsManager>.Get(); } }

	[HideInInspector]
	public Habitat CurrentHabitat;

	void OnSetCurrentHabitat(Habitat pHabitat)
	{
		CurrentHabitat = pHabitat;
	}
}
