using System.Collections;
using System.Reflection;
using UnityEngine;

// The game's helpers.
public static class GameUtils
{
	// Whether a taken object (collected, broken, killed) is still there survives in PlayerPrefs, under its level and path.
	public static void SavePersistentStatus(GameObject go)
	{
		PlayerPrefs.SetInt(PersistentStatusKey(go), go.activeSelf ? 1 : 0);
		PlayerPrefs.Save();
	}

	// Brings back the saved status, if any (an object never saved keeps its own).
	public static void LoadPersistentStatus(GameObject go)
	{
		int iStatus = PlayerPrefs.GetInt(PersistentStatusKey(go), -1);
		if (iStatus >= 0)
		{
			go.SetActive(iStatus == 1);
		}
	}

	private static string PersistentStatusKey(GameObject go)
	{
		string strPath = go.name;
		for (Transform t = go.transform.parent; t != null; t = t.parent)
		{
			strPath = t.name + "/" + strPath;
		}
		return "PersistentStatus_" + Application.loadedLevelName + "_" + strPath;
	}

	// The first descendant named strName, inactive ones included, depth first.
	public static Transform FindChildRecursive(Transform pParent, string strName)
	{
		for (int i = 0; i < pParent.childCount; i++)
		{
			Transform pChild = pParent.GetChild(i);
			if (pChild.name == strName)
			{
				return pChild;
			}
			Transform pFound = FindChildRecursive(pChild, strName);
			if (pFound != null)
			{
				return pFound;
			}
		}
		return null;
	}

	// The first T on the object or its descendants, inactive ones included.
	public static T FindComponentInChildren<T>(GameObject go) where T : Component
	{
		T[] found = go.GetComponentsInChildren<T>(true);
		return found.Length > 0 ? found[0] : null;
	}

	// A copy of the prefab at a place, gone after fLifeTime seconds; it is not the owner's child.
	public static GameObject Instantiate(MonoBehaviour pOwner, GameObject pPrefab, Vector3 kPosition, Quaternion kRotation, float fLifeTime)
	{
		GameObject go = Object.Instantiate(pPrefab, kPosition, kRotation);
		Object.Destroy(go, fLifeTime);
		return go;
	}

	// Deactivates the object when its animation's clip has played once.
	public static void DisableAfterAnim(GameObject go)
	{
		Animation pAnim = go.GetComponent<Animation>();
		float fLength = pAnim != null && pAnim.clip != null ? pAnim.clip.length : 0f;
		GameManager.Instance.StartCoroutine(DisableAfter(go, fLength));
	}

	private static IEnumerator DisableAfter(GameObject go, float fDelay)
	{
		yield return new WaitForSeconds(fDelay);
		if (go != null)
		{
			go.SetActive(false);
		}
	}

	public static void PrintProperties<T>(T pObject)
	{
		string strText = typeof(T).Name + ":";
		foreach (PropertyInfo p in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
		{
			if (p.GetIndexParameters().Length == 0)
			{
				strText += " " + p.Name + "=" + p.GetValue(pObject, null);
			}
		}
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			strText += " " + f.Name + "=" + f.GetValue(pObject);
		}
		Debug.Log(strText);
	}

	// Fisher-Yates, with the engine's random numbers.
	public static void Shuffle<T>(T[] items)
	{
		for (int i = items.Length - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T tmp = items[i];
			items[i] = items[j];
			items[j] = tmp;
		}
	}
}
