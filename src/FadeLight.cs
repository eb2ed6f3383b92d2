/*
 * Fades a Light by lowering its intensity from StartIntensity toward zero at a constant rate over
 * Duration. The Light is cached on first enable, and each enable restarts the fade.
 */
using UnityEngine;


public class FadeLight : MonoBehaviour
{
    // -------------------------------------------------------
    public float     StartIntensity;
    public float     Duration;
    
    private Light   m_pLight;
    
    
    // -------------------------------------------------------
    public static int GetBehaviourID() {return -2107578588;}
    
    
    // -------------------------------------------------------
    private void OnEnable()
    {
        if (m_pLight==null)
            m_pLight = GetComponent<Light>();
        
        m_pLight.intensity  = StartIntensity;
    }
	
    // -------------------------------------------------------
    private void Update()
    {
        if (m_pLight.intensity>0.0f)
            m_pLight.intensity -= StartIntensity/Duration*TimeManager.deltaTime;
    }
}
