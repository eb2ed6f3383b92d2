/*
 * Shows short-lived HUD notices (bloom, hit/miss arrows, help banners, quest step, achievement,
 * daily challenge, panorama, artifact collected, Facebook share) mostly by switching their objects
 * off and then on so their animations restart. Awake records the quest step's resting position and
 * stretches the character dialog panel to the screen aspect. Start derives an alternate position
 * from that record, and Update eases the quest step between the two positions every frame. Help,
 * achievement and share notices run as coroutines on GameManager's instance and wait for other UI
 * to clear before appearing. Achievement notices take turns through the Showing flag, and share
 * requests queue in a list while a popup is open.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using KGFUtils;

public class UIGenericHUD : MonoBehaviour
{
	public static bool ShowSaveIcon = false;

	// Animation Step
	[HideInInspector]
	public Vector3 DefaultStepPos2;
	/// <summary>
	/// Quest step position used while the reward popup is visible, 3.7 units below DefaultStepPos;
	/// Update snaps to it instead of easing.
	/// </summary>
	[HideInInspector]
	public Vector3 DefaultStepPos;
	/// <summary>
	/// Set in Start to 0.42 units below DefaultStepPos; Update eases toward it while FlyerActive is
	/// true.
	/// </summary>
	[HideInInspector]
	public Vector3 AlternateStepPos;

	public GameObject BloomAnimObject;
	public GameObject ArrowNoticeMiss;
	public GameObject ArrowNoticeNice;

	// Help Notice
	public GameObject HelpNoticeObj;
	public GameObject HelpNoticeIcons;
	public UITextField HelpNoticeTitle;
	public UITextField HelpNoticeDesc;
	public UITextField HelpNoticeButtonText;

	// Share On Facebook
	public GameObject	ShareOnFBObj;
	/// <summary>
	/// True from the first step of ShareOnFacebookTask until HideFacebookSharePopup; while true,
	/// new share requests go into shareOnFBList instead of starting another coroutine.
	/// </summary>
	bool				shareOnFBFlag = false;
	/// <summary>
	/// Pending achievement types, kept without duplicates and taken from the front one at a time by
	/// HideFacebookSharePopup.
	/// </summary>
	List<GameCenterAchievements.AchievementType>	shareOnFBList;

	// Skip Cutscene Button
	public GameObject SkipCutsceneButton;

	// Save Icon
	public GameObject SaveIcon;

	// Achievement Notice GUI
	public GameObject	AchievNotice;
	public GameObject DailyChallengeNotice;

	// Quest Step GUI
	public GameObject   QuestStepObj;
	public UITextField  QuestStepText;

	// Panorama Notice GUI
	public GameObject	PanoramaNotice;
	public UITextField  PanoramaNameText;
	public UIButton		PanoramaButton;

	public UITextField tfAchiTitle;
	public UITextField tfDailyChallengeDescription;

	public TitleCutscene titleCutscene;

	/// <summary>
	/// Read by Update: while true, and the reward popup is hidden, the quest step eases toward
	/// AlternateStepPos.
	/// </summary>
	public static bool FlyerActive = false;

	void Awake()
	{
		// Captured in Awake so that Start, which runs later, can derive AlternateStepPos from it.
		this.DefaultStepPos = QuestStepObj.transform.position;
		this.DefaultStepPos2 = QuestStepObj.transform.position + Vector3.down * 3.7f;
		
		// Hide Help Notice
		HelpNoticeObj.SetActive(false);

		// Hide Share On Facebook
		ShareOnFBObj.SetActive (false);
		shareOnFBList = new List<GameCenterAchievements.AchievementType> ();

		// SKIP CHARACTER DIALOG BEGIN

		UINineSlice uiNineSlice = transform.Find("AnimatedBottomCenterAnchor/DialogCharacter/animation/BG").GetComponent<UINineSlice>();
		UITextField uiTextField = transform.Find("AnimatedBottomCenterAnchor/DialogCharacter/animation/txtObj/tfDialogTextChar").GetComponent<UITextField>();
		Transform goText = transform.Find("AnimatedBottomCenterAnchor/DialogCharacter/animation/txtObj");
		Transform goPortraits = transform.Find("AnimatedBottomCenterAnchor/DialogCharacter/animation/Portraits");

		BoxCollider2D collider = transform.Find("AnimatedBottomCenterAnchor/DialogCharacter/animation/SkipButton").GetComponent<BoxCollider2D>();

		// Widths are rescaled from a 1.5 aspect to the current one; on a 16:9 screen (ratio about
		// 1.78) a panel 10 wide becomes 10 / 1.5 * 1.78 ≈ 11.85.
		float originalUIWidth = 1.5f;
		float ratio = (float)Screen.width / (float)Screen.height;
		uiNineSlice.width = uiNineSlice.width / originalUIWidth * ratio;

		// The pivot sits at the left edge, vertically centred, so moving left by half the width
		// centres the panel; portraits start 0.15 in from that left edge.
		uiNineSlice.pivot = new Vector2(0, uiNineSlice.height * 0.5f);
		uiNineSlice.transform.localPosition = new Vector3(-uiNineSlice.width * 0.5f, 0, 0);		
		goPortraits.transform.localPosition = uiNineSlice.transform.localPosition + Vector3.right * 0.15f;

		// The text is 0.25 narrower than the scaled width and starts 1.1 right of the portraits.
		uiTextField.width = uiTextField.width / originalUIWidth * ratio - 0.25f;
		uiTextField.ApplyParameters();

		goText.transform.localPosition = goPortraits.transform.localPosition + Vector3.right * 1.1f;

		// The panel is centred, so its right edge lies at width * 0.5; the skip collider sits 0.5
		// inside that edge.
		collider.transform.localPosition = Vector3.right * (uiNineSlice.width * 0.5f - 0.5f);

		// SKIP CHARACTER DIALOG END
	}

	public void ShowBloomAnim()
	{
		BloomAnimObject.SetActive(false);
		BloomAnimObject.SetActive(true);
		GameUtils.DisableAfterAnim(BloomAnimObject);
	}

	public void ShowArrowNotice(bool bMiss)
	{
		// Each arrow is set to the opposite state first, then to its target, so the chosen one is
		// re-enabled and restarts while the other ends disabled; with bMiss true, Miss goes off
		// then on and Nice goes on then off.
		ArrowNoticeMiss.SetActive(!bMiss);
		ArrowNoticeMiss.SetActive(bMiss);
		ArrowNoticeNice.SetActive(bMiss);
		ArrowNoticeNice.SetActive(!bMiss);
	}
	
	// Artifact Collected Stuff

	public GameObject UIArtifactCollectedMenuPrefab;

	public void CollectedArtifact(Artifact.ArtifactTypes eType)
	{
        Artifact pArtifact = ArtifactsManager.Instance.GetArtifact(eType);


		// The menu is parented under UIRoot at its local origin, then given the artifact looked up
		// by type.
		GameObject tmpGO = GameObject.Instantiate(UIArtifactCollectedMenuPrefab) as GameObject;
		UIArtifactCollectedMenu uiArtifactCollectedMenu = tmpGO.GetComponent<UIArtifactCollectedMenu>();
		tmpGO.name = "ArtifactCollectedMenu";
		tmpGO.transform.parent = UIRoot.Instance.transform;;
		tmpGO.transform.localPosition = Vector3.zero;
		uiArtifactCollectedMenu.Setup(pArtifact);
	}

	void Update()
	{
		// Priority: reward popup visible snaps to DefaultStepPos2, otherwise FlyerActive eases to
		// AlternateStepPos, otherwise it eases to DefaultStepPos. At 60 fps the step is 6 * 0.0167
		// ≈ 0.1, so each frame covers about a tenth of the remaining distance; Unity's approximate
		// Vector3 inequality ends the easing once the position is close.
		if (QuestStepObj.activeSelf)
		{
			if (WorldGame.Instance.RewardPopup.gameObject.activeSelf)
			{
				QuestStepObj.transform.position = this.DefaultStepPos2;
			}
			else
			{
				if (FlyerActive)
				{
					if (QuestStepObj.transform.position != AlternateStepPos)
					{
						QuestStepObj.transform.position = Vector3.Slerp(QuestStepObj.transform.position, AlternateStepPos, 6 * TimeManager.deltaTime);
					}
				}
				else if (!WorldGame.Instance.RewardPopup.gameObject.activeSelf)
				{
					if (QuestStepObj.transform.position != DefaultStepPos)
					{
						QuestStepObj.transform.position = Vector3.Slerp(QuestStepObj.transform.position, DefaultStepPos, 6 * TimeManager.deltaTime);
					}
					
				}
			}
		}
	}

	// Hide GUI Cheat

	void OnHideGUI(UIButton pButton)
	{
		// Disable in release version
		if (UIWorldHUD.Cheats)
		{
			// Read before toggling: hiding the active page pauses the master time source, and
			// showing it again resumes it.
			bool isGUIActive = UIManager.Instance.ActivePage.gameObject.activeSelf;
			
			if (isGUIActive)
			{
				TimeManager.Instance.MasterSource.Pause();
			}
			else
			{
				TimeManager.Instance.MasterSource.Resume();
			}
			
			UIManager.Instance.ActivePage.gameObject.SetActive(!UIManager.Instance.ActivePage.gameObject.activeSelf);
		}
	}

	void OnSkipDialogClick(UIButton pButton)
	{
		GameAudioManager.Instance.PlaySound("Interface/click", 0.6f);
		DialogsManager.Instance.SkipDialog();
	}

	void OnEnable()
	{
		tfAchiTitle.text = LocalizationsManager.GetLocaleString("achievement_completed");
		
		SkipCutsceneButton.SetActive(false);
		// Nanook matches any scene name starting with it, while the others must match exactly;
		// each also needs its own started flag.
		if (Application.loadedLevelName.StartsWith("Nanook") && GameData.NanookStarted)
		{
			SkipCutsceneButton.SetActive(true);
		}
		else if (Application.loadedLevelName == "Sepron" && GameData.SepronStarted)
		{
			SkipCutsceneButton.SetActive(true);
		}
		else if (Application.loadedLevelName == "Epos" && GameData.EposStarted)
		{
			SkipCutsceneButton.SetActive(true);
		}
		

		BloomAnimObject.SetActive(false);

		SaveIcon.SetActive(false);

		QuestStepObj.SetActive(false);

		PanoramaNotice.SetActive(false);

		AchievNotice.SetActive(false);

		DailyChallengeNotice.SetActive(false);
	}

	#region Facebook Share

	public bool	IsFacebookSharePopupActive
	{
		// activeInHierarchy also returns false when a parent of the popup is inactive.
		get { return ShareOnFBObj != null && ShareOnFBObj.activeInHierarchy; }
	}

	public void	ShowFacebookSharePopup(GameCenterAchievements.AchievementType kAchievType)
	{
		if (shareOnFBFlag && !shareOnFBList.Contains(kAchievType))
		{
			shareOnFBList.Add(kAchievType);
		}

		// StartCoroutine runs the task up to its first yield, so shareOnFBFlag is already true for
		// any later call in the same frame.
		if (!shareOnFBFlag)
		{
			GameManager.Instance.StartCoroutine(ShareOnFacebookTask(kAchievType));
		}
	}

	IEnumerator	ShareOnFacebookTask(GameCenterAchievements.AchievementType kAchievType)
	{
		Debug.Log("ShareOnFacebookTask");
		shareOnFBFlag = true;

		// After a one-second delay, the task polls each frame until CanOpen holds.
		yield return new WaitForSeconds(1f);

		while (CanOpen() == false)
		{
			yield return new WaitForEndOfFrame();
		}

		// For some reason, the whole game freezes if this isn't disabled first...
		ShareOnFBObj.SetActive(false);
		
		// Open a notification
		ShareOnFBObj.SetActive(true);

		// Set reference to this UIShareOnFacebookMenu's achievement
		UIShareOnFacebookMenu.AchiToShare = GameCenterAchievements.Instance.GetAchievement(kAchievType);

		// Start is sent again after AchiToShare is set, so the menu's Start method runs with the
		// new achievement.
		ShareOnFBObj.SendMessage("Start");

		// HUD buttons stay hidden until HideFacebookSharePopup restores them.
		WorldGame.Instance.HUD.SetHUDButtonsVisibility(false);
	}

	bool CanOpen()
	{
		// Every condition must hold: no fade, the share popup not yet shown, the HUD active, no
		// popups, no dialog, open-world gameplay and no cutscene.
		bool bCanOpen =
		!UIRoot.Instance.fader.fadeGo.activeSelf &&
		!ShareOnFBObj.activeSelf &&
		WorldGame.Instance.HUD.gameObject.activeSelf &&
		!UIRoot.Instance.ThereAreActivePopups() &&
		!DialogsManager.Instance.IsInDialog &&
		GameplaysManager.Instance.currentGameplayType == GameplaysManager.GameplayTypes.OpenWorld &&
		!CutscenesManager.Instance.InCutscene();
		
		return bCanOpen;
	}

	public void	HideFacebookSharePopup()
	{
		// The flag is cleared before the queued request is shown, so ShowFacebookSharePopup starts
		// a new task instead of queuing the request again; in that case the HUD buttons stay
		// hidden.
		shareOnFBFlag = false;
		ShareOnFBObj.SetActive(false);

		if (shareOnFBList.Count > 0)
		{
			ShowFacebookSharePopup(shareOnFBList[0]);
			shareOnFBList.RemoveAt(0);
		}
		else if (shareOnFBList.Count <= 0 && !ShareOnFBObj.gameObject.activeSelf)
		{
			WorldGame.Instance.HUD.SetHUDButtonsVisibility(true);
		}
	}

	#endregion

	#region Help Notice

	public void ShowHelpNotice(HelpNotice.HelpNoticeTypes eType)
	{
		// Only a notice that is already visible blocks a request; requests made while another is
		// still waiting each start their own coroutine.
		if (HelpNoticeObj.activeSelf) return;
		
		GameManager.Instance.StartCoroutine(HelpNoticeTask(eType));
	}

	IEnumerator HelpNoticeTask(HelpNotice.HelpNoticeTypes eType)
	{
		// The waits run one after another, so a condition that already passed is not checked again
		// while a later one is waited on.
		yield return new WaitForSeconds(1.0f);

		while (WorldGame.Instance.HUD.gameObject.activeSelf == false) yield return new WaitForEndOfFrame();
		while (UIRoot.Instance.ThereAreActivePopups()) yield return new WaitForEndOfFrame();
		while (UIManager.Instance.FrontPopup != null) yield return new WaitForEndOfFrame();
		while (!WorldGame.Instance.Cam.InputEnabled) yield return new WaitForEndOfFrame();
		while (DialogsManager.Instance.IsInDialog) yield return new WaitForEndOfFrame();
		while (Panorama.IsInPanorama) yield return new WaitForEndOfFrame();
		
		// Switched off first so the notice animation restarts.
		HelpNoticeObj.SetActive(false);
		
		HelpNoticeObj.SetActive(true);	
		
		if (eType == HelpNotice.HelpNoticeTypes.Cartographer)
		{
			// Play Sound
			GameAudioManager.Instance.PlaySound("exclamation_mark", 0.6f);
		}
		else if (eType == HelpNotice.HelpNoticeTypes.GoldProtection)
		{
			// Play Sound
			GameAudioManager.Instance.PlaySound("popup_dialogue", 0.6f);
		}
		else if (eType == HelpNotice.HelpNoticeTypes.MoreGold)
		{
			// Play Sound
			GameAudioManager.Instance.PlaySound("treasure_small", 0.6f);
		}

		// Only the icon child whose name equals the enum value stays active, for example a child
		// named "MoreGold" for MoreGold.
		foreach (Transform tIcon in HelpNoticeIcons.transform)
		{
			tIcon.gameObject.SetActive(eType.ToString() == tIcon.name);
		}

		if (eType == HelpNotice.HelpNoticeTypes.Cartographer)
		{
			HelpNoticeTitle.text = LocalizationsManager.GetLocaleString("banner_Cartographer_title");
			HelpNoticeDesc.text = LocalizationsManager.GetLocaleString("banner_Cartographer_desc");
		}
		else if (eType == HelpNotice.HelpNoticeTypes.GoldProtection)
		{
			HelpNoticeTitle.text = LocalizationsManager.GetLocaleString("banner_GoldProtection_title");
			HelpNoticeDesc.text = LocalizationsManager.GetLocaleString("banner_GoldProtection_desc");
		}
		else if (eType == HelpNotice.HelpNoticeTypes.MoreGold)
		{
			HelpNoticeTitle.text = LocalizationsManager.GetLocaleString("banner_MoreGold_title");
			HelpNoticeDesc.text = LocalizationsManager.GetLocaleString("banner_MoreGold_desc");
		}
		

		// Types other than the three listed keep the previous title and description, but all get
		// this button text.
		HelpNoticeButtonText.text = LocalizationsManager.GetLocaleString("banner_Open_Store");
	}

	public void HideHelpNotice()
	{
		HelpNoticeObj.SetActive(false);
	}
	#endregion

	#region Quest Step

	public void ShowQuestStep(string strText)
	{
		QuestStepObj.SetActive(false);
		QuestStepObj.SetActive(true);
		// Z is forced to 0 and x and y are kept; Update then moves the step from here.
		QuestStepObj.transform.position = new Vector3(QuestStepObj.transform.position.x, QuestStepObj.transform.position.y, 0f);
		QuestStepText.text = strText;
		
		// Quest info is refreshed only while the HUD is active.
		if (WorldGame.Instance.HUD.gameObject.activeSelf) QuestManager.Instance.UpdateHUDQuestInfo();
	}

	#endregion

	#region Achievement Notice

		public void ShowAchievementNotice(AchievementData kData)
		{
			GameManager.Instance.StartCoroutine(ShowNextAchi(kData));
		}

		IEnumerator ShowNextAchi(AchievementData pAchi)
		{
			// Waits until the current notice's three seconds end; the first waiter to resume sets
			// Showing again in ShowAchiInternal, so notices appear one at a time.
			while (Showing)
			{
				yield return new WaitForEndOfFrame();
			}
			
			ShowAchiInternal(pAchi);
			yield return new WaitForSeconds(3.0f);
			Showing = false;
		}

	bool Showing = false;

	void ShowAchiInternal(AchievementData pAchi)
	{
		Showing = true;
		
		// Play Sound
		GameAudioManager.Instance.PlaySoundDelayed("Interface/achievement_popup", 0.3f);
		
		AchievNotice.SetActive(false);
		AchievNotice.SetActive(true);
		// reload localized name everytime notice appears
		AchievNotice.transform.Find("tfName").GetComponent<UITextField>().text = LocalizationsManager.GetLocaleString("achievement_name_" + pAchi.ID);

		WorldGame.Instance.HUD.UpdateFeedback();
	}

	public void ShowDailyChallengeNotice(string kData)
	{
		DailyChallengeNotice.SetActive(false);
		DailyChallengeNotice.SetActive(true);
		
		// reload localized name everytime notice appears
		DailyChallengeNotice.transform.Find("tfName").GetComponent<UITextField>().text = kData;
	}

	#endregion

	#region Panorama Notice

	public void ShowPanoramaNotice(string strPanoramaName)
	{
		PanoramaNotice.SetActive(false);
		PanoramaNotice.SetActive(true);
		PanoramaNameText.text = strPanoramaName;
	}

	#endregion

	void SkipTitleCutscene(UIButton pButton)
	{
		// Hides the button after skipping, so it cannot be pressed twice.
		titleCutscene.Skip();
		SkipCutsceneButton.SetActive(false);
	}

	void OpenStore(UIButton pButton)
	{
		// Closes the help and share notices before the store popup is pushed.
		HelpNoticeObj.SetActive(false);
		ShareOnFBObj.SetActive(false);
		GameAudioManager.Instance.PlaySound("Interface/click", false);

		UIManager UI = Manager<UIManager>.Get();
		UI.PushPopup("StorePopup");
		// Configured through FrontPopup right after the push, with the gem store type and a
		// scroller adjustment.
		UI.FrontPopup.GetComponent<UIStorePopup>().SetStoreType(UIStorePopup.StoreTypes.Gems);
		UI.FrontPopup.GetComponent<UIStorePopup>().FixScroller();
	}

	void Start()
	{
		// Depends on DefaultStepPos, which Awake has already set.
		this.AlternateStepPos = new Vector3(this.DefaultStepPos.x, this.DefaultStepPos.y - 0.42f, this.DefaultStepPos.z);
	}
};
