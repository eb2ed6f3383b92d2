/*
 * A world chest that hides its model and aura by the player's squared distance every half second
 * and starts its chest sequence when a left click's ray hits its own collider.
 * EnableArtifactsChest fades to black, can move the player to PlayerExitPos, then switches to the
 * chest camera and HUD page. Open plays the open animation, hands the reward to the chest HUD and
 * closes once UIArtifactChestHUD.rewarding clears. DisableArtifactsChest fades back to the world.
 * The coroutines run on WorldGame.Instance, not on this object, and the static Opening and
 * DontMovePlayer flags are shared by every chest.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Stores information about the artifacts chest
/// </summary>
public class ArtifactsChest : MonoBehaviour
{
	public static int GetBehaviourID() {
		return 78772521;
	}
	
    public LayerMask Mask;

    /// <summary>
    /// Both limits are compared with squared distances, so 5000 is about 70.7 units and 30 * 30 is
    /// 30 units.
    /// </summary>
    public static float ACTIVATE_DISTANCE = 5000;
    public static float PARTICLES_DISTANCE = 30 * 30;

    public static float FADE_SPEED = 0.8f;

    public static bool Opening;

    public bool ChestEnabled;

    public Transform PlayerExitPos;
    /// <summary>
    /// One-shot flag: EnableChest reads it once and then resets it to false, so it skips the player
    /// move for one visit only.
    /// </summary>
    public static bool DontMovePlayer;

    [HideInInspector]
    public bool DontCull;

    // Components
    private GameObject m_pAura;
    private GameObject m_pInnerAura;
    private GameObject m_pGfxModel;
    private Animation m_pAnim;

    private float m_fUpdateTimer;

    private GameObject m_pCamera;

    private string m_strLastPage;

    private void Awake()
    {
        m_pAura = transform.Find("aura").gameObject;
        m_pInnerAura = transform.Find("treasure_chest_model/inner_aura").gameObject;
        m_pGfxModel = transform.Find("treasure_chest_model").gameObject;
        m_pAnim = m_pGfxModel.gameObject.GetComponent<Animation>();

        // Randomize updates
        m_fUpdateTimer = TimeManager.Instance.MasterSource.TotalTime + (Random.Range(0, 5) * 0.1f);

        m_pCamera = transform.Find("camera").gameObject;
        m_pCamera.SetActive(false);

        m_pInnerAura.SetActive(false);
    }

    public void EnableGFX()
    {
        m_pGfxModel.SetActive(true);
        m_pAura.SetActive(true);
    }

    public void Open()
    {
        AchievementsManager.Instance.AddStep("AncientChest", 1);
       
        WorldGame.Instance.StartCoroutine(OpenTask());
    }

    public void Close()
    {
        m_pAnim.clip = m_pAnim["ChestClose@"].clip;
        m_pAnim.Rewind();
        m_pAnim.Play();
    }

    IEnumerator OpenTask()
    {
        Opening = true;
        // Show inner aura
        m_pInnerAura.SetActive(false);
        // Turning the aura off before turning it on makes it go through activation again even if
        // it was already active.
        m_pInnerAura.SetActive(true);

        GameAudioManager.Instance.PlaySound("World/open_chest", false);
        GameAudioManager.Instance.PlaySound("World/treasure_big", false);

        // Play animation
        m_pAnim.clip = m_pAnim["ChestOpen@"].clip;
        m_pAnim.Rewind();
        m_pAnim.Play();

        // Wait until chest is open
        yield return new WaitForSeconds(0.26f);

        // Proceed with the reward
        WorldGame.Instance.ArtifactChestHUD.StartCoroutine(WorldGame.Instance.ArtifactChestHUD.ChestReward(transform.position));

        // Checked once per frame until the chest HUD clears its static flag; while it stays set,
        // the chest stays open and Opening stays true.
        while (UIArtifactChestHUD.rewarding)
        {
            yield return new WaitForEndOfFrame();
        }

        // Close chest
        Close();

        Opening = false;
    }

    void Update()
    {
		// While the chest sequence is active, culling and click handling are both skipped, so a
		// second click cannot start it again.
		if(this.ChestEnabled) {
			return;
		}
		
		if(!WorldGame.CanInteractWithChest()) {
			return;
		}
		
        // Calculate distance
        if (DontCull == false)
        {
            float currentTime = TimeManager.Instance.MasterSource.TotalTime;

            // Distance work runs at most every 0.5 seconds. For example, a squared distance of
            // 1000 shows the model but hides the aura, because 1000 is above 900 and below 5000.
            if (currentTime - m_fUpdateTimer > 0.5f)
            {
                m_fUpdateTimer = currentTime;
                float sqrDistance = Vector3.SqrMagnitude(WorldGame.Instance.PlayerTransform.position - transform.position);

                // Show / Hide this object from looking the distance check
                if (sqrDistance > ACTIVATE_DISTANCE)
                {
                    m_pGfxModel.SetActive(false);
                    // This return also skips the click check, but only on the frame that ran the
                    // distance check.
                    return;
                }
                else
                {
                    m_pGfxModel.SetActive(true);

                    // Calculate and update particles
                    if (sqrDistance > PARTICLES_DISTANCE)
                    {
                        m_pAura.SetActive(false);
                    }
                    else
                    {
                        m_pAura.SetActive(true);
                    }
                }
            }
        }

        // Check Input
        if (Input.GetMouseButtonDown(0) && TimeManager.Instance.MasterSource.IsPaused == false)
        {
            if (WorldGame.IsValidInput() == false)
            {
                return;
            }

            // Raycast
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            // Only colliders on the Mask layers within 8.5 units count. Every chest casts its own
            // ray, so the component check makes sure only the chest that was hit reacts.
            if (Physics.Raycast(ray, out hit, 8.5f, Mask))
            {
                ArtifactsChest chest = hit.collider.gameObject.GetComponent<ArtifactsChest>();
                if (chest != null && chest == this)
                {
                    EnableArtifactsChest();
                }
            }
        }
    }

    #region Chest state

    public void EnableArtifactsChest()
    {
        // Set before the coroutine starts, so Update stops on the next frame, before the fade
        // ends.
        ChestEnabled = true;

        WorldGame.Instance.StartCoroutine(EnableChest());
    }

    IEnumerator EnableChest()
    {
        WorldGame.Instance.CurrentArtifactsChest = this;

        // Audio
        GameAudioManager.Instance.FadeOutMusic(FADE_SPEED / 2);
        // The current music fades out over 0.4 seconds and the chest music is queued after that
        // same delay.
        GameAudioManager.Instance.PlayMusicDelayed("Musics/music_magic_chest", FADE_SPEED / 2, 1);

        // Disable controls
        WorldGame.Instance.Cam.InputEnabled = false;
        WorldGame.Instance.HUD.gameObject.SetActive(false);

        // Camera fade into black
        UIRoot.Instance.FadeToBlack(FADE_SPEED);

        // Wait fade
        yield return new WaitForSeconds(FADE_SPEED);

        // Move player
        if (DontMovePlayer == false)
        {
            // The player is moved while the screen is fully black, so the jump is not seen.
            WorldGame.Instance.PlayerTransform.position = PlayerExitPos.position;
            WorldGame.Instance.PlayerTransform.rotation = PlayerExitPos.rotation;

            WorldGame.Instance.Cam.Restore(0, true);
        }

        DontMovePlayer = false;

        // Waits one frame after the move and camera restore before the chest camera turns on.
        yield return new WaitForEndOfFrame();

        // Change to chest camera
        m_pCamera.SetActive(true);
        m_strLastPage = UIManager.Instance.ActivePageName;

        // Keep track of the new UI page
        UIRoot.Instance.OpenPage("ArtifactChestHUD");

        // Fade into chest camera
        UIRoot.Instance.FadeToTransparent(FADE_SPEED);

        yield return new WaitForSeconds(FADE_SPEED);
    }

    public void DisableArtifactsChest()
    {
        WorldGame.Instance.StartCoroutine(DisableChest());
    }

    IEnumerator DisableChest()
    {
        // Audio
        GameAudioManager.Instance.FadeOutMusic(FADE_SPEED);

        // This starts at the chest camera
        UIRoot.Instance.FadeToBlack(FADE_SPEED);

        // Wait for the camera to disappear
        yield return new WaitForSeconds(FADE_SPEED);

        // Restore the world
        WorldGame.Instance.HUD.gameObject.SetActive(true);
        // The world HUD is turned back on and its page is opened while the screen is still black.
        UIManager.Instance.GoToPage("WorldHUD");

        m_pCamera.SetActive(false);

        WorldGame.Instance.Cam.InputEnabled = true;

        // Wait for the camera to appear
        UIRoot.Instance.FadeToTransparent(FADE_SPEED);

        yield return new WaitForSeconds(FADE_SPEED);

        // Audio
        GameAudioManager.Instance.PlayOpenWorldMusic();

        // Disable chest
        ChestEnabled = false;
        DontCull = false;
    }

    #endregion
}
