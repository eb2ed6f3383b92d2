/*
 * Reads and writes string values in the save database's generic data, enciphering the key on every
 * call and the value on write. A read deciphers what it finds, and DeleteAll clears the whole
 * generic store.
 */
using System;
using BlowFishCS;

// Generic key/value data kept enciphered (key and value, Blowfish) in the save database's generic data.
public static class EncryptedGenericData
{
	private static BlowFish m_kCipher = new BlowFish("0000000000000000");

	public static string GetEncryptedGenericData(string strKey, string strDefaultValue)
	{
		// The same plain key enciphers to the same stored key each time, so this lookup finds what
		// SetEncryptedGenericData wrote.
		string strCipherKey = m_kCipher.Encrypt_ECB(strKey);
		BeastQuestDBManager pDB = WorldGame.Instance.BeastQuestDB;
		if (!pDB.HasGenericData(strCipherKey))
		{
			return strDefaultValue;
		}
		return m_kCipher.Decrypt_ECB(pDB.GetGenericData(strCipherKey, string.Empty));
	}

	public static void SetEncryptedGenericData(string strKey, string strValue)
	{
		WorldGame.Instance.BeastQuestDB.SetGenericData(m_kCipher.Encrypt_ECB(strKey), m_kCipher.Encrypt_ECB(strValue));
	}

	public static void DeleteAll()
	{
		WorldGame.Instance.BeastQuestDB.DeleteAllGenericData();
	}
}
