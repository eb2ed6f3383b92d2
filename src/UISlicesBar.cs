/*
 * Shows one dot per remaining slice of the current battle, using the BattleData on the game
 * manager's current battle object. On enable the bar re-finds the red dot children, sizes itself
 * to the slice count and then sets the dots from the current slice index. UpdateCurrentDot redraws
 * only when that index has changed since the last redraw.
 */
using UnityEngine;

public class UISlicesBar : MonoBehaviour
{
	public GameObject bg2Dots;

	public GameObject bg3Dots;

	protected GameManager gameManager;

	protected BattleData currentBattleData;

	protected int currentDot;

	protected bool currentDotActive;

	protected GameObject[] dots = new GameObject[3];

	public GameObject[] dotsBlack = new GameObject[3];

	/// <summary>
	/// -1 means no start time has been recorded yet; IngameStarted stores the master clock's total
	/// time here.
	/// </summary>
	protected float dotBlinkTimer = -1f;

	public static int GetBehaviourID()
	{
		return 2143321263;
	}

	private void OnEnable()
	{
		this.gameManager = GameManager.Instance;
		this.Reset();
		if (this.gameManager.currentBattleGO == null)
		{
			return;
		}
		this.currentBattleData = this.gameManager.currentBattleGO.GetComponent<BattleData>();
		if (this.currentBattleData != null)
		{
			this.InitSlicesDots(this.currentBattleData.slices.Length);
			this.SetSlicesDots();
		}
	}

	public void IngameStarted()
	{
		this.dotBlinkTimer = TimeManager.Instance.MasterSource.TotalTime;
	}

	private void Reset()
	{
		this.currentDotActive = false;
		this.dotBlinkTimer = -1f;
		for (int i = 0; i < this.dots.Length; i++)
		{
			// Looks up the children "Dot1/Red" to "Dot3/Red" by path on every enable.
			this.dots[i] = base.transform.Find("Dot" + (i + 1) + "/Red").gameObject;
		}
	}

	public void InitSlicesDots(int slices)
	{
		this.currentBattleData = this.gameManager.currentBattleGO.GetComponent<BattleData>();
		this.bg2Dots.SetActive(slices == 2);
		this.bg3Dots.SetActive(slices == 3);
		for (int i = 0; i < this.dots.Length; i++)
		{
			// Three slices light dots 0 and 1; two slices light dot 0 only; one slice lights none.
			bool bActive = i < slices - i && slices - i > 1;
			this.dots[i].SetActive(bActive);
		}
		// Black backgrounds: two slices show dots 0 and 1, three show all, any other count shows
		// none.
		this.dotsBlack[1].SetActive(slices == 2 || slices == 3);
		this.dotsBlack[2].SetActive(slices == 3);
		this.dotsBlack[0].SetActive(this.dotsBlack[1].activeSelf);
	}

	private void SetSlicesDots()
	{
		this.currentDot = this.currentBattleData.CurrentSliceIdx;
		for (int i = 0; i < this.dots.Length; i++)
		{
			// With three slices, index 0 or 1 lights all three dots and index 2 lights dots 0 and
			// 1; a single slice lights none. This overrides InitSlicesDots when called after it.
			bool bActive = i <= this.currentBattleData.slices.Length - this.currentDot && this.currentBattleData.slices.Length > 1;
			this.dots[i].SetActive(bActive);
		}
	}

	public void UpdateCurrentDot()
	{
		if (this.currentBattleData == null)
		{
			return;
		}
		// Comparing against currentDot skips redraws while the slice index is unchanged.
		if (this.dots[0] != null && this.currentDot != this.currentBattleData.CurrentSliceIdx)
		{
			this.SetSlicesDots();
		}
	}
}
