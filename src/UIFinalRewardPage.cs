/*
 * Shows a restart prompt on the final reward page that fades in and pulses in scale, and completes
 * the stage when a touch ends. Awake finds the text field and makes it transparent, and OnEnable
 * resets the fade and the pulse start time. Update animates the prompt every frame and polls
 * touches.
 */
using System;
using UnityEngine;

public class UIFinalRewardPage : MonoBehaviour
{
	protected UITextField tfRestart;

	protected float textfieldAlpha;

	protected CutscenesManager cutscenesManager;

	protected float startTextScaleTime;

	protected float tapToPlayScale = 1f;

	public static int GetBehaviourID()
	{
		return -1383441287;
	}

	private void OnEnable()
	{
		textfieldAlpha = 0f;
		Color color = tfRestart.color;
		tfRestart.color = new Color(color.r, color.g, color.b, textfieldAlpha);
		tfRestart.ApplyParameters();
		startTextScaleTime = TimeManager.Instance.MasterSource.TotalTime;
	}

	private void UpdateTextAnimation()
	{
		float deltaTime = TimeManager.Instance.MasterSource.DeltaTime;
		float totalTime = TimeManager.Instance.MasterSource.TotalTime;
		if (tfRestart != null && textfieldAlpha < 1f)
		{
			// At 0.5 per second the text reaches full opacity after 2 seconds.
			textfieldAlpha += deltaTime * 0.5f;
			textfieldAlpha = Mathf.Clamp01(textfieldAlpha);
			Color color = tfRestart.color;
			tfRestart.color = new Color(color.r, color.g, color.b, textfieldAlpha);
			tfRestart.ApplyParameters();
		}
		// The scale is driven by the time elapsed since the page was enabled.
		tapToPlayScale = DALTETEC.Math.DALTETECEasing.EaseInOutSine(totalTime - startTextScaleTime, 1f, 0.1f, 1.5f);
		tfRestart.transform.localScale = Vector3.one * tapToPlayScale;
	}

	private void Awake()
	{
		tfRestart = base.transform.Find("TopCenterAnchor/TfRestart").GetComponent<UITextField>();
		Color color = tfRestart.color;
		tfRestart.color = new Color(color.r, color.g, color.b, 0f);
		cutscenesManager = CutscenesManager.Instance;
	}

	private void Update()
	{
		UpdateTextAnimation();
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			// Only finger IDs 0 to 3 are considered.
			if (touch.fingerId < 0 || touch.fingerId >= 4)
			{
				continue;
			}
			switch (touch.phase)
			{
			case TouchPhase.Began:
			case TouchPhase.Moved:
			case TouchPhase.Stationary:
			case TouchPhase.Canceled:
				break;
			// Each touch that ends in a frame calls StageCompleted.
			case TouchPhase.Ended:
				GameManager.Instance.StageCompleted();
				break;
			}
		}
	}
}
