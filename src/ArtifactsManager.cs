using System.Collections.Generic;
using UnityEngine;

// The artifacts (on the GameManagers object): their per-level values (the inspector's list, else the defaults below),
// the levels owned (saved in the generic data as "Artifact_<type>"), drops from tapped items once artifacts are
// enabled (generic data "ArtifactsEnabled"), and the behaviours of the artifacts owned, switched on by RefreshArtifacts.
public class ArtifactsManager : Manager<ArtifactsManager>
{
	public static ArtifactsManager Instance { get { return Manager<ArtifactsManager>.Get(); } }

	public List<Artifact> Artifacts = new List<Artifact>();

	void Start()
	{
		foreach (Artifact.ArtifactTypes eType in System.Enum.GetValues(typeof(Artifact.ArtifactTypes)))
		{
			if (eType == Artifact.ArtifactTypes.None)
			{
				continue;
			}
			Artifact pArtifact = Find(eType);
			if (pArtifact == null)
			{
				pArtifact = new Artifact();
				pArtifact.Type = eType;
				Artifacts.Add(pArtifact);
			}
			if (pArtifact.LevelValues.Count == 0)
			{
				FillDefaultValues(pArtifact);
			}
			pArtifact.ArtifactLevel = int.Parse(DataManager.GetGenericData("Artifact_" + eType, 0));
		}
	}

	protected Artifact Find(Artifact.ArtifactTypes eType)
	{
		for (int i = 0; i < Artifacts.Count; i++)
		{
			if (Artifacts[i].Type == eType)
			{
				return Artifacts[i];
			}
		}
		return null;
	}

	// value1 = chance % (or the amount for the emblems of health and shield), value2..value3 = amount range.
	protected static void FillDefaultValues(Artifact pArtifact)
	{
		for (int iLevel = 1; iLevel <= pArtifact.ArtifactMaxLevel; iLevel++)
		{
			Vector3 kValues = new Vector3(5f + 5f * iLevel, 3f * iLevel, 6f * iLevel);
			switch (pArtifact.Type)
			{
				case Artifact.ArtifactTypes.EmblemOfTheCastle:
				case Artifact.ArtifactTypes.AmuletOfLife:
					kValues = new Vector3(20f * iLevel, 0f, 0f);
					break;
				case Artifact.ArtifactTypes.EmblemOfNanook:
				case Artifact.ArtifactTypes.EmblemOfSepron:
				case Artifact.ArtifactTypes.AmuletOfIron:
					kValues = new Vector3(iLevel, 0f, 0f);
					break;
				case Artifact.ArtifactTypes.EmblemOfTheWolf:
					kValues = new Vector3(5f + 5f * iLevel, 0f, 0.03f * iLevel);
					break;
			}
			pArtifact.LevelValues.Add(kValues);
		}
	}

	public Artifact GetArtifact(Artifact.ArtifactTypes eType)
	{
		Artifact pArtifact = Find(eType);
		if (pArtifact == null)
		{
			pArtifact = new Artifact();
			pArtifact.Type = eType;
			Artifacts.Add(pArtifact);
		}
		return pArtifact;
	}

	public void EnableArtifacts()
	{
		DataManager.SetGenericData("ArtifactsEnabled", true);
	}

	// A tapped item gave an artifact: one not yet at its top level goes up a level (None when artifacts are not enabled yet or all are at the top).
	public Artifact.ArtifactTypes DropArtifactTapping()
	{
		if (!bool.Parse(DataManager.GetGenericData("ArtifactsEnabled", false)))
		{
			return Artifact.ArtifactTypes.None;
		}
		List<Artifact> pCandidates = new List<Artifact>();
		for (int i = 0; i < Artifacts.Count; i++)
		{
			if (Artifacts[i].Type != Artifact.ArtifactTypes.None && Artifacts[i].ArtifactLevel < Artifacts[i].ArtifactMaxLevel)
			{
				pCandidates.Add(Artifacts[i]);
			}
		}
		if (pCandidates.Count == 0)
		{
			return Artifact.ArtifactTypes.None;
		}
		Artifact pArtifact = pCandidates[Random.Range(0, pCandidates.Count)];
		pArtifact.ArtifactLevel++;
		DataManager.SetGenericData("Artifact_" + pArtifact.Type, pArtifact.ArtifactLevel);
		DataManager.SavePlayerData();
		RefreshArtifacts();
		return pArtifact.Type;
	}

	protected static ArtifactBehaviour CreateBehaviour(Artifact.ArtifactTypes eType)
	{
		switch (eType)
		{
			case Artifact.ArtifactTypes.RuneOfFire: return new RuneOfFire();
			case Artifact.ArtifactTypes.RuneOfIce: return new RuneOfIce();
			case Artifact.ArtifactTypes.RuneOfLeech: return new RuneOfLeech();
			case Artifact.ArtifactTypes.RuneOfTheFencer: return new RuneOfTheFencer();
			case Artifact.ArtifactTypes.RuneOfTheFighter: return new RuneOfTheFighter();
			case Artifact.ArtifactTypes.EmblemOfHealing: return new EmblemOfHealing();
			case Artifact.ArtifactTypes.EmblemOfNanook: return new EmblemOfNanook();
			case Artifact.ArtifactTypes.EmblemOfSepron: return new EmblemOfSepron();
			case Artifact.ArtifactTypes.EmblemOfTheCastle: return new EmblemOfTheCastle();
			case Artifact.ArtifactTypes.EmblemOfTheOak: return new EmblemOfTheOak();
			case Artifact.ArtifactTypes.EmblemOfTheWall: return new EmblemOfTheWall();
			case Artifact.ArtifactTypes.EmblemOfTheWolf: return new EmblemOfTheWolf();
		}
		return null;
	}

	// Switches on the behaviour of every artifact owned, off the others.
	public void RefreshArtifacts()
	{
		for (int i = 0; i < Artifacts.Count; i++)
		{
			Artifact pArtifact = Artifacts[i];
			bool bOwned = pArtifact.ArtifactLevel > 0;
			if (pArtifact.Type == Artifact.ArtifactTypes.AmuletOfIron)
			{
				AmuletOfIron.EnabledAbility = bOwned;
				AmuletOfIron.value1 = pArtifact.GetValue1();
				continue;
			}
			if (pArtifact.Behaviour == null)
			{
				pArtifact.Behaviour = CreateBehaviour(pArtifact.Type);
				if (pArtifact.Behaviour == null)
				{
					continue;
				}
				pArtifact.Behaviour.Artifact = pArtifact;
			}
			if (bOwned)
			{
				pArtifact.Behaviour.EnableArtifactBehaviour();
			}
			else
			{
				pArtifact.Behaviour.DisableArtifactBehaviour();
			}
		}
	}
}
