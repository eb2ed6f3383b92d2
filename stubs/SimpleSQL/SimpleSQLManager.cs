// Stand-in for SimpleSQL.SimpleSQLManager (SimpleSQL, Unity Asset Store SQLite wrapper): hands the work to sqlite-net-pcl on a working database file in Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SQLite;
using SQLitePCL;
using UnityEngine;

namespace SimpleSQL
{
	// The working database is <persistentDataPath>/<databaseFile.name>.db. When that file is absent it is made by running
	// the shipped databaseFile, a text asset holding the SQL script of the database (src/Data). The connection opens on first use.
	public class SimpleSQLManager : MonoBehaviour
	{
		public TextAsset databaseFile;

		private SQLiteConnection m_pConnection;

		private string WorkingPath
		{
			get { return Path.Combine(Application.persistentDataPath, databaseFile.name + ".db"); }
		}

		private SQLiteConnection Connection
		{
			get
			{
				if (m_pConnection == null)
				{
					Open(File.Exists(WorkingPath) ? null : databaseFile.text);
				}
				return m_pConnection;
			}
		}

		private void Open(string strScript)
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			m_pConnection = new SQLiteConnection(WorkingPath);
			if (strScript == null)
			{
				return;
			}
			if (raw.sqlite3_exec(m_pConnection.Handle, strScript.TrimStart('\uFEFF')) != raw.SQLITE_OK)
			{
				string strError = raw.sqlite3_errmsg(m_pConnection.Handle).utf8_to_string();
				Close();
				File.Delete(WorkingPath);
				throw SQLiteException.New(SQLite3.Result.Error, "SimpleSQL: the database script failed: " + strError);
			}
		}

		public List<T> Query<T>(string query, params object[] args) where T : new()
		{
			return Connection.Query<T>(query, args);
		}

		public int Execute(string query, params object[] args)
		{
			return Connection.Execute(query, args);
		}

		public int Insert(object obj)
		{
			return Connection.Insert(obj);
		}

		// Writes every mapped column of the row whose [SimpleSQL.PrimaryKey] column matches obj's.
		public int UpdateTable(object obj)
		{
			TableMapping pMap = Connection.GetMapping(obj.GetType());
			TableMapping.Column pKey = null;
			foreach (TableMapping.Column pColumn in pMap.Columns)
			{
				if (pColumn.PropertyInfo != null && pColumn.PropertyInfo.IsDefined(typeof(PrimaryKeyAttribute), true))
				{
					pKey = pColumn;
				}
			}
			if (pKey == null)
			{
				throw new NotSupportedException("Cannot update " + pMap.TableName + ": it has no PK");
			}
			List<string> pSets = new List<string>();
			List<object> pValues = new List<object>();
			foreach (TableMapping.Column pColumn in pMap.Columns)
			{
				if (pColumn != pKey)
				{
					pSets.Add("\"" + pColumn.Name + "\" = ?");
					pValues.Add(pColumn.GetValue(obj));
				}
			}
			pValues.Add(pKey.GetValue(obj));
			return Connection.Execute("UPDATE \"" + pMap.TableName + "\" SET " + string.Join(", ", pSets) + " WHERE \"" + pKey.Name + "\" = ?", pValues.ToArray());
		}

		public void BeginTransaction()
		{
			Connection.BeginTransaction();
		}

		public void Commit()
		{
			Connection.Commit();
		}

		public void Close()
		{
			if (m_pConnection != null)
			{
				m_pConnection.Close();
				m_pConnection = null;
			}
		}

		// Makes the working database anew from bytes (the SQL script, UTF-8).
		public void InitializeNewData(byte[] bytes)
		{
			Close();
			File.Delete(WorkingPath);
			Open(Encoding.UTF8.GetString(bytes));
		}

		void OnDestroy()
		{
			Close();
		}
	}
}
