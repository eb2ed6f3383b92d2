/*
 * Builds each start-area popup as an object under the UI root, registers it in w.Pages under its
 * own name and fills its UI component with the text fields and buttons that component reads.
 * Popups go through Popup, which adds a UIPopup before the popup's own component; the final reward
 * screen is built by hand as a UIPage instead. Most buttons are given the popup or page object and
 * a method name on it as their target. The two confirmations also get a full-screen BlockButton
 * under their own buttons.
 */
using UnityEngine;
using static BeastQuest.Example.SceneKit;

namespace BeastQuest.Example
{
	// The start area's popups and pages under the UI root (S4-S6): pause, confirm quit, clear-data warning, help, credits,
	// combat tutorial, congratulations, game completed, in-app feedback, and the web build's final reward page.
	public static partial class WorldScene
	{
		// Each popup's buttons (a popup in front takes the taps alone; still, no two share a point).
		public static readonly Vector2 QuitYesPos = new Vector2(240f, 40f);
		/// <summary>
		/// The first row runs along y 40 in steps of 120 from x 240, e.g. QuitNoPos at 360 and
		/// CreditsClosePos at 840.
		/// </summary>
		public static readonly Vector2 QuitNoPos = new Vector2(360f, 40f);
		public static readonly Vector2 WarningYesPos = new Vector2(480f, 40f);
		public static readonly Vector2 WarningNoPos = new Vector2(600f, 40f);
		public static readonly Vector2 HelpClosePos = new Vector2(720f, 40f);
		public static readonly Vector2 CreditsClosePos = new Vector2(840f, 40f);
		public static readonly Vector2 CombatTutorialClosePos = new Vector2(1080f, 40f);
		/// <summary>
		/// The second row at y 700 starts again at x 240 with the same 120 step, so its points stay
		/// apart from the first row's.
		/// </summary>
		public static readonly Vector2 CongratulationsClosePos = new Vector2(240f, 700f);
		public static readonly Vector2 GameCompletedOkPos = new Vector2(360f, 700f);
		public static readonly Vector2 FeedbackOkPos = new Vector2(480f, 700f);
		public static readonly Vector2 PlayAgainPos = new Vector2(600f, 700f);

		/// <summary>
		/// Pause comes first, then every other popup and the final reward page; each builder
		/// registers its own entry in w.Pages.
		/// </summary>
		static void BuildPopups(World w)
		{
			// "PausePopup": pushed by WorldGame when the application goes to the background; taken off by the quit and
			// clear-data confirmations.
			Popup(w, "PausePopup");
			BuildConfirmQuitPopup(w);
			BuildWarningPopup(w);
			BuildHelpWebPopup(w);
			BuildCreditsPopup(w);
			BuildCombatTutorialPopup(w);
			BuildCongratulationsPopup(w);
			BuildGameCompletedPopup(w);
			BuildInAppFeedbackPopup(w);
			BuildFinalRewardWeb(w);
		}

		/// <summary>
		/// Shared start of every popup: the object, its w.Pages entry under the given name and the
		/// UIPopup that the specific component is added after.
		/// </summary>
		static GameObject Popup(World w, string name)
		{
			GameObject popup = Obj(name, w.UIRoot);
			w.Pages[name] = popup;
			popup.AddComponent<UIPopup>();
			return popup;
		}

		// The full-screen button behind a popup's own buttons (it catches the taps that miss them).
		static void BlockButton(Transform parent)
		{
			// Centred at (640, 360) with a 1280×720 size, it spans the whole layout that every
			// button position in this file falls inside.
			Button("BlockButton", parent, new Vector2(640f, 360f), null, null).screenSize = new Vector2(1280f, 720f);
		}

