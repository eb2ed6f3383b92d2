using UnityEngine;

/// <summary>
/// Static service, holds all the different minion types.
/// </summary>
public class MinionPool : MonoBehaviour
{
    public enum MinionType { None, TypeA, TypeB, TypeC, TypeD }
    /// <summary>
    /// Shared instance of the pool
    /// </summary>
	public static MinionPool Instance = null;

	// Minion types
    /// <summary>
    /// Type A variant A prefab
    /// </summary>
	public GameObject typeALeft;
    /// <summary>
    /// Type A variant B prefab
    /// </summary>
	public GameObject typeARight;
	
    /// <summary>
    /// Type B variant A prefab
    /// </summary>
    public GameObject typeBLeft;
    /// <summary>
    /// Type B variant B prefab
    /// </summary>
    public GameObject typeBRight;

    /// <summary>
    /// Type C variant A prefab
    /// </summary>
    public GameObject typeCLeft;
    /// <summary>
    /// Type C variant B prefab
    /// </summary>
    public GameObject typeCRight;

    /// <summary>
    /// Type D variant A prefab
    /// </summary>
    public GameObject typeDLeft;
    /// <summary>
    /// Type D variant B prefab
    /// </summary>
    public GameObject typeDRight;

    public static int GetBehaviourID()
    {
        return 63860237;
    }

    void Awake()
	{
		Instance = this;
	}

	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
}
