using UnityEngine;

// One line of a conversation, shown by DialogsManager; its object's name is the localisation key of its text.
public class Dialog : MonoBehaviour
{
	public enum DialogTypes
	{
		STORY,
		CHARACTER
	}

	public enum DialogPortraitTypes
	{
		ELENA,
		TOM,
		BRENDANN,
		ADURO,
		CALLUM,
		RAYMOND
	}

	public enum DialogMoodTypes
	{
		NORMAL,
		HAPPY,
		VERY_HAPPY,
		SAD,
		WORRIED,
		ANGRY
	}

	public DialogTypes DialogType = DialogTypes.CHARACTER;
	public DialogPortraitTypes DialogPortraitType;
	public DialogMoodTypes DialogMood;
	public string DialogText;
	public float Duration;
	public Dialog NextDialog;
	public GameObject ObjectToActivate;

	public bool FadeAfterDialog;
	public bool DontFadeOut;
	public bool DontReactivateHUD;

	// Story event: FunctionName (with Params when not empty) is sent to Caller at the moments flagged below.
	public bool TriggerSpecificEvent;
	public GameObject Caller;
	public string FunctionName;
	public string Params;
	public bool OnShowDialog;
	public bool OnNextDialog;
	public bool OnCloseDialog;
	public bool OnReactivateHUD;
}
