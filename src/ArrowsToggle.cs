/*
 * Shows one of two arrow icons for the equipped arrow type and keeps the shared static equipped
 * type and the explosive tip effect in step with it. Refresh reads the static type and a button
 * click cycles it; both paths end in Setup, which applies the current type.
 */
using UnityEngine;

public class ArrowsToggle : MonoBehaviour
{
	public Arrow.ArrowTypes ArrowType;

	public GameObject Container;

	public GameObject Normal;

	public GameObject Explosive;

	public static int GetBehaviourID()
	{
		return 366245925;
	}

	private void OnEnable()
	{
		// On enable the serialized ArrowType is applied and written back as the equipped type,
		// without first reading the static value.
		Setup();
	}

	public void Refresh()
	{
		ArrowType = Elenna.EquippedArrowType;
		Setup();
	}

	private void Setup()
	{
		if (ArrowType == Arrow.ArrowTypes.Normal)
		{
			Normal.SetActive(true);
			Explosive.SetActive(false);
			WorldGame.Instance.ElennaNPC.ExplosiveArrowTipEffect.SetActive(false);
			Elenna.EquippedArrowType = Arrow.ArrowTypes.Normal;
		}
		else if (ArrowType == Arrow.ArrowTypes.Explosive)
		{
			Normal.SetActive(false);
			Explosive.SetActive(true);
			WorldGame.Instance.ElennaNPC.ExplosiveArrowTipEffect.SetActive(true);
			Elenna.EquippedArrowType = Arrow.ArrowTypes.Explosive;
		}
		// The whole toggle stays hidden until explosive arrows are discovered, although the icon
		// and effect are still set above.
		Container.SetActive(Elenna.BowExplosiveDiscovered);
	}

	private void ToggleClick(UIButton pButton)
	{
		// Clicks are ignored until the bow is discovered.
		if (Elenna.BowDiscovered)
		{
			Toggle();
			GameAudioManager.Instance.PlaySound("click", false);
		}
	}

	private void Toggle()
	{
		// Explosive switches to Normal, while Normal switches to Explosive only once explosive
		// arrows are discovered.
		if (ArrowType == Arrow.ArrowTypes.Explosive)
		{
			ArrowType = Arrow.ArrowTypes.Normal;
		}
		else if (Elenna.BowExplosiveDiscovered)
		{
			ArrowType = Arrow.ArrowTypes.Explosive;
		}
		Setup();
	}
}
