/*
 * Awards one gem, an effect and an achievement step when the attached ArrowSwitch fires, and
 * stores that the gem is gone.
 */
using System;
using UnityEngine;

public class SecretGem : MonoBehaviour
{

    public static int GetBehaviourID()
    {
        return 1750310905;
    }
    private void Awake()
    {
        GetComponent<ArrowSwitch>().SwitchEvent.AddTarget(base.gameObject, "GiveSecretGem");
    }

    private void Start()
    {

        GameUtils.LoadPersistentStatus(base.gameObject);
        // A gem whose saved status left it inactive was already collected, so it is destroyed.
        if (!base.gameObject.activeInHierarchy)
        {
            UnityEngine.Object.Destroy(base.gameObject);
        }
    }

    private void GiveSecretGem()
    {
        GameAudioManager.Instance.PlaySound("get_diamond", 0.75f);
		EffectsManager.Instance.AddGemCoin(gameObject.transform.position, 1, 0.3f);
		GameData.AddGems(1, true);

        AchievementsManager.Instance.AddStep("CollectSecretGems", 1);

        gameObject.SetActive(false);
        // Saving after deactivation stores the inactive state that Start checks.
        GameUtils.SavePersistentStatus(base.gameObject);
        UnityEngine.Object.Destroy(base.gameObject);
    }

}
