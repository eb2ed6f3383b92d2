/*
 * Runs dialog series on screen. A dialog is found as a named child of this object or passed in
 * directly, and its text goes into either the story panel or the character panel. Game input and
 * the HUD are off while it shows. Each dialog can link to a next one: story dialogs move on by a
 * timer coroutine and character dialogs by SkipDialog, both through NextDialog. When no next
 * dialog exists, EndDialog can fade to black, notifies the quest manager and the caller, hides the
 * panels, then either turns on a linked object or brings the HUD and camera input back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using KGFUtils;

public class DialogsManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it stays null until this component has awoken.
	/// </summary>
	public static DialogsManager Instance = null;

	public GameObject DialogStoryGUI;
	public UITextField DialogStoryText;

	public GameObject DialogCharGUI;
	public UITextField DialogCharText;

	[HideInInspector]
	public Dialog CurrentDialog;
	[HideInInspector]
	public GameObject SkipButton = null;

	/// <summary>
	/// Counts character dialogs shown in the current series and goes back to 0 in EndDialog. A
	/// value of 1 marks the first one, which gets the text fade.
	/// </summary>
	[HideInInspector]
	public int DialogCount = 0;

	/// <summary>
	/// True from ShowDialog until ReactivateHUD finishes or the ObjectToActivate branch of
	/// EndDialog runs. Update reads it to keep camera input off.
	/// </summary>
	[HideInInspector]
	public bool IsInDialog = false;

	/// <summary>
	/// Carried unchanged through NextDialog, so every dialog in a series reports CompleteDialog to
	/// the object that started it.
	/// </summary>
	protected GameObject currentDialogCallerGO;
	/// <summary>
	/// Story auto-close timer. It is stopped on each ShowDialog and in EndAllDialog, so an old
	/// timer cannot advance a later dialog.
	/// </summary>
	protected Coroutine closeDialogCoroutine;

	void Awake()
	{
		Instance = this;

		DialogCharGUI.SetActive(false);
		DialogStoryGUI.SetActive(false);
	}

	/// <summary>
	/// Does nothing when no child has this name or the child has no Dialog component.
	/// </summary>
	public void ShowDialog(string strID, GameObject callerGO) 
	{
		Transform tDialogTrans = transform.Find(strID);
		if (tDialogTrans == null)
			return;

		Dialog dialog = tDialogTrans.gameObject.GetComponent<Dialog>();
		if (dialog == null)
			return;
		ShowDialog(dialog, callerGO);
	}

	public void ShowDialog(Dialog pDialog, GameObject callerGO = null)
	{
		WorldGame.Instance.GenericHUD.HideHelpNotice();

		// With non-empty Params the event is sent with Params as its argument, otherwise with
		// none. DontRequireReceiver keeps a missing method from raising an error.
		if (pDialog.TriggerSpecificEvent && pDialog.Caller != null && pDialog.OnShowDialog)
		{
			if (pDialog.Params != null && pDialog.Params != string.Empty)
			{
				pDialog.Caller.SendMessage(pDialog.FunctionName, pDialog.Params, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				pDialog.Caller.SendMessage(pDialog.FunctionName, SendMessageOptions.DontRequireReceiver);
			}
		}

		if (closeDialogCoroutine != null) StopCoroutine(closeDialogCoroutine);

		IsInDialog = true;
		CurrentDialog = pDialog;
		currentDialogCallerGO = callerGO;
		
		// Both panels are hidden first, so only the one that matches the dialog type is shown
		// below.
		DialogCharGUI.SetActive(false);
		DialogStoryGUI.SetActive(false);
		
		GameObject tmpDialogGO = null;
		UITextField tmpTextField = null;
		
		bool addFadeEffect = false;
		if (pDialog.DialogType == Dialog.DialogTypes.STORY) 
		{
			tmpDialogGO = DialogStoryGUI;
			tmpTextField = DialogStoryText;
			
			// CloseDialog stops at once when Duration is 0 or less, so such a story dialog stays
			// up until SkipDialog or EndAllDialog is called.
			closeDialogCoroutine = StartCoroutine(CloseDialog(pDialog.Duration));
		}
		else if (pDialog.DialogType == Dialog.DialogTypes.CHARACTER) 
		{
			tmpDialogGO = DialogCharGUI;
			
			// Skip button
			SkipButton = tmpDialogGO.transform.Find("animation/SkipButton").gameObject;
			SkipButton.SetActive(true); 
			
			// First character dialog of a series: the count goes 0 to 1 and the fade is set. The
			// second goes to 2 with no fade.
			if (++this.DialogCount == 1) 
			{
				addFadeEffect = true;
			}

			tmpTextField = DialogCharText;
			
			ActivatePortraits(tmpDialogGO.transform, pDialog.DialogPortraitType, pDialog.DialogMood);
		}
		
		// Localize dialog text
		string dialogText = LocalizationsManager.GetLocaleString(pDialog.gameObject.name);
		// When the looked-up string starts with the dialog object's name, the dialog's own
		// DialogText is used instead.
		if (dialogText.StartsWith(pDialog.gameObject.name))
		{
			dialogText = pDialog.DialogText;
		}
		
		// The text is applied 0.03 seconds later, after the panel below has been activated.
		StartCoroutine(SetTextDelayed(tmpTextField, dialogText));
		tmpDialogGO.SetActive(true);
		
		//if this is the first in a series of dialogues
		if ((this.DialogCount - 1) == 0) 
		{
			// Plays only when DialogCount is 1. Story dialogs never raise the count, so a story
			// dialog at the start of a series (count 0) skips the animation, while one after a
			// single character dialog (count 1) plays it.
			tmpDialogGO.transform.Find("animation").GetComponent<Animation>().Play();
		}
		
		if (addFadeEffect) 
		{
			tmpTextField.GetComponent<Animation>().Play();
		}
		
		//if the HUD is still active, decativate it			
		if (WorldGame.Instance.HUD.gameObject.activeSelf) WorldGame.Instance.HUD.gameObject.SetActive(false);
		
		// Update turns this off again if anything turns it on while IsInDialog is true.
		WorldGame.Instance.Cam.InputEnabled = false;
	}

	IEnumerator SetTextDelayed(UITextField pText, string strText)
	{
		yield return new WaitForSeconds(0.03f);
		pText.text = strText;
	}

	/// <summary>
	/// Turns on the portrait child that matches the character type and turns the others off. Inside
	/// that portrait, only the child for the given mood is turned on.
	/// </summary>
	void ActivatePortraits(Transform pTrans, Dialog.DialogPortraitTypes eCharType, Dialog.DialogMoodTypes eMood)
	{
		Transform activePortrait = null;
		
		Transform t = pTrans.transform.Find("animation/Portraits/Elena");	
		t.gameObject.SetActive(eCharType == Dialog.DialogPortraitTypes.ELENA ? true : false);
		if (t.gameObject.activeSelf) activePortrait = t;
		
		t = pTrans.transform.Find("animation/Portraits/Tom");	
		t.gameObject.SetActive(eCharType == Dialog.DialogPortraitTypes.TOM ? true : false);
		if (t.gameObject.activeSelf) activePortrait = t;
		
		t = pTrans.transform.Find("animation/Portraits/Brendann");	
		t.gameObject.SetActive(eCharType == Dialog.DialogPortraitTypes.BRENDANN ? true : false);
		if (t.gameObject.activeSelf) activePortrait = t;
		
		t = pTrans.transform.Find("animation/Portraits/Aduro");	
		t.gameObject.SetActive(eCharType == Dialog.DialogPortraitTypes.ADURO ? true : false);
		if (t.gameObject.activeSelf) activePortrait = t;

		t = pTrans.transform.Find("animation/Portraits/Callum");	
		t.gameObject.SetActive(eCharType == Dialog.DialogPortraitTypes.CALLUM ? true : false);
		if (t.gameObject.activeSelf) activePortrait = t;

		t = pTrans.transform.Find("animation/Portraits/Raymond");	
		t.gameObject.SetActive(eCharType == Dialog.DialogPortraitTypes.RAYMOND ? true : false);
		if (t.gameObject.activeSelf) activePortrait = t;
		
		activePortrait.Find("NORMAL").gameObject.SetActive(eMood == Dialog.DialogMoodTypes.NORMAL ? true : false);
		activePortrait.Find("HAPPY").gameObject.SetActive(eMood == Dialog.DialogMoodTypes.HAPPY ? true : false);
		activePortrait.Find("VERY_HAPPY").gameObject.SetActive(eMood == Dialog.DialogMoodTypes.VERY_HAPPY ? true : false);
		activePortrait.Find("SAD").gameObject.SetActive(eMood == Dialog.DialogMoodTypes.SAD ? true : false);
		activePortrait.Find("WORRIED").gameObject.SetActive(eMood == Dialog.DialogMoodTypes.WORRIED ? true : false);
		activePortrait.Find("ANGRY").gameObject.SetActive(eMood == Dialog.DialogMoodTypes.ANGRY ? true : false);
	}

	public void SkipDialog()
	{
		NextDialog();
	}

	IEnumerator CloseDialog(float fTime)
	{
		if (CurrentDialog == null || CurrentDialog.Duration <= 0.0f) yield break;
		yield return new WaitForSeconds(fTime);
	
		NextDialog();
	}

	/// <summary>
	/// The current dialog's OnNextDialog event fires before its successor is shown with the same
	/// caller. With no successor, the series ends.
	/// </summary>
	void NextDialog()
	{
		if (CurrentDialog != null && CurrentDialog.NextDialog != null)
		{
			if (CurrentDialog.TriggerSpecificEvent && CurrentDialog.Caller != null && CurrentDialog.OnNextDialog)
			{
				if (CurrentDialog.Params != null && CurrentDialog.Params != string.Empty)
				{
					CurrentDialog.Caller.SendMessage(CurrentDialog.FunctionName, CurrentDialog.Params, SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					CurrentDialog.Caller.SendMessage(CurrentDialog.FunctionName, SendMessageOptions.DontRequireReceiver);
				}
			}
			
			ShowDialog(CurrentDialog.NextDialog, currentDialogCallerGO);
		}
		else
		{
			//Last Dialogue end the dialogue series
			StartCoroutine(EndDialog());
		}
	}

	/// <summary>
	/// Does nothing unless a dialog is showing. Otherwise it cancels the story timer and runs the
	/// same end sequence as the last dialog.
	/// </summary>
	public void EndAllDialog()
	{
		if (!IsInDialog)
			return;

		if (CurrentDialog == null)
			return;

		if (closeDialogCoroutine != null) StopCoroutine(closeDialogCoroutine);
		StartCoroutine(EndDialog());
	}

	/// <summary>
	/// With FadeAfterDialog, everything below waits 1 second behind the black fade.
	/// </summary>
	IEnumerator EndDialog()
	{
		if (CurrentDialog.FadeAfterDialog)
		{
			UIRoot.Instance.FadeToBlack(1f);
			if (SkipButton != null)
			{
				SkipButton.SetActive(false);
			}
			yield return new WaitForSeconds(1.0f);
		}
	
		QuestManager.Instance.Notify("CompleteDialog", CurrentDialog, false);

		if(currentDialogCallerGO != null)
		{
			currentDialogCallerGO.SendMessage("CompleteDialog", CurrentDialog, SendMessageOptions.DontRequireReceiver);
		}

		// Resetting the count gives the next series its first-dialog fade and animation again.
		DialogCount = 0;
		DialogStoryGUI.SetActive(false);
		DialogCharGUI.SetActive(false);
		
		//if the dialogue has an object to turn on, then turn that on after their is no more dialogue
		if (CurrentDialog.ObjectToActivate != null)
		{
			CurrentDialog.ObjectToActivate.SetActive(true);
			// This branch clears IsInDialog at once but does not turn camera input or the HUD back
			// on.
			WorldGame.Instance.Player.GetController().Move(Vector3.forward * 0.01f);

			IsInDialog = false;
		}
		else
		{
			if (CurrentDialog.TriggerSpecificEvent && CurrentDialog.Caller != null && CurrentDialog.OnCloseDialog)
			{
				if (CurrentDialog.Params != null && CurrentDialog.Params != string.Empty)
				{
					CurrentDialog.Caller.SendMessage(CurrentDialog.FunctionName, CurrentDialog.Params, SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					Debug.Log("CALLING UNLOCK " + CurrentDialog.transform.name);
					CurrentDialog.Caller.SendMessage(CurrentDialog.FunctionName, SendMessageOptions.DontRequireReceiver);
				}
			}

			//reactive the character movement and the HUD
			float tDelay = 0.25f;
			// After a fade, one second has already passed, so the HUD comes back without extra
			// delay.
			if (CurrentDialog.FadeAfterDialog)
			{
				tDelay = 0.0f;
			}
			
			if (CurrentDialog.DontReactivateHUD == false)
			{
				StartCoroutine(ReactivateHUD(tDelay));
			}
		}
		
		// After 0.2 seconds the screen fades back in over one second, unless DontFadeOut is set.
		if (CurrentDialog.FadeAfterDialog)
		{
			yield return new WaitForSeconds(0.2f);

			if (CurrentDialog.DontFadeOut == false)
			{
				UIRoot.Instance.FadeToTransparent(1f);
				yield return new WaitForSeconds(1.0f);
			}
		}
	}

	/// <summary>
	/// The OnReactivateHUD event fires before the wait. The bow HUD is used when it exists and the
	/// bow is enabled, otherwise the normal HUD.
	/// </summary>
	IEnumerator ReactivateHUD(float fReactivateTime)
	{
		if (CurrentDialog.FadeAfterDialog)
		{
			// Set to 1.5 only after a fade. Nothing here sets it back.
			QuestManager.QuestMenuDelay = 1.5f;
		}

		if (CurrentDialog.TriggerSpecificEvent && CurrentDialog.Caller != null && CurrentDialog.OnReactivateHUD)
		{
			if (CurrentDialog.Params != null && CurrentDialog.Params != string.Empty)
			{
				CurrentDialog.Caller.SendMessage(CurrentDialog.FunctionName, CurrentDialog.Params, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				CurrentDialog.Caller.SendMessage(CurrentDialog.FunctionName, SendMessageOptions.DontRequireReceiver);
			}
		}

		yield return new WaitForSeconds(fReactivateTime);

		if (WorldGame.Instance.BowHUD != null && Elenna.BowEnabled)
		{
			WorldGame.Instance.BowHUD.gameObject.SetActive(true);
		}
		else
		{
			WorldGame.Instance.HUD.gameObject.SetActive(true);
		}

		// These steps end the dialog state: input comes back, minimap icons refresh and the
		// cutscene ends.
		IsInDialog = false;
		WorldGame.Instance.Cam.InputEnabled = true;
		WorldGame.Instance.Minimap.RefreshIconsVisibility();

		if (WorldGame.Instance.AduroNPC != null)
		{
			WorldGame.Instance.AduroNPC.SetActive(false);
		}

		CutscenesManager.Instance.EndCutscene();
	}

	/// <summary>
	/// Turns camera input off every frame while a dialog is showing, in case other code turned it
	/// back on.
	/// </summary>
	void Update()
	{
		if (IsInDialog && WorldGame.Instance != null && WorldGame.Instance.Cam != null && WorldGame.Instance.Cam.InputEnabled)
		{
			WorldGame.Instance.Cam.InputEnabled = false;
		}
	}
}