		static void BuildConfirmQuitPopup(World w)
		{
			GameObject popup = Popup(w, "ConfirmQuitWebPopup");
			Transform t = popup.transform;
			UIConfirmQuitWebPopup p = popup.AddComponent<UIConfirmQuitWebPopup>();
			p.tfText = Text("tfText", t);
			// Yes sends Signal_OnConfirm; the warning popup's yes sends Signal_OnConfirmClearData
			// instead, the only difference between these two builds besides names and positions.
			p.btYes = Button("btYes", t, QuitYesPos, popup, "Signal_OnConfirm");
			p.tfYes = Text("tfYes", p.btYes.transform);
			p.btNo = Button("btNo", t, QuitNoPos, popup, "Signal_OnCancel");
			p.tfNo = Text("tfNo", p.btNo.transform);
			BlockButton(t);
		}

		static void BuildWarningPopup(World w)
		{
			GameObject popup = Popup(w, "WarningPopup");
			Transform t = popup.transform;
			UIWarningPopup p = popup.AddComponent<UIWarningPopup>();
			p.tfText = Text("tfText", t);
			// This target is the clear-data confirmation that the pause popup's comment refers to.
			p.btYes = Button("btYes", t, WarningYesPos, popup, "Signal_OnConfirmClearData");
			p.tfYes = Text("tfYes", p.btYes.transform);
			p.btNo = Button("btNo", t, WarningNoPos, popup, "Signal_OnCancel");
			p.tfNo = Text("tfNo", p.btNo.transform);
			BlockButton(t);
		}

		static void BuildHelpWebPopup(World w)
		{
			GameObject popup = Popup(w, "HelpWebPopup");
			UIHelpWebPopup p = popup.AddComponent<UIHelpWebPopup>();
			GameObject anim = Obj("AnimatedObj", popup.transform);
			// The same 0.5 s open clip as the combat tutorial; the texts hang under Menu inside
			// the animated object so they move with it.
			Anim(anim, "QuestMenuOpen@", 0.5f);
			Transform menu = Obj("Menu", anim.transform).transform;
			p.tfTitle = Text("tfTitle", menu);
			p.tfMovementsTitle = Text("tfMovementsTitle", menu);
			p.tfRun = Text("tfRun", menu);
			p.tfCamera = Text("tfCamera", menu);
			p.tfCombatTitle = Text("tfCombatTitle", menu);
			p.tfEvade = Text("tfEvade", menu);
			p.tfBlock = Text("tfBlock", menu);
			p.tfAttack = Text("tfAttack", menu);
			p.tfHoldToCharge = Text("tfHoldToCharge", menu);
			Button("btClose", menu, HelpClosePos, popup, "OnCloseClick");
		}

		static void BuildCreditsPopup(World w)
		{
			GameObject popup = Popup(w, "CreditsPopup");
			UICreditsPopup p = popup.AddComponent<UICreditsPopup>();
			// The scroller's content is TextObj, and every credit line below is parented under
			// TextObj.
			p.creditsScroller = Add<UIScroller>("Scroller", popup.transform);
			p.TextObj = Obj("TextObj", p.creditsScroller.transform).transform;
			p.creditsScroller.Content = p.TextObj;
			p.tfDevelopedBy = Text("tfDevelopedBy", p.TextObj);
			p.tfProduction = Text("tfProduction", p.TextObj);
			p.tfProgramming = Text("tfProgramming", p.TextObj);
			p.tf3DArt = Text("tf3DArt", p.TextObj);
			p.tf2DArt = Text("tf2DArt", p.TextObj);
			p.tfSound = Text("tfSound", p.TextObj);
			p.tfQa = Text("tfQa", p.TextObj);
			p.tfSpecial = Text("tfSpecial", p.TextObj);
			p.tfLast = Text("tfLast", p.TextObj);
			// Close is parented to the popup, outside TextObj, the scroller's content.
			Button("btClose", popup.transform, CreditsClosePos, popup, "OnCloseClick");
		}

		static void BuildCombatTutorialPopup(World w)
		{
			GameObject popup = Popup(w, "CombatTutorialWebPopup");
			UICombatTutorialWebPopup p = popup.AddComponent<UICombatTutorialWebPopup>();
			GameObject anim = Obj("AnimatedObj", popup.transform);
			Anim(anim, "QuestMenuOpen@", 0.5f);
			Transform a = anim.transform;
			p.tfTitle = Text("tfTitle", a);
			p.tfCombatTitle = Text("tfCombatTitle", a);
			p.tfEvade = Text("tfEvade", a);
			p.tfBlock = Text("tfBlock", a);
			p.tfAttack = Text("tfAttack", a);
			p.tfHoldToCharge = Text("tfHoldToCharge", a);
			// Here the texts and close hang straight on the animated object, with no Menu level as
			// in the help popup.
			Button("btClose", a, CombatTutorialClosePos, popup, "OnCloseClick");
		}

