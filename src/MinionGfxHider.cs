/*
 * Toggles an optional weapon object through messages, and shows it again every time this component
 * is enabled.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

public class MinionGfxHider : MonoBehaviour 
{
	public GameObject weaponToHide;
	
	void OnEnable()
	{	
		OnShowMinionWeapon();
	}
	
	void OnHideMinionWeapon()
	{
		if (weaponToHide != null)
		{
			weaponToHide.SetActive(false);
		}
	}
	
	void OnShowMinionWeapon()
	{
		if (weaponToHide != null)
		{
			weaponToHide.SetActive(true);
		}
	}
}
