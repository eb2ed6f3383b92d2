using System;
using Facebook.Unity;
using UnityEngine;

// The share popup of the generic HUD: offers to share a newly unlocked platform achievement (AchiToShare) on Facebook.
public class UIShareOnFacebookMenu : MonoBehaviour
{
	public static GameCenterAchievements.GameCenterAchievement AchiToShare = null;

	public string ShareURL;
	public UITextField tfTitle;
	public UIButton btShare;
	public UIButton btClose;

	private void Awake()
	{
		btShare.onReleaseEvent.AddTarget(gameObject, "Signal_OnShareRelease");
		btClose.onReleaseEvent.AddTarget(gameObject, "Signal_OnCloseRelease");
	}

	// Also sent by UIGenericHUD each time the popup opens.
	private void Start()
	{
		tfTitle.text = AchiToShare != null ? AchiToShare.LocalizedTitle : string.Empty;
	}

	private void Signal_OnShareRelease(UIButton button)
	{
		GameAudioManager.Instance.PlaySound("Interface/click", false);
		FB.ShareLink(new Uri(ShareURL), AchiToShare != null ? AchiToShare.LocalizedTitle : string.Empty, string.Empty, null, OnShared);
	}

	private void OnShared(IShareResult result)
	{
		Close();
	}

	private void Signal_OnCloseRelease(UIButton button)
	{
		GameAudioManager.Instance.PlaySound("Interface/click", false);
		Close();
	}

	private void Close()
	{
		WorldGame.Instance.GenericHUD.HideFacebookSharePopup();
	}
}
