/*
 * Base component for storing game data through a SimpleSQL database manager, where each table name
 * is taken from the generic type's name. Awake stores the scene's manager in a static field, which
 * the load, insert, update and clear helpers then use. WaitForCommit opens a transaction that
 * Commit closes, and Commit also runs on pause and quit. ClearDatabase works without an instance
 * and rebuilds the database from the DataLoader's file bytes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;


public class DBManager : MonoBehaviour
{   
    public static int GetBehaviourID()
    {
        return 512813194;
    }

    static protected SimpleSQL.SimpleSQLManager	m_pDatabase = null;

protected void Awake()
    {
        // The field is static, so every instance's Awake reassigns the same shared reference, and
        // a helper called before any Awake finds it null.
        m_pDatabase	= FindObjectOfType<SimpleSQL.SimpleSQLManager>();
    }
    
    protected void InsertDefault<TABLE>() { 
        // ToString on a type gives its full name including any namespace, so the table must be
        // named exactly that.
        string strTableName = typeof(TABLE).ToString();
        m_pDatabase.Execute("INSERT INTO " + strTableName + " DEFAULT VALUES");
    }
    
    protected void Insert(object kData)
    {
        m_pDatabase.Insert(kData);
    }
	
    public TABLE InsertOnce<TABLE>(string strKeyName, string strKeyValue, TABLE kObject) where TABLE : new()
    {
        // Looks up the key first: an existing row is returned instead of kObject, and kObject is
        // inserted and returned as given only when no row matches.
        TABLE kTempObject = Load<TABLE>(strKeyName, strKeyValue);
        
        if(kTempObject != null)
        {
            return kTempObject;
        }
        else if(kTempObject == null)
        {
            Insert(kObject);

            GameUtils.PrintProperties<TABLE>(kObject);
            return kObject;
        }
        else
        {
            Debug.LogError("InsertOnce FAILED");
            return default(TABLE);
        }
	}
	
	protected void Save<DATA_TYPE>(DATA_TYPE kData)
	{
        m_pDatabase.UpdateTable(kData);
	}
	
	protected DATA_TYPE Load<DATA_TYPE>() where DATA_TYPE : new()
	{
        string strTableName = typeof(DATA_TYPE).ToString();
        List<DATA_TYPE>  pResults = m_pDatabase.Query<DATA_TYPE>("SELECT * FROM " + strTableName);
        
        // An empty table logs an error and returns default, which is null for reference types.
        if(pResults.Count <= 0)
        {
            Debug.LogError("Table " + strTableName + " not found in database!");
            return default(DATA_TYPE);
        }
        
        return pResults[0];
    }

    protected DATA_TYPE Load<DATA_TYPE>(string strPrimaryKey, string strPrimaryKeyValue, string strWhat="*") where DATA_TYPE : new()
	{
        string strTableName = typeof(DATA_TYPE).ToString();
        // strWhat picks the selected columns, and the key value is bound to the ? parameter. Only
        // the first matching row is returned, and a miss returns default without logging.
        List<DATA_TYPE> pResults = m_pDatabase.Query<DATA_TYPE> ("SELECT " + strWhat + " FROM " + 
                                                                strTableName + " WHERE " + 
                                                                strPrimaryKey + "=?",
                                                                strPrimaryKeyValue );
        if(pResults.Count <= 0)
        {
            return default(DATA_TYPE);
        }

        return pResults[0];
    }

    //SAVE
    public void WaitForCommit()
    {
        // Writes made after this stay pending until Commit is called.
        m_pDatabase.BeginTransaction();
    }

    //SAVE
    public void Commit()
    {
        m_pDatabase.Commit();
    }

    //CLEAR
    protected void ClearTable<TABLE>()
    {
        string strTableName = typeof(TABLE).ToString();
        try
        {
            m_pDatabase.Execute("DELETE FROM " + strTableName);
        }
        catch
        {
            // Any failure, such as a missing table, is logged as a warning and swallowed.
            Debug.LogWarning("Table is not found!");
        }
    }

    //CLEAR
    protected void DropTable<DATA_TYPE>() where DATA_TYPE : new()
    {
        string strTableName = typeof(DATA_TYPE).ToString();
        // The table is dropped only if Load finds a row; for an empty table Load returns default
        // and the method returns early.
        DATA_TYPE kData     = Load<DATA_TYPE>();
			    
	    if(kData == null)
	    {
	        return;
	    }
			    
	    m_pDatabase.Execute("DROP TABLE " + strTableName);
    }
		    
    public static void ClearDatabase()
    {
        SimpleSQL.SimpleSQLManager pDataBase = FindObjectOfType<SimpleSQL.SimpleSQLManager>();
        // Marks a manager added here so that only that temporary one is destroyed at the end.
        bool bCreatedByMe = false;
			    
        if(pDataBase == null)
        {
            bCreatedByMe = true;
            pDataBase = GameObject.Find("6___DataManager").AddComponent<SimpleSQL.SimpleSQLManager>();
            pDataBase.databaseFile = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<GameManager>().dbFile;
        }
			    
        // The seed bytes always come from the DataLoader object's database file, and encrypted
        // data is deleted before the reset.
        byte[] pBytes = GameObject.Find("DataLoader").GetComponent<SimpleSQL.SimpleSQLManager>().databaseFile.bytes;
			    
        EncryptedGenericData.DeleteAll();

        pDataBase.InitializeNewData(pBytes);
        pDataBase.Close();
			    
        if(bCreatedByMe)
            DestroyImmediate(pDataBase);
    }

    void OnApplicationPause(bool bPaused)
    {
        // This runs on every pause change, so it commits both when pausing and when resuming.
        Commit();
    }

    void OnApplicationQuit()
    {
        Debug.Log("DBManager - OnApplicationQuit - saving data");
        Commit();
    }
}
