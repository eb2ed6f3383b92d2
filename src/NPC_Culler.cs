/*
 * Hides gfxMdl while the player is farther away than visibleDistance and shows it otherwise,
 * checking only every 0.12 to 0.22 seconds.
 */
using UnityEngine;

public class NPC_Culler : MonoBehaviour
{
    public float visibleDistance = 75f;
    public GameObject gfxMdl;
    protected float nextUpdateTime;

    public static int GetBehaviourID()
    {
        return 1450306549;
    }

    private void OnEnable()
    {
        this.nextUpdateTime = TimeManager.Instance.MasterSource.TotalTime;
    }

    private void Update()
    {
        float totalTime = TimeManager.Instance.MasterSource.TotalTime;
        if (totalTime < this.nextUpdateTime)
            return;
        // The interval is 0.12 plus 0 to 5 steps of 0.02, so different cullers check at different
        // times rather than all together.
        this.nextUpdateTime = totalTime + 0.12f + 0.02f * UnityEngine.Random.Range(0, 6);
        Vector3 kToPlayer = WorldGame.Instance.PlayerTransform.position - this.transform.position;
        if (kToPlayer.magnitude > this.visibleDistance)
            this.gfxMdl.SetActive(false);
        else
            this.gfxMdl.SetActive(true);
    }
}
