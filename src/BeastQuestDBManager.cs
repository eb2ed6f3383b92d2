using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// The game's save database: PlayerData per world, GlobalData, AchievementData, QuestStepData and the generic key/value data,
// kept in the SimpleSQL database. Rows are cached so that GameData.Save*Internal fills the very objects that are then written.
public class BeastQuestDBManager : DBManager
{
	private Dictionary<string, PlayerData> m_kPlayerData = new Dictionary<string, PlayerData>();
	private GlobalData m_kGlobalData = null;
	private Dictionary<string, GenericData> m_kGenericData = null;

	// "NANOOK" -> "Nanook": the key of a world's PlayerData row.
	private static string GetWorldKey(string strWorld)
	{
		string strLower = strWorld.ToLowerInvariant();
		// strWorld must be non-empty for Substring(0, 1). Only the first letter ends up upper
		// case.
		return strLower.Substring(0, 1).ToUpperInvariant() + strLower.Substring(1);
	}

	public PlayerData GetPlayerData()
	{
		return GetPlayerDataOfWorld(WorldGame.Instance.CurrentWorld.ToString());
	}

	public PlayerData GetPlayerDataOfWorld(string strWorld)
	{
		string strKey = GetWorldKey(strWorld);
		PlayerData kData;
		// Rows are cached per key, so every caller gets the same object that SavePlayerData later
		// writes.
		if (!m_kPlayerData.TryGetValue(strKey, out kData))
		{
			kData = Load<PlayerData>("World", strKey);
			// A missing row is logged, then inserted with only World set and cached like a loaded
			// one.
			if (kData == null)
			{
				Debug.LogError("PlayerData of world " + strKey + " not found in database!");
				kData = new PlayerData();
				kData.World = strKey;
				Insert(kData);
			}
			m_kPlayerData[strKey] = kData;
		}
		return kData;
	}

	public GlobalData GetGlobalData()
	{
		// While Load returns null, every call tries again.
		if (m_kGlobalData == null)
		{
			m_kGlobalData = Load<GlobalData>();
		}
		return m_kGlobalData;
	}

	public void SavePlayerData()
	{
		// GameData fills the cached object first, and that object is then saved.
		GameData.SavePlayerDataInternal();
		Save(GetPlayerData());
	}

	public void SaveGlobalData()
	{
		GameData.SaveGlobalDataInternal();
		Save(GetGlobalData());
	}

	public void SaveAchievementData(AchievementData kData)
	{
		Save(kData);
	}

	public void SaveQuestStepData(QuestStepData kData)
	{
		Save(kData);
	}

	private Dictionary<string, GenericData> GetGenericRows()
	{
		if (m_kGenericData == null)
		{
			m_kGenericData = new Dictionary<string, GenericData>();
			// Loaded once, on first access. If two rows share a Name, the later one wins.
			List<GenericData> pRows = m_pDatabase.Query<GenericData>("SELECT * FROM GenericData");
			for (int i = 0; i < pRows.Count; i++)
			{
				m_kGenericData[pRows[i].Name] = pRows[i];
			}
		}
		return m_kGenericData;
	}

	public string GetGenericData(string strKey, object kDefaultValue)
	{
		GenericData kRow;
		if (GetGenericRows().TryGetValue(strKey, out kRow))
		{
			return kRow.Value;
		}
		// kDefaultValue must be non-null, since it is turned into a string.
		return kDefaultValue.ToString();
	}

	public bool HasGenericData(string strKey)
	{
		return GetGenericRows().ContainsKey(strKey);
	}

	public void SetGenericData(string strKey, string strValue)
	{
		GenericData kRow;
		if (GetGenericRows().TryGetValue(strKey, out kRow))
		{
			// An unchanged value writes nothing.
			if (kRow.Value == strValue)
			{
				return;
			}
			kRow.Value = strValue;
			Save(kRow);
		}
		else
		{
			kRow = new GenericData();
			kRow.Name = strKey;
			kRow.Value = strValue;
			Insert(kRow);
			// m_kGenericData is non-null here because GetGenericRows has just filled it.
			m_kGenericData[strKey] = kRow;
		}
	}

	public void DeleteAllGenericData()
	{
		m_pDatabase.Execute("DELETE FROM GenericData");
		// Nulled so that the next access queries the table again.
		m_kGenericData = null;
	}

	// Wipes every saved row (the database is made anew from the shipped one) and reloads the fresh game state.
	public void ClearData()
	{
		ClearDatabase();
		// Caches are emptied before GameData.Load so it reads the new rows, not stale cached
		// objects.
		m_kPlayerData.Clear();
		m_kGlobalData = null;
		m_kGenericData = null;
		GameData.Load();
		if (AchievementsManager.Instance != null)
		{
			AchievementsManager.Instance.LoadAchievements();
		}
	}

	// Cloud save: the committed working database (<persistentDataPath>/<databaseFile name, else "database">.db) is copied to the
	// "CloudSave" folder of persistentDataPath.
	public void SaveToCloud()
	{
		// Committing first puts pending writes into the file before it is copied; an existing copy
		// is overwritten.
		Commit();
		string strName = (string.IsNullOrEmpty(m_pDatabase.databaseFile.name) ? "database" : m_pDatabase.databaseFile.name) + ".db";
		string strCloud = Path.Combine(Application.persistentDataPath, "CloudSave");
		Directory.CreateDirectory(strCloud);
		File.Copy(Path.Combine(Application.persistentDataPath, strName), Path.Combine(strCloud, strName), true);
	}
}
