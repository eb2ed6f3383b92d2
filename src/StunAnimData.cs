using UnityEngine;

// The clip a character plays while stunned; a special stun keeps the beast in its own stun until its logic ends it.
public class StunAnimData : ScriptableObject
{
	public string stunAnimName = "Stunned";
	public float stunAnimSpeed = 1f;
	public bool specialStun;
}
