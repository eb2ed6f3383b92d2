/*
 * Component whose only member returns a fixed behaviour identifier.
 */
using UnityEngine;

public class LookObject : MonoBehaviour
{
	public static int GetBehaviourID () {return -396346146;}
}
