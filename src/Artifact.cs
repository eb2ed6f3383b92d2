using System;
using System.Collections.Generic;
using UnityEngine;

// An artifact (rune, emblem, amulet): its level (0 = not owned) and, per level, its three values (chance, amounts...).
[Serializable]
public class Artifact
{
	public enum ArtifactTypes
	{
		None,
		RuneOfFire,
		RuneOfIce,
		RuneOfLeech,
		RuneOfTheFencer,
		RuneOfTheFighter,
		EmblemOfHealing,
		EmblemOfNanook,
		EmblemOfSepron,
		EmblemOfTheCastle,
		EmblemOfTheOak,
		EmblemOfTheWall,
		EmblemOfTheWolf,
		AmuletOfLife,
		AmuletOfIron
	}

	public ArtifactTypes Type;
	public int ArtifactLevel;
	public int ArtifactMaxLevel = 3;
	// value1, value2, value3 of each level (x, y, z), level 1 first
	public List<Vector3> LevelValues = new List<Vector3>();

	[NonSerialized]
	public ArtifactBehaviour Behaviour;

	protected Vector3 CurrentValues()
	{
		int iIdx = Mathf.Clamp(ArtifactLevel - 1, 0, LevelValues.Count - 1);
		return LevelValues.Count > 0 ? LevelValues[iIdx] : Vector3.zero;
	}

	public int GetValue1() { return (int)CurrentValues().x; }
	public float GetValue2() { return CurrentValues().y; }
	public float GetValue3() { return CurrentValues().z; }
}
