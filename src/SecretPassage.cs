using System;
using UnityEngine;

public class SecretPassage : MonoBehaviour
{
    private Color DefaultColor;

    private bool inside;

    private float alphaDist;

    public static int GetBehaviourID()
    {
        return -975827424;
    }

    private void Start()
    {
        // Stores the colour that exit restores and whose RGB the fade keeps.
        this.DefaultColor = base.GetComponent<MeshRenderer>().material.color;
    }

    private void OnTriggerEnter(Collider kCollider)
    {
        // Any object whose name merely contains "Player" passes, such as "Player2".
        if (!kCollider.gameObject.name.Contains("Player"))
        {
            return;
        }
        // Sets the flag that Update checks, and the mesh collider stays off while the player is
        // inside.
        this.inside = true;
		this.GetComponent<MeshCollider>().enabled = false;
    }
    private void OnTriggerExit(Collider kCollider)
    {
        if (!kCollider.gameObject.name.Contains("Player"))
        {
            return;
        }
        this.inside = false;
        this.GetComponent<MeshCollider>().enabled = true;
        // Restores the stored colour, undoing the fade Update applied.
        this.GetComponent<MeshRenderer>().sharedMaterial.color = this.DefaultColor;
    }
    private void Update()
    {
        if (!this.inside)
        {
            return;
        }
        // Alpha grows with the player's distance from the passage origin: 1.2 units gives 0.5, and
        // 2.4 gives 1.
        this.alphaDist = Vector3.Distance(WorldGame.Instance.PlayerTransform.position, base.transform.position) / 2.4f;
        this.GetComponent<MeshRenderer>().sharedMaterial.color = new Color(this.DefaultColor.r, this.DefaultColor.g, this.DefaultColor.b, this.alphaDist);
    }
}
