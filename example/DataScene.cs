using System;
using System.IO;
using UnityEngine;

namespace BeastQuest.Example
{
	// The persistent "DataLoader" object (kept by DontDestroyOnLoad): the database (SimpleSQLManager over the shipped
	// Data/BeastQuest.sql), the master data (BeastQuestDataLoader) and the world loader (WorldLoader). Every scene
	// builder calls Ensure first, so whichever scene loads first makes it.
	public static class DataScene
	{
		public static TextAsset s_database;

		// The shipped database as the TextAsset named "BeastQuest" (the working db is <persistentDataPath>/BeastQuest.db).
		public static TextAsset Database
		{
			get
			{
				if (s_database == null)
				{
					s_database = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "BeastQuest.sql")));
					s_database.name = "BeastQuest";
				}
				return s_database;
			}
		}

		public static GameObject Ensure()
		{
			GameObject go = GameObject.Find("DataLoader");
			if (go != null)
			{
				return go;
			}
			go = new GameObject("DataLoader");
			go.AddComponent<SimpleSQL.SimpleSQLManager>().databaseFile = Database;
			go.AddComponent<BeastQuestDataLoader>();
			go.AddComponent<WorldLoader>();
			UnityEngine.Object.DontDestroyOnLoad(go);
			return go;
		}
	}
}
