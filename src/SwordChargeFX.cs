/*
 * Manages three sword charge effects. One frame after Start they are hidden, reparented under
 * SwordController, offset and cleared. After that, each SwordChargeLv method shows one level with
 * its sound, and DisableSwordChargeFX hides all three.
 */
using UnityEngine;
using System.Collections;

public class SwordChargeFX : MonoBehaviour
{
    public Transform SwordController;
    public GameObject FX_PowerAttackLv1;
    public GameObject FX_PowerAttackLv2;
    public GameObject FX_PowerAttackLv3;

    public static int GetBehaviourID()
    {
        return 1364848738;
    }

	
    void Start () {
       // The coroutine is started on WorldGame rather than on this component, so the setup does
       // not stop with this object.
       WorldGame.Instance.StartCoroutine( InitFx() );
    }

    void ClearSwordFx()
    {
        ParticleSystem kParticles = FX_PowerAttackLv1.GetComponent<ParticleSystem>();
        kParticles.Stop();
        kParticles.Clear();

        kParticles = FX_PowerAttackLv2.GetComponent<ParticleSystem>();
        kParticles.Stop();
        kParticles.Clear();

        kParticles = FX_PowerAttackLv3.GetComponent<ParticleSystem>();
        kParticles.Stop();
        kParticles.Clear();
    }

    IEnumerator InitFx()
    {
        yield return new WaitForEndOfFrame();

        DisableSwordChargeFX();
        
        FX_PowerAttackLv1.transform.parent = SwordController;
        FX_PowerAttackLv2.transform.parent = SwordController;
        FX_PowerAttackLv3.transform.parent = SwordController;

        // The offset is 0.3 units along Lv1's world up direction, taken after reparenting, and is
        // then used as the local position of all three effects.
        Vector3 vPos = FX_PowerAttackLv1.transform.up * 0.3f;
        FX_PowerAttackLv1.transform.localPosition = vPos;
        FX_PowerAttackLv2.transform.localPosition = vPos;
        FX_PowerAttackLv3.transform.localPosition = vPos;


        // Stop and Clear remove particles that were already emitted, so nothing from before the
        // move stays visible.
        ClearSwordFx();
    }

    /// <summary>
    /// Showing one level does not hide the others, and only DisableSwordChargeFX turns them all off
    /// together.
    /// </summary>
    void SwordChargeLv1() {
        GameAudioManager.Instance.PlaySound( "special_1", 0.6f );
        FX_PowerAttackLv1.SetActive(true);
    }

    void SwordChargeLv2() {
        GameAudioManager.Instance.PlaySound( "special_2", 0.6f );
        FX_PowerAttackLv2.SetActive(true);
    }

    void SwordChargeLv3() {
        GameAudioManager.Instance.PlaySound( "special_3", 0.6f );
        FX_PowerAttackLv3.SetActive(true);
    }

    void DisableSwordChargeFX() {
        FX_PowerAttackLv1.SetActive(false);
        FX_PowerAttackLv2.SetActive(false);
        FX_PowerAttackLv3.SetActive(false);
    }
}
