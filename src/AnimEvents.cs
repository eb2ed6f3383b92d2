/*
 * Gives an animated falling palm its impact effects: AddPalmFallPuff starts a short downward
 * camera shake and spawns five FX_PalmFall copies spread along FallPosition's up axis.
 */
using UnityEngine;

public class AnimEvents : MonoBehaviour
{
    public Transform FallPosition;
    public GameObject FX_PalmFall;

    public static int GetBehaviourID()
    {
        return 1999086958;
    }

    public void AddPalmFallPuff()
    {
        CameraManager.Instance.StartShake(CameraManager.ShakeTypes.MoreDown, 0.05f, 0.1f, 0.1f, 0.1f, true, true);
        Destroy(Instantiate(FX_PalmFall, this.FallPosition.position, Quaternion.identity), 4f);
        // Offsets are -1, -0.5, 0, 0.5 and 1 units along FallPosition.up. With FallPosition at
        // (0,2,0) and up (0,1,0), the puffs sit at y = 1 to 3. Each copy is destroyed after 4
        // seconds.
        Destroy(Instantiate(FX_PalmFall, this.FallPosition.position + this.FallPosition.up * -0.5f, Quaternion.identity), 4f);
        Destroy(Instantiate(FX_PalmFall, this.FallPosition.position + this.FallPosition.up * 0.5f, Quaternion.identity), 4f);
        Destroy(Instantiate(FX_PalmFall, this.FallPosition.position + this.FallPosition.up * 1f, Quaternion.identity), 4f);
        Destroy(Instantiate(FX_PalmFall, this.FallPosition.position + this.FallPosition.up * -1f, Quaternion.identity), 4f);
    }
}
