/*
 * Copies Target's world position and rotation onto Replacement, with a warning log, at each
 * lifecycle event whose flag is set.
 */
using UnityEngine;

public class ReplaceTrasform : MonoBehaviour
{
	public bool OnEnable_, OnDisable_, OnStart_, OnAwake_;
	public Transform Target;
	public Transform Replacement;

	public static int GetBehaviourID() 
	{
		return 1071540979;
	}

	private void Awake()
	{
		if (OnAwake_) ReplaceTrans();
	}

	private void Start()
	{
		if (OnStart_) ReplaceTrans();
	}

	private void OnEnable()
	{
		if (OnEnable_) ReplaceTrans();
	}

	private void OnDisable()
	{
		if (OnDisable_) ReplaceTrans();
	}

	private void ReplaceTrans()
	{
		Debug.LogWarning("replaced");
		// Target and Replacement must both be assigned whenever a flagged event fires.
		Replacement.position = Target.position;
		Replacement.rotation = Target.rotation;
	}
}
