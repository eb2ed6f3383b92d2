/*
 * Fills the web end-game page with localized text, plays its main animation from the start and
 * holds the image slideshow frozen until Update releases it. After the main animation has
 * finished, pressing Space while the play-again button is enabled and active does the same as
 * releasing that button: it plays a click and clears DataManager.
 */
using System;
using UnityEngine;

public class UIFinalRewardWeb : MonoBehaviour
{
	public UIButton btPlayAgain;

	public UITextField tfJurney;

	public UITextField tfPlayMobile;

	public UITextField tfAreYouReady;

	public UITextField tfPrize;

	protected bool slideShowStarted;

	protected Animation slideShowAnim;

	public float slideShowAnimSpeed = 1f;

	public static int GetBehaviourID()
	{
		return 899270094;
	}

	private void OnShow(UIPage page)
	{
		tfJurney.text = LocalizationsManager.GetLocaleString("web_end_game_journey");
		tfPlayMobile.text = LocalizationsManager.GetLocaleString("web_end_game_play_mobile");
		tfAreYouReady.text = LocalizationsManager.GetLocaleString("web_end_game_are_you_ready");
		tfPrize.text = LocalizationsManager.GetLocaleString("web_end_game_prize");
		base.transform.Find("BottomCenter/Badges/windowsPhone/disabled/comingsoon").GetComponent<UITextField>().text = LocalizationsManager.GetLocaleString("coming_soon");
		// Rewinding to time 0 and sampling applies the first frame before playback starts.
		base.GetComponent<Animation>()[base.GetComponent<Animation>().clip.name].time = 0f;
		base.GetComponent<Animation>().Sample();
		base.GetComponent<Animation>().Play();
		slideShowStarted = false;
		slideShowAnim = base.transform.Find("TopCenterScale/Images").GetComponent<Animation>();
		// Speed 0 holds the slideshow on its first frame.
		slideShowAnim[slideShowAnim.clip.name].speed = 0f;
		slideShowAnim.Play();
	}

	private void Signal_OnPlayAgainRelease(UIButton button)
	{
		GameAudioManager.Instance.PlaySound("Interface/click", false);
		DataManager.Clear();
	}

	private void Update()
	{
		// The flag makes the slideshow start only once, on the first Update where the main clip's
		// normalized time is not negative.
		if (base.GetComponent<Animation>()[base.GetComponent<Animation>().clip.name].normalizedTime >= 0f && !slideShowStarted)
		{
			slideShowStarted = true;
			slideShowAnim[slideShowAnim.clip.name].speed = slideShowAnimSpeed;
			slideShowAnim.Play();
		}
		// normalizedTime of 1 or more means the main animation has reached its end.
		if (base.GetComponent<Animation>()[base.GetComponent<Animation>().clip.name].normalizedTime >= 1f && Input.GetKeyDown(KeyCode.Space) && btPlayAgain.State != UIButton.StateType.Disabled && btPlayAgain.gameObject.activeInHierarchy)
		{
			Signal_OnPlayAgainRelease(btPlayAgain);
		}
	}
}
