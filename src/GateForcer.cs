/*
 * Records the gate named by forcedTr as the save point when the currently controlled character
 * enters this trigger, then saves the player data.
 */
using UnityEngine;
using System.Linq;
using System;


public class GateForcer : MonoBehaviour
{
    public GameObject forcedTr;
    
    // -------------------------------------------------------
    public static int GetBehaviourID() {return -1987778768;}
    
    // -------------------------------------------------------
    private void OnTriggerEnter(Collider other)
    {
        // If Elenna exists and is player-controlled, only colliders whose name contains "Elenna"
        // count. Otherwise only names containing "Player" count.
        if( (WorldGame.Instance.ElennaNPC!=null) &&
            (WorldGame.Instance.ElennaNPC.IsControlledByPlayer()==true))
        {
            if(other.name.Contains("Elenna")==false)
                return;
        }
        else if(other.name.Contains("Player")==false)
            return;

        Debug.Log("GATE FORCER " + forcedTr.name);
        GameData.LastGateName   = forcedTr.name;
        DataManager.SavePlayerData();
    }
}
