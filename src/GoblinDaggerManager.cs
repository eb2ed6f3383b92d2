/*
 * Holds inspector references to two dagger pairs and returns a fixed behaviour identifier.
 */
using UnityEngine;



public class GoblinDaggerManager : MonoBehaviour
{
    
    public GameObject leftDagger;
    public GameObject rightDagger;
    public GameObject leftDaggerToHide;
    public GameObject rightDaggerToHide;
	public static int GetBehaviourID() { return -405828700; }
 
}
