/*
 * Static entry points for game data held in WorldGame.Instance.BeastQuestDB. Public getters and
 * setters pass values as strings through EncryptedGenericData, the Internal variants reach the
 * database directly, and saves are handed to DelayedCallsManager instead of running at once.
 */
using UnityEngine;

public class DataManager : MonoBehaviour
{
	public static int GetBehaviourID()
	{ return (int)GameInfoMono.scriptIDs.DataManager; }




	/////////////////////////////////////////////////
	/// Handles storing, saving and loading data.
	/////////////////////////////////////////////////
	
	public static void Clear()
	{
		Debug.LogWarning( "[ CLEARED ALL GAME DATA ]\n" );
		PlayerPrefs.DeleteAll();
		
		// PlayerPrefs are wiped in any case, but the database is cleared only while the
		// application is playing.
		if( Application.isPlaying )
			WorldGame.Instance.BeastQuestDB.ClearData();
	}
	
	public static string GetGenericDataInternal(string strKey, object kDefaultValue)
	{
		return WorldGame.Instance.BeastQuestDB.GetGenericData(strKey, kDefaultValue);
	}
	
	public static string GetGenericData(string strKey, object kDefaultValue)
	{
		// ToString is called on the default first, so a null default throws
		// NullReferenceException.
		return EncryptedGenericData.GetEncryptedGenericData(strKey,kDefaultValue.ToString());
	}
	
	public static bool HasGenericData(string strKey)
	{
		return WorldGame.Instance.BeastQuestDB.HasGenericData(strKey);
	}
	
	public static void SetGenericDataInternal(string strKey, object kInfo)
	{	
		WorldGame.Instance.BeastQuestDB.SetGenericData(strKey, kInfo.ToString());
	}
	
	public static void SetGenericData(string strKey, object kInfo)
	{
		EncryptedGenericData.SetEncryptedGenericData(strKey,kInfo.ToString());
	}
	
	
	
	public static void SaveGlobalData()
	{
		DelayedCallsManager.Call( WorldGame.Instance.BeastQuestDB.SaveGlobalData );
	}
	
	public static void SavePlayerData()
	{
		DelayedCallsManager.Call( WorldGame.Instance.BeastQuestDB.SavePlayerData );
	}
	
	
	
	
}
