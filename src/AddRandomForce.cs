/*
 * Moves this object for Duration seconds after each enable, along a per-axis offset drawn once in
 * OnEnable, then turns itself off. Because the seed is the instance ID, each object draws the same
 * offsets every time it is enabled.
 */
using UnityEngine;

public class AddRandomForce : MonoBehaviour
{
    public float Duration;
    public float Force_X;
    public float Force_Y;
    public float Force_Z;
    private float m_fForceX;
    private float m_fForceY;
    private float m_fForceZ;
    private float m_fTimer;

    public static int GetBehaviourID()
    {
        return 202635452;
    }

    private void OnEnable()
    {
        this.m_fTimer = Time.time;
        UnityEngine.Random.seed = this.GetInstanceID();
        // Each axis draws between its setting and double that setting; for example, a Force_X of 2
        // gives 2 to 4.
        this.m_fForceX = UnityEngine.Random.Range(this.Force_X, this.Force_X * 2f);
        this.m_fForceY = UnityEngine.Random.Range(this.Force_Y, this.Force_Y * 2f);
        this.m_fForceZ = UnityEngine.Random.Range(this.Force_Z, this.Force_Z * 2f);
    }

    private void Update()
    {
        if ((double)Time.time - (double)this.m_fTimer > (double)this.Duration)
        {
            this.enabled = false;
        }
        else
        {
            Vector3 force = new Vector3(this.m_fForceX, this.m_fForceY, this.m_fForceZ);
            this.transform.position = Vector3.Lerp(this.transform.position, this.transform.position + force, this.Duration * Time.deltaTime);
        }
    }
}
