/*
 * Each time the object is enabled, it waits frame by frame until the Teleporter and an enabled
 * QuestManager exist. It then stores and saves TP_Name as the last gate and teleports there with
 * every other argument zero.
 */
using UnityEngine;
using System.Collections;

public class TeleportEntity : MonoBehaviour
{
    public string TP_Name;


    public static int GetBehaviourID()
    {
        return 1268883218;
    }

    void OnEnable()
    {
        StartCoroutine(TryToTeleport());
    }

    IEnumerator TryToTeleport()
    {
        while(Teleporter.Instance == null){
            yield return new WaitForEndOfFrame();
        }

        // QuestManager is checked for null before its enabled flag is read, so the following loop
        // never touches a missing instance.
        while( QuestManager.Instance == null){
            yield return new WaitForEndOfFrame();
        }

        while(! QuestManager.Instance.enabled ){
            yield return new WaitForEndOfFrame();
        }

        Debug.LogWarning( "teleport with TeleportEntity" + TP_Name );

        GameData.LastGateName = TP_Name;
        DataManager.SavePlayerData();

        Teleporter.Instance.Teleport(TP_Name, 0.0f, 0.0f, 0);
    }

}
