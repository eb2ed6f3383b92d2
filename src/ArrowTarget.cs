/*
 * Reacts to arrows and explosions entering its trigger: the first counted hit sets a flag, sends
 * OnHit messages to its own object, notifies the bow challenge manager when one exists and can
 * destroy the target and the arrow. Start takes the parent of a camera found among the children,
 * hides it, and ShowCamera later flies that rig toward an end point. While the camera is active,
 * destroying the target waits until the camera coroutine turns it off. The hit flag is cleared on
 * every enable, so a target counts one hit per activation.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ArrowTarget : MonoBehaviour
{
    public bool DestroyOnHit;
    public bool DestroyArrow;
    public bool OnlyExplosiveArrow;
    public bool UsedInBowChallenge; 
    [System.NonSerialized]
    public bool IfNotExplosiveDestroy = false;
    public static int GetBehaviourID() { return 1566210907; }
	bool hit;

    /// <summary>
    /// Write-only: other code can set or clear the hit flag but cannot read it.
    /// </summary>
    public bool Hit
    {
        set { hit = value; }
    }

    void OnEnable()
    {
        hit = false;
    }

    GameObject m_pCam;
    Arrow m_pArrow;

	void Start () 
	{
        Camera pCam = GameUtils.FindComponentInChildren<Camera>(gameObject);

        if (pCam != null)
        {
            // The camera's parent is kept so the whole rig is toggled and moved together.
            m_pCam = pCam.gameObject.transform.parent.gameObject;
            m_pCam.SetActive(false);
        }
        if (name.Contains("Barrel"))
            IfNotExplosiveDestroy = true;
    }

    void OnTriggerEnter(Collider kCollider)
    {
        if (hit)
            return;

        //Do as first, avoids arrow count
        if (kCollider.name.Contains("Explosion"))
        {
            // Explosions count as explosive hits even on targets that need explosive arrows.
            DestroyTarget(true);
            return;
        }

        if (!kCollider.name.Contains("Arrow"))
            return;
         Arrow pArrow = kCollider.gameObject.GetComponent<Arrow>();

        // An unused ordinary arrow sticks to child 0 and the target stays unhit, so a later
        // explosive arrow can still count.
        if (!UsedInBowChallenge && pArrow != null && !pArrow.Used && OnlyExplosiveArrow && pArrow.ArrowType != Arrow.ArrowTypes.Explosive && IfNotExplosiveDestroy  )
        {
            pArrow.OnImpact(gameObject.transform.GetChild(0).gameObject);
            return;
 

        }

        // Other explosive-only targets ignore ordinary arrows completely, leaving m_pArrow
        // unchanged.
        if (OnlyExplosiveArrow && pArrow != null && pArrow.ArrowType != Arrow.ArrowTypes.Explosive)
            return;
        // Stored before the null and Used checks; ShowCamWithPos reads it to decide whether to
        // show the arrow notice.
        m_pArrow = pArrow;
        if (pArrow == null)
            return;

        if (pArrow.Used)
            return;

        pArrow.OnImpact(gameObject);

        // Explosive arrows are never destroyed here.
        if (DestroyArrow && pArrow.ArrowType != Arrow.ArrowTypes.Explosive)
        {
            Destroy(pArrow.gameObject);
        }

        DestroyTarget(pArrow.ArrowType == Arrow.ArrowTypes.Explosive);
    }

    void DestroyTarget(bool explosiveArrow = false)
    {
        hit = true;
        if (m_pCam != null && m_pCam.activeSelf)
        {
            WorldGame.Instance.GenericHUD.ShowArrowNotice(false);
        }
        if(explosiveArrow)
            gameObject.SendMessage("OnHitWithExplosiveArrow",SendMessageOptions.DontRequireReceiver);
        gameObject.SendMessage("OnHit", SendMessageOptions.DontRequireReceiver);
        if (BowChallengesManager.Instance != null)
            BowChallengesManager.Instance.NotifyTargetHit(gameObject.name);
        // With the camera showing, destruction is left to the end of ShowCamWithPos.
        if (DestroyOnHit && (m_pCam == null || !m_pCam.activeSelf))
            Destroy(gameObject);
        WorldGame.Instance.ElennaNPC.ShowDistanceShot(transform.position);
    }

    public static void Deflect(Collider kCollider)
    {
        // Assumes the collider carries both a Rigidbody and an Arrow; trails on inactive children
        // are disabled too.
        kCollider.GetComponent<Rigidbody>().useGravity = true;

        kCollider.gameObject.GetComponent<Arrow>().enabled = false;
        var renderers = kCollider.gameObject.GetComponentsInChildren<TrailRenderer>(true);
        foreach (var t in renderers) {
            t.enabled = false;
        }
    }

    public void ShowCamera(Vector3 kPosStart, Vector3 kPosEnd, float fWaitTimeAfter, Quaternion kLook)
    {
        if (m_pCam == null)
            return;
        // Does nothing when Start found no camera.
        StartCoroutine(ShowCamWithPos(kPosStart, kPosEnd, fWaitTimeAfter, kLook));
    }

    //delayed because the arrow first has to impact with the object
    IEnumerator ShowCamWithPos(Vector3 kPosStart, Vector3 kPosEnd, float fWaitTimeAfter, Quaternion kLook)
    {
        m_pCam.SetActive(true);
        m_pCam.transform.position = kPosStart;
        m_pCam.transform.rotation = kLook;
        WorldGame.Instance.BowHUD.gameObject.SetActive(false);
        // Check if its moving one
        MovingTarget pMoving = m_pCam.transform.parent.GetComponentInParent<MovingTarget>();
        if(pMoving == null)
        {
            // A static target lerps 1.3×deltaTime of the remaining gap each frame until within 0.5
            // units; at 10 units and deltaTime 0.02 the first step is 0.26.
            while (Vector3.Distance(m_pCam.transform.position, kPosEnd) > 0.5f)
            {
                m_pCam.transform.position = Vector3.Lerp(m_pCam.transform.position, kPosEnd, TimeManager.deltaTime * 1.3f);
                yield return new WaitForEndOfFrame();
            }
        }
        else
            yield return new WaitForSeconds(0.5f);
        yield return new WaitForSeconds(0.5f);

        if(m_pArrow != null && m_pArrow.Used)
        {
            WorldGame.Instance.GenericHUD.ShowArrowNotice(true);
        }

        yield return new WaitForSeconds(fWaitTimeAfter);
        WorldGame.Instance.BowHUD.gameObject.SetActive(true);
        m_pCam.SetActive(false);
        // Completes a destruction that DestroyTarget postponed because the camera was active.
        if (hit && DestroyOnHit)
            Destroy(gameObject);
    }
    
}
