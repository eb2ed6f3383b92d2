using System;
using System.Collections.Generic;
using UnityEngine;

// The master data, read from the database of the SimpleSQLManager on the same object ("DataLoader"):
// config values (table ConfigData) and the in-app catalogue (table InappData).
public class BeastQuestDataLoader : Manager<BeastQuestDataLoader>
{
	public enum CurrencyType
	{
		CASH,
		GEMS
	}

	// Row of the config values table.
	public class ConfigData
	{
		[SimpleSQL.PrimaryKey]
		public string Name { get; set; }
		public float Value { get; set; }
	}

	// Row of the in-app catalogue: a store product, its price (money or gems) and what it gives.
	public class InappData
	{
		[SimpleSQL.PrimaryKey]
		public string ProductKey { get; set; }
		public float price { get; set; }
		public int quantity { get; set; }
		public int gems { get; set; }
		public int coins { get; set; }
		public int potions { get; set; }
		public bool bestValue { get; set; }
		public CurrencyType currencyType { get; set; }
	}

	public static bool DataLoaded = false;

	public static BeastQuestDataLoader Instance { get { return Manager<BeastQuestDataLoader>.Get(); } }

	private Dictionary<string, float> m_kConfig;
	private Dictionary<string, InappData> m_kInapps;

	private new void Awake()
	{
		base.Awake();
		DontDestroyOnLoad(gameObject);
	}

	private void Start()
	{
		LoadData();
	}

	private void LoadData()
	{
		if (m_kConfig != null)
		{
			return;
		}
		SimpleSQL.SimpleSQLManager pDatabase = GetComponent<SimpleSQL.SimpleSQLManager>();
		m_kConfig = new Dictionary<string, float>();
		foreach (ConfigData kRow in pDatabase.Query<ConfigData>("SELECT * FROM ConfigData"))
		{
			m_kConfig[kRow.Name] = kRow.Value;
		}
		m_kInapps = new Dictionary<string, InappData>();
		foreach (InappData kRow in pDatabase.Query<InappData>("SELECT * FROM InappData"))
		{
			m_kInapps[kRow.ProductKey] = kRow;
		}
		DataLoaded = true;
	}

	public float GetConfigValue(string strKey)
	{
		LoadData();
		float fValue;
		if (!m_kConfig.TryGetValue(strKey, out fValue))
		{
			Debug.LogError("Config value " + strKey + " not found!");
		}
		return fValue;
	}

	public InappData GetInappData(string strProductKey)
	{
		LoadData();
		InappData kData;
		if (!m_kInapps.TryGetValue(strProductKey, out kData))
		{
			Debug.LogError("In-app product " + strProductKey + " not found!");
		}
		return kData;
	}

	public static int GetBundleVersion(string strLevelName)
	{
		return (int)Instance.GetConfigValue("BundleVersion_" + strLevelName);
	}
}
