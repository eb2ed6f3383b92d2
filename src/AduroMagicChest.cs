/*
 * Runs one clickable treasure chest in the world scene. Update hides the model and aura by squared
 * distance to the player on a half-second timer. A left click that raycasts onto this chest starts
 * EnableChest, which fades to black, moves the player and switches to the chest's own camera and
 * the MagicChestHUD page. Open plays the opening animation and asks the HUD for the reward, and
 * DisableChest restores the world view. The coroutines run on WorldGame.Instance, and the static
 * Opening flag is shared by every chest.
 */
using System;
using System.Collections;
using UnityEngine;

public class AduroMagicChest : MonoBehaviour
{
	public static int GetBehaviourID()
	{
		return -184745240;
	}

	private void Awake()
	{
		// Awake needs children named "aura", "camera" and "treasure_chest_model", with
		// "inner_aura" beneath the model; if one is missing, Find returns null and the .gameObject
		// access throws.
		this.m_pAura = base.transform.Find("aura").gameObject;
		this.m_pInnerAura = base.transform.Find("treasure_chest_model/inner_aura").gameObject;
		this.m_pGfxModel = base.transform.Find("treasure_chest_model").gameObject;
		this.m_pAnim = this.m_pGfxModel.gameObject.GetComponent<Animation>();
		// Random.Range with ints excludes 5, so the first culling check is offset by 0, 0.1, 0.2,
		// 0.3 or 0.4 seconds, which spreads the checks of many chests across frames.
		this.m_fUpdateTimer = TimeManager.Instance.MasterSource.TotalTime + UnityEngine.Random.Range(0, 5) * 0.1f;
		this.m_pCamera = base.transform.Find("camera").gameObject;
		// The chest camera and inner aura stay off until the chest is entered or opened.
		this.m_pCamera.SetActive(false);
		this.m_pInnerAura.SetActive(false);
	}

