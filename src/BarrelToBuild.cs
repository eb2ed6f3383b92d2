/*
 * Manages a one-time barrel build tied to the saved flag BarrelToBuildDone. Start removes the
 * object if the flag is already set, ShowBarrel reveals the model and plays a cutscene 0.3 s later
 * through GameManager, and BarrelCompleted saves the flag and removes the object.
 */
using UnityEngine;
using System.Collections;

public class BarrelToBuild : MonoBehaviour
{
    public GameObject BarrelModel;

    public static int GetBehaviourID()
    {
        return 1616998692;
    }

    private void Start()
    {
        if (!bool.Parse(DataManager.GetGenericData("BarrelToBuildDone", false)))
            return;
        UnityEngine.Object.Destroy(this.gameObject);
    }

    private void ShowBarrel()
    {
        this.BarrelModel.SetActive(true);
        GameManager.Instance.StartCoroutine(this.ShowCut());
    }

    private IEnumerator ShowCut()
    {
        yield return new WaitForSeconds(0.3f);
        CutscenesManager.Instance.PlayCutscene("cutscene_raymond_after_scraps2");
    }

    private void BarrelCompleted()
    {
        DataManager.SetGenericData("BarrelToBuildDone", true);
        UnityEngine.Object.Destroy(this.gameObject);
    }
}
