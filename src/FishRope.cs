/*
 * Only holds a LineRenderer reference; the class has no behaviour.
 */
using UnityEngine;
using KGFUtils;

public class FishRope : MonoBehaviour
{
	public LineRenderer Line;

	public static int GetBehaviourID() { return 1080128960; }
}
