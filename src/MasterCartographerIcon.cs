/*
 * Each icon adds itself to a shared list on Start. The static refresh enables or disables every
 * listed map icon by whether its required quest is active, then has the minimap recompute icon
 * visibility.
 */
using UnityEngine;

public class MasterCartographerIcon : MonoBehaviour
{
	private KGFMapIcon MapIcon;
	public Quest QuestRequired;

	public static int GetBehaviourID ()
	{
		return 1964484864;
	}

	void Start ()
	{
		MapIcon = GetComponent<KGFMapIcon>();
		if (MapIcon == null)
		{
			MapIcon = GetComponentInChildren<KGFMapIcon>();
		}

		GameManager.Instance.MasterCartIcons.Add (this);
	}

	void Refresh (bool bRefreshMapSystem)
	{
		bool bShow = true;

		// A null QuestRequired leaves the icon shown.
		if (QuestRequired != null && !QuestManager.Instance.IsActive (QuestRequired))
		{
			bShow = false;
		}

		if (MapIcon)
		{
			MapIcon.enabled = true && bShow;
		}
	}

	public static void RefreshMasterCartographerIcons ()
	{
		for (int i = 0; i < GameManager.Instance.MasterCartIcons.Count; i ++)
		{
			var icon = GameManager.Instance.MasterCartIcons [i];
			icon.Refresh (false);
		}

		// Runs after the loop so the minimap reads the updated enabled flags.
		WorldGame.Instance.Minimap.RefreshIconsVisibility ();
	}
}