		static void BuildCongratulationsPopup(World w)
		{
			GameObject popup = Popup(w, "CongratulationsPopup");
			Transform menu = Obj("Menu", Obj("AnimatedObj", popup.transform).transform).transform;
			UICongratulationsPopup p = popup.AddComponent<UICongratulationsPopup>();
			// One icon per beast, Nanook, Sepron and Epos, all three handed to
			// UICongratulationsPopup.
			p.NanookIcon = Obj("NanookIcon", menu);
			p.SepronIcon = Obj("SepronIcon", menu);
			p.EposIcon = Obj("EposIcon", menu);
			p.titleTextField = Text("tfTitle", menu);
			p.textTextField = Text("tfText", menu);
			// This popup's close targets OnClose, not the OnCloseClick used by help, credits and
			// combat tutorial.
			UIButton confirm = Button("ConfirmButton", menu, CongratulationsClosePos, popup, "OnClose");
			p.buttonTextField = Text("tfButton", confirm.transform);
		}

		static void BuildGameCompletedPopup(World w)
		{
			GameObject popup = Popup(w, "GameCompletedPopup");
			Transform t = popup.transform;
			UIGameCompletedPopup p = popup.AddComponent<UIGameCompletedPopup>();
			p.tfTitle = Text("tfTitle", t);
			p.tfDescription = Text("tfDescription", t);
			UIButton ok = Button("btOk", t, GameCompletedOkPos, popup, "Signal_OnBtOkRelease");
			p.tfOk = Text("tfOk", ok.transform);
		}

		// Its confirm button is wired by UIInAppFeedbackPopup itself (pressed event).
		static void BuildInAppFeedbackPopup(World w)
		{
			GameObject popup = Popup(w, "InAppFeedbackPopup");
			Transform a = Obj("AnimatedObj", popup.transform).transform;
			UIInAppFeedbackPopup p = popup.AddComponent<UIInAppFeedbackPopup>();
			p.InfoText = Text("InfoText", a);
			p.ConfirmButton = Button("ConfirmButton", a, FeedbackOkPos, null, null);
			p.ConfirmText = Text("ConfirmText", p.ConfirmButton.transform);
		}

		// Page "FinalRewardWeb": the end of the web build's journey; Play again wipes the save.
		static void BuildFinalRewardWeb(World w)
		{
			// Built without Popup, so it gets a UIPage and no UIPopup, yet it is still registered
			// in w.Pages under its name.
			GameObject page = Obj("FinalRewardWeb", w.UIRoot);
			w.Pages[page.name] = page;
			Transform t = page.transform;
			page.AddComponent<UIPage>();
			// The page's own clip lasts 1 s; the Images slideshow under TopCenterScale gets a
			// separate 3 s clip.
			Anim(page, "FinalRewardWeb@", 1f);
			Anim(Obj("Images", Obj("TopCenterScale", t).transform), "SlideShow@", 3f);
			Transform badges = Obj("Badges", Obj("BottomCenter", t).transform).transform;
			// The windowsPhone badge holds only a disabled child carrying the comingsoon text.
			Text("comingsoon", Obj("disabled", Obj("windowsPhone", badges).transform).transform);
			UIFinalRewardWeb p = page.AddComponent<UIFinalRewardWeb>();
			p.tfJurney = Text("tfJurney", t);
			p.tfPlayMobile = Text("tfPlayMobile", t);
			p.tfAreYouReady = Text("tfAreYouReady", t);
			p.tfPrize = Text("tfPrize", t);
			p.btPlayAgain = Button("btPlayAgain", t, PlayAgainPos, page, "Signal_OnPlayAgainRelease");
		}
	}
}