	public void Open()
	{
		// Achievement and quest progress are counted as soon as Open is called, before the
		// animation starts.
		AchievementsManager.Instance.AddStep("AduroChest", 1);
		QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.AduroChest, false);
		// The coroutine is started on WorldGame.Instance, so it belongs to that behaviour and
		// keeps running if this chest object is disabled.
		WorldGame.Instance.StartCoroutine(this.OpenTask());
	}

	public void Close()
	{
		this.m_pAnim.clip = this.m_pAnim["ChestClose@"].clip;
		this.m_pAnim.Rewind();
		this.m_pAnim.Play();
	}

	private IEnumerator OpenTask()
	{
		// Opening stays true for about 1.3 seconds: 0.75 before the reward and 0.55 after it.
		AduroMagicChest.Opening = true;
		// Turning the inner aura off before turning it on gives it a fresh activation, even if an
		// earlier opening left it active.
		this.m_pInnerAura.SetActive(false);
		this.m_pInnerAura.SetActive(true);
		GameAudioManager.Instance.PlaySound("World/open_chest", false);
		GameAudioManager.Instance.PlaySound("World/treasure_big", false);
		// Rewind before Play restarts the clip from its first frame even if it is already playing.
		this.m_pAnim.clip = this.m_pAnim["ChestOpen@"].clip;
		this.m_pAnim.Rewind();
		this.m_pAnim.Play();
		yield return new WaitForSeconds(0.75f);
		// The reward is shown at the chest's world position while the lid is open.
		WorldGame.Instance.MagicChestHUD.StartCoroutine(WorldGame.Instance.MagicChestHUD.ChestReward(base.transform.position));
		yield return new WaitForSeconds(0.55f);
		this.Close();
		AduroMagicChest.Opening = false;
		yield break;
	}

	public void EnableGFX()
	{
		this.m_pGfxModel.SetActive(true);
		this.m_pAura.SetActive(true);
	}

	private void Update()
	{
		// Nothing runs while chest interaction is blocked, including culling.
		if (!WorldGame.CanInteractWithChest())
		{
			return;
		}
		// DontCull is cleared only at the end of DisableChest, and while it is set the model and
		// aura keep their last visibility.
		if (!this.DontCull)
		{
			float totalTime = TimeManager.Instance.MasterSource.TotalTime;
			// Culling is re-evaluated at most once every 0.5 seconds.
			if (totalTime - this.m_fUpdateTimer > 0.5f)
			{
				this.m_fUpdateTimer = totalTime;
				// The distances are compared as squares: 5000 is about 70.7 units and 900 is 30
				// units, so a player 40 units away sees the model without its aura.
				float sqrDistance = Vector3.SqrMagnitude(WorldGame.Instance.PlayerTransform.position - base.transform.position);
				if (sqrDistance > AduroMagicChest.ACTIVATE_DISTANCE)
				{
					this.m_pGfxModel.SetActive(false);
					// Returning here also skips the click check for this frame.
					return;
				}
				this.m_pGfxModel.SetActive(true);
				if (sqrDistance > AduroMagicChest.PARTICLES_DISTANCE)
				{
					this.m_pAura.SetActive(false);
				}
				else
				{
					this.m_pAura.SetActive(true);
				}
			}
		}
		if (Input.GetMouseButtonDown(0) && !TimeManager.Instance.MasterSource.IsPaused && WorldGame.IsValidInput())
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit raycastHit;
			// 8.5 is the ray length in world units, and only layers in Mask are hit.
			if (Physics.Raycast(ray, out raycastHit, 8.5f, this.Mask))
			{
				AduroMagicChest chest = raycastHit.collider.gameObject.GetComponent<AduroMagicChest>();
				// Every chest runs this raycast, so the comparison lets only the chest that was
				// hit react.
				if (chest && chest == this)
				{
					this.EnableMagicChest();
				}
			}
		}
	}

	public void EnableMagicChest()
	{
		WorldGame.Instance.StartCoroutine(this.EnableChest());
	}

	private IEnumerator EnableChest()
	{
		// This chest is registered as the current one before the fade begins.
		WorldGame.Instance.CurrentMagicChest = this;
		GameAudioManager.Instance.PlayTemporaryMusic("Musics/music_magic_chest", 1f);
		WorldGame.Instance.Cam.InputEnabled = false;
		WorldGame.Instance.HUD.gameObject.SetActive(false);
		UIRoot.Instance.FadeToBlack(AduroMagicChest.FADE_SPEED);
		yield return new WaitForSeconds(AduroMagicChest.FADE_SPEED);
		// DontMovePlayer suppresses the move for a single entry only, because it is reset to false
		// right after.
		if (!AduroMagicChest.DontMovePlayer)
		{
			WorldGame.Instance.PlayerTransform.position = this.PlayerExitPos.position;
			WorldGame.Instance.PlayerTransform.rotation = this.PlayerExitPos.rotation;
			WorldGame.Instance.Cam.Restore(0f, true);
		}
		AduroMagicChest.DontMovePlayer = false;
		// The chest camera is switched on only after the frame ends, while the screen is still
		// black.
		yield return new WaitForEndOfFrame();
		this.m_pCamera.SetActive(true);
		this.MagicChestEnabled = true;
		this.m_strLastPage = UIManager.Instance.ActivePageName;
		UIRoot.Instance.OpenPage("MagicChestHUD");
		UIRoot.Instance.FadeToTransparent(AduroMagicChest.FADE_SPEED);
		yield return new WaitForSeconds(AduroMagicChest.FADE_SPEED);
		yield break;
	}

	public void DisableMagicChest()
	{
		WorldGame.Instance.StartCoroutine(this.DisableChest());
	}

	private IEnumerator DisableChest()
	{
		GameAudioManager.Instance.StopTemporaryMusic();
		UIRoot.Instance.FadeToBlack(AduroMagicChest.FADE_SPEED);
		yield return new WaitForSeconds(AduroMagicChest.FADE_SPEED);
		WorldGame.Instance.HUD.gameObject.SetActive(true);
		UIManager.Instance.GoToPage("WorldHUD");
		// The world camera regains input only after the chest camera is off.
		this.m_pCamera.SetActive(false);
		WorldGame.Instance.Cam.InputEnabled = true;
		this.MagicChestEnabled = false;
		UIRoot.Instance.FadeToTransparent(AduroMagicChest.FADE_SPEED);
		yield return new WaitForSeconds(AduroMagicChest.FADE_SPEED);
		// Culling resumes only after the fade back to the world has finished.
		this.DontCull = false;
		yield break;
	}

	public LayerMask Mask;

	public bool MagicChestEnabled;

	public static bool Opening;

	public Transform PlayerExitPos;

	public static bool DontMovePlayer;

	[HideInInspector]
	public bool DontCull;

	private GameObject m_pAura;

	private GameObject m_pInnerAura;

	private GameObject m_pGfxModel;

	private Animation m_pAnim;

	private float m_fUpdateTimer;

	private GameObject m_pCamera;

	public static float ACTIVATE_DISTANCE = 5000f;

	public static float PARTICLES_DISTANCE = 900f;

	public static float FADE_SPEED = 0.8f;

	private string m_strLastPage;
}
