using UnityEngine;

// A help banner (open-the-store hint) shown on the World HUD when its condition holds.
public class HelpNotice : MonoBehaviour
{
	public enum HelpNoticeTypes
	{
		Cartographer,
		GoldProtection,
		MoreGold
	}

	public HelpNoticeTypes Type;

	public virtual bool Condition()
	{
		return false;
	}

	public void ShowNotice()
	{
		WorldGame.Instance.GenericHUD.ShowHelpNotice(Type);
	}
}
