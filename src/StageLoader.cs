/*
 * Loads a Unity scene asynchronously in a coroutine and, each frame until loading finishes, writes
 * three caller-supplied strings plus the rounded percent into an optional text field.
 */
using UnityEngine;
using System.Collections;


public class StageLoader : MonoBehaviour {

	public UITextField LoadingText;
    string m_strInfo1;
    string m_strInfo2;
    string m_strInfo3;

    public static int GetBehaviourID()
    {
        return 594304542;
    }

	void Start () {
		// Keeps this object alive through the scene change, so the loading coroutine isn't stopped
		// when the old scene unloads.
		GameObject.DontDestroyOnLoad (this);
	}


    /// <summary>
    /// Call before LoadStage; the strings are re-read every frame during loading.
    /// </summary>
    public void SetLoadingText(UITextField pTextfield, string arg1 = "", string arg2 = "", string arg3 = "")
    {
        LoadingText = pTextfield;

        m_strInfo1 = arg1;
        m_strInfo2 = arg2;
        m_strInfo3 = arg3;
    }

	
	public void LoadStage( string strStageName )
	{
		StartCoroutine( LoadAsync( strStageName ) );
	}

	
	IEnumerator LoadAsync( string strStage )
	{
		AsyncOperation kAsyncOp = Application.LoadLevelAsync( strStage );

		while (!kAsyncOp.isDone)
		{
			// Progress runs 0 to 1, so 0.456 becomes 45.6, then rounds to 46.
			float fPercent = kAsyncOp.progress * 100;
			int iPercent = Mathf.RoundToInt(fPercent);
			
			// With no text field set, loading still runs, just without display.
			if (LoadingText != null) {
				LoadingText.text = string.Format("{0} {1} {2} {3}%", m_strInfo1, m_strInfo2, m_strInfo3, iPercent);
			}
			
			yield return new WaitForEndOfFrame();
		}
	}

}
