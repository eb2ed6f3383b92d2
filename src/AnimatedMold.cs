/*
 * Makes sure WorldGame holds one inactive MoldPrefab instance per item ID; the first mold to start
 * for an ID creates it, and later ones add nothing.
 */
using UnityEngine;

[RequireComponent(typeof(Item))]
public class AnimatedMold : MonoBehaviour 
{
	public GameObject MoldPrefab;
	
	// Use this for initialization
	void Start () 
	{
		if (!WorldGame.Instance.AnimatedMolds.ContainsKey(GetComponent<Item>().ID))
		{
			GameObject instance = Object.Instantiate(MoldPrefab);
			WorldGame.Instance.AnimatedMolds.Add(GetComponent<Item>().ID, instance);
			instance.SetActive(false);
		}
	}
}
