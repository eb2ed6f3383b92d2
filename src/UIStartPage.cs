/*
 * Runs a Unity start screen. On enable it localizes the play and clear-data labels and freezes the
 * page's default animation on its first frame. It wires click handlers for a collapsible panel of
 * extra buttons, and it starts the game through a coroutine run on the GameplaysManager found in
 * Awake. News counts from NorronorNewsManager drive a badge, an alert icon and the news button's
 * state, and a visibility flag is kept in PlayerPrefs. The static IsFading flag blocks play and
 * clear clicks while a fade runs, and the static ChangedScene flag makes Start skip the title and
 * either play a level's prologue cutscene or go to the world HUD.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIStartPage : MonoBehaviour
{
    [NonSerialized]
    public TitleCutscene titleCutscene;
    public Cutscene PrologueCutscene;
    /// <summary>
    /// Shown in tfVersion with a "V." prefix, giving "V.390".
    /// </summary>
    public static readonly string VERSION = "390";
    public UIButton btPlay;
    public UIButton btClearData;
    public UIButton btCloudRestore;
    protected CutscenesManager cutscenesManager;
    protected GameplaysManager gameplaysManager;
    protected UITextField tfStart;
    protected GameObject player;
    protected float startTextScaleTime;
    protected float tapToPlayScale = 1f; 

    public GameObject alertIcon;
    protected UIBitmapTextField newsBadgeText;
    protected GameObject newsButton;
    protected GameObject newsBadge;
    protected UIBitmapTextField newBigsBadgeText;
    protected bool defaultNewsVisibility;
	protected string animClip;
    public UITextField tfVersion;
    
    public GameObject MoarPanel;
    public GameObject MoarButtonOpened;
    public GameObject MoarButtonClosed;

    public UIButton NorronorButton;
    public UIButton NewsButton;
    public UIButton AchievementsButton;
    public UIButton HelpButton;
    public UIButton AchievementsButtonAndroid;
    public UIButton NorronorButtonAndroid;
    public UIButton CreditsButtonAndroid;

    /// <summary>
    /// Records which clip ToggleMoarPanel last played. While it is true, UpdateNewsfeedButton keeps
    /// the alert icon hidden.
    /// </summary>
    private bool m_bMoarPanelOpened = false;
    /// <summary>
    /// Static, so it is shared by every instance. StartGame holds it true for the whole fade, and
    /// the play and clear handlers return early while it is set.
    /// </summary>
    public static bool IsFading;
    /// <summary>
    /// When true, OnShow skips the off-game music and Start takes the scene-change path. Start sets
    /// it back to false.
    /// </summary>
    public static bool ChangedScene;
    public static bool ShowPrologue = false;

    public static int GetBehaviourID()
    {
        return 584100797;
    }

    // On MoarButton Click... (show/hide extra buttons)
    private void OnMoarClick(UIButton pButton)
    {
        GameAudioManager.Instance.PlaySound ("Interface/click", false);
        // Toggles before refreshing, so UpdateNewsfeedButton sees the new open state when it
        // decides whether to show the alert.
        ToggleMoarPanel();
        RefreshMoarButton();
    }

    private void OnMoarNorronor (UIButton pButton)
    {
        GameAudioManager.Instance.PlaySound ("Interface/click", false);
        Application.OpenURL ("market://search?q=pub:Example%20Studio");
    }

    private void OnMoarAchi (UIButton pButton)
    {
        GameAudioManager.Instance.PlaySound ("Interface/click", false);
        BeastQuest_Social.Instance.ShowAchievements ();
    }

    private void OnMoarNews (UIButton pButton)
    {
        GameAudioManager.Instance.PlaySound("Interface/click", false);
        if(NorronorNewsManager.Instance != null)
            NorronorNewsManager.Instance.ShowNews();

        // Refreshes the badge and alert after the news is shown, so they match the unread count
        // the manager now reports.
        UpdateNewsfeedButton();
    }

    private void OnMoarHelp (UIButton pButton)
    {
        GameAudioManager.Instance.PlaySound ("Interface/click", false);
        Manager<UIManager>.Get().PushPopup("HelpWebPopup");
    }

    private void OnMoarCredits (UIButton pButton)
    {
        GameAudioManager.Instance.PlaySound ("Interface/click", false);
        Application.OpenURL ("http://policy.example/privacy-policy/");
    }


    // ########## Moar Func ##########

    // Extra Menu... Check state and animate!
    private void ToggleMoarPanel()
    {
        // Awake leaves the panel inactive, so it is activated before either clip plays. Nothing
        // here deactivates it again.
        MoarPanel.SetActive(true);
        if (!m_bMoarPanelOpened)
        {
            m_bMoarPanelOpened = true;
            MoarPanel.GetComponent<Animation>().Play("MoarPanelOpen@");
        }
        else
        {
            m_bMoarPanelOpened = false;
            MoarPanel.GetComponent<Animation>().Play("MoarPanelClose@");
        }
    }

    private void RefreshMoarButton(bool isFromAwake = false)
    {
        UpdateNewsfeedButton(isFromAwake);

        // Both state objects end up hidden whatever the panel state is.
        MoarButtonOpened.SetActive(false);
        MoarButtonClosed.SetActive(false);
    }

    public void UpdateNewsfeedButton(bool isFromAwake = false)
    {
        // Looks up the children once and caches them; the first call comes from Awake. If a path
        // is missing, Transform.Find returns null and the next member access throws.
        if (newsButton == null)
        {
            newsButton = MoarPanel.transform.Find("MoarNews").gameObject;

            newsBadge = MoarPanel.transform.Find("MoarNews/numBadge").gameObject;
            newsBadgeText = MoarPanel.transform.Find("MoarNews/numBadge/numTextfield").GetComponent<UIBitmapTextField>();
            newBigsBadgeText = alertIcon.transform.Find("numTextfield").GetComponent<UIBitmapTextField>();
        }

        int totalNews = 0;
        int unread = 0;

        // With no news manager both counts stay 0, so the badge and the alert stay off.
        if (NorronorNewsManager.Instance != null)
        {
            unread = NorronorNewsManager.Instance.UnreadNews;
            totalNews = NorronorNewsManager.Instance.TotalNews;
        }

        if (totalNews > 0)
        {
            newsBadge.SetActive(true);
            newsBadgeText.text = unread.ToString();
            newBigsBadgeText.text = unread.ToString();
            // The badge is shown first and then hidden when nothing is unread. For example, total
            // 5 and unread 0 set both texts to "0" but hide the badge.
            newsBadge.SetActive(unread > 0);
        }
        else
        {
            newsBadge.SetActive(false);
        }

        // Refresh Alert
        
        bool doAlert = unread > 0 && !m_bMoarPanelOpened;
        // For example, unread 2 with the panel open leaves the alert hidden; the same count with
        // the panel closed shows it.
        alertIcon.SetActive(doAlert);

        bool showDefaultNews = true;

        // Refresh Button
        if (isFromAwake)
        {
            // From Awake, the button state comes from the last saved flag, which defaults to
            // disabled on first run. Later calls work it out from totalNews instead.
            defaultNewsVisibility = PlayerPrefs.GetInt("m_defaultNewsVisibility", 0) == 1;
            showDefaultNews = defaultNewsVisibility;
        }
        else
        {
            showDefaultNews = totalNews > 0;
        }
       
        newsButton.GetComponent<UIButton>().State = showDefaultNews ? UIButton.StateType.Up : UIButton.StateType.Disabled;
        // Saved on every call, including from Awake, where the loaded value is written back
        // unchanged.
        PlayerPrefs.SetInt("m_defaultNewsVisibility", showDefaultNews ? 1 : 0);

        PlayerPrefs.Save();
    }

    private void OnShow(UIPage page)
    {
        // Unlike UpdateNewsfeedButton, this checks the unread count alone and ignores the panel
        // state.
        bool isAlert = NorronorNewsManager.Instance.UnreadNews > 0;
        alertIcon.SetActive(isAlert);

        if (!ChangedScene)
        {
            GameAudioManager.Instance.PlayOffgameMusic();
        }

        Debug.Log("TIME TO START" + Time.realtimeSinceStartup);

        if (titleCutscene != null)
        {
            titleCutscene.gameObject.SetActive(true);
        }
        
        // The version text is filled in but its object is left hidden.
        tfVersion.gameObject.SetActive(false);
        tfVersion.text = "V." + VERSION;

        //disable moar buttons from page animation
        AchievementsButton.gameObject.SetActive(false);
        // These are child objects of this page, found by path and hidden along with the extra
        // buttons.
        this.transform.Find("MoarStuff/MoarMoar").gameObject.SetActive(false);
        this.transform.Find("Badges").gameObject.SetActive(false);
        HelpButton.gameObject.SetActive(false);
        NewsButton.gameObject.SetActive(false);
    }

    private void OnClearClick(UIButton button)
    {
        if (IsFading)
        {
            return;
        }

        GameAudioManager.Instance.PlaySound("Interface/click", false);
        DataManager.Clear();
    }

    private void OnCloudDebug1Click(UIButton button)
    {
    }

    private void OnCloudDebug2Click(UIButton button)
    {
    }

    private void Signal_OnPlayRelease(UIButton button)
    {
        if (IsFading)
        {
            return;
        }

        GameAudioManager.Instance.PlaySound("Interface/click", false);
        // The coroutine is hosted on gameplaysManager, so it keeps running even if this page's
        // GameObject is deactivated during the page switch.
        gameplaysManager.StartCoroutine(this.StartGame());                
    }

    private IEnumerator StartGame()
    {       
        // Timeline: a 0.5 s fade to black, open the page, wait 0.5 s, then a 1 s fade back in.
        // IsFading stays true for about 2 s.
        IsFading = true;
        Manager<UIRoot>.Get().FadeToBlack(0.5f);        
        yield return new WaitForSeconds(0.5f);
        
        UIRoot.Instance.OpenPage("WorldMapPage");
        
        yield return new WaitForSeconds(0.5f);

        Manager<UIRoot>.Get().FadeToTransparent(1.0f);

        yield return new WaitForSeconds(1.0f);

        IsFading = false;
    }
    
    private IEnumerator StartGameWebPlayer()
    {
        IsFading = true;
        Manager<UIRoot>.Get().FadeToBlack(0.5f);
        yield return new WaitForSeconds(0.5f);
        UIRoot.Instance.OpenPage("WorldHUD");
        gameplaysManager.OnChangeGameplay(GameplaysManager.GameplayTypes.OpenWorld);

        GameAudioManager.Instance.PlayOpenWorldMusic();

        if (GameObject.FindGameObjectWithTag("TitleCutscene") != null)
        {
            // Destroys the first object tagged TitleCutscene.
            TitleCutscene taggedTitleCutscene = GameObject.FindGameObjectWithTag("TitleCutscene").GetComponent<TitleCutscene>();
            Destroy(taggedTitleCutscene.gameObject);
        }

        // If no object has this name, GameObject.Find returns null and GetComponent throws.
        Quest PrologueQuest = GameObject.Find("00_FollowNanookFootprints").GetComponent<Quest>();
        // Only a level whose name starts with "Nanook" and whose quest is not yet completed gets
        // the prologue. The quest is annulled and the started flag is saved before the cutscene is
        // sent.
        if (Application.loadedLevelName.StartsWith("Nanook") && !QuestManager.Instance.HasCompleted(PrologueQuest))
        {
            PrologueQuest.AnnulQuest();
            GameData.NanookStarted = true;
            DataManager.SaveGlobalData();
            CutscenesManager.Instance.SendMessage("OnPlayCutscene", PrologueCutscene);
        }
     
        WorldGame.Instance.Cam.Restore(0f, true);

        Manager<UIRoot>.Get().FadeToTransparent(0.5f);
        yield return new WaitForSeconds(0.5f);
        IsFading = false;
    }

    public void PlayAnimation()
    {
        // Starts the clip that OnEnable froze at speed 0. It relies on OnEnable having set
        // animClip first.
        this.GetComponent<Animation>()[animClip].speed = 1f;
    }
    
    private void Awake()
    {
        // The panel starts hidden and scaled to zero. RefreshMoarButton(true) then sets the news
        // button from the saved flag.
        MoarPanel.SetActive(false);
        MoarPanel.transform.localScale = Vector3.zero;
        RefreshMoarButton(true);
        // Needs an object tagged GameManagers; if there is none, FindGameObjectWithTag returns
        // null and GetComponent throws.
        GameObject gameManagers = GameObject.FindGameObjectWithTag("GameManagers");
        cutscenesManager = gameManagers.GetComponent<CutscenesManager>();
        gameplaysManager = gameManagers.GetComponent<GameplaysManager>();
    }

    private void Update()
    {
    }

    private void Start()
    {
        if (ChangedScene)
        {
            GameAudioManager.Instance.StopMusic();

            GameAudioManager.Instance.PlayOpenWorldMusic();
            // titleCutscene is NonSerialized, so it is never set from the Inspector; it must be
            // assigned before Start runs on this path.
            titleCutscene.gameObject.SetActive(false);
            
            // Nanook is matched by prefix, while Sepron and Epos must match exactly. Each flag is
            // set and saved before the cutscene, so that level's prologue plays only while its
            // flag is false. These branches do not open WorldHUD here; only the fallback does.
            if (Application.loadedLevelName.StartsWith("Nanook") && !GameData.NanookStarted)
            {
                GameData.NanookStarted = true;
                DataManager.SaveGlobalData();
                CutscenesManager.Instance.SendMessage("OnPlayCutscene", PrologueCutscene);
            }   
            else if (Application.loadedLevelName == "Sepron" && !GameData.SepronStarted)
            {
                GameData.SepronStarted = true;
                DataManager.SaveGlobalData();
                CutscenesManager.Instance.SendMessage("OnPlayCutscene", PrologueCutscene);
            }
            else if (Application.loadedLevelName == "Epos" && !GameData.EposStarted)
            {
                GameData.EposStarted = true;
                DataManager.SaveGlobalData();
                CutscenesManager.Instance.SendMessage("OnPlayCutscene", PrologueCutscene);
            }
            else
            {
                UIManager.Instance.GoToPage("WorldHUD");
                gameplaysManager.OnChangeGameplay(GameplaysManager.GameplayTypes.OpenWorld);                
            }

            // Clearing the flag makes later enables and OnShow calls behave as on a normal title
            // start.
            ChangedScene = false;
        }
    }

    private void OnEnable()
    {
        // Called without isFromAwake, so the news button state comes from the current counts.
        this.RefreshMoarButton();
        btClearData.transform.Find("tfClear").GetComponent<UITextField>().text = LocalizationsManager.GetLocaleString("clear_data");
        btPlay.transform.Find("tfPlay").GetComponent<UITextField>().text = LocalizationsManager.GetLocaleString("play");
		// Takes the default clip, sets its time to 0 and speed to 0, and samples it. This poses
		// the page on frame zero and holds it there until PlayAnimation runs.
		this.animClip = GetComponent<Animation>().clip.name;
		this.GetComponent<Animation>() [this.animClip].time = 0f;
		this.GetComponent<Animation>() [this.animClip].speed = 0f;
        this.GetComponent<Animation>().Sample();        
    }
}
