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
        if ((double)totalTime < (double)this.nextUpdateTime)
            return;
        this.nextUpdateTime = totalTime + 0.12f + 0.02f * (float)UnityEngine.Random.Range(0, 6);
        Vector3 vector3 = WorldGame.Instance.PlayerTransform.position - this.transform.position;
        if ((double)vector3.magnitude > (double)this.visibleDistance)
            this.gfxMdl.SetActive(false);
        else
            this.gfxMdl.SetActive(true);
    }
}
