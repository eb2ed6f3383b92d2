/*
 * Keeps the artifact's three values in statics while enabled and shows its shield emblem;
 * CheckActivation lets damage code pass incoming shield damage through a percent roll that can
 * cancel it.
 */
using UnityEngine;

public class EmblemOfTheWall : ArtifactBehaviour {
	
	public static bool EnabledAbility;
	public static float value1;
	public static float value2;
	public static float value3;
    
	public override void EnableArtifactBehaviour() {
		EnabledAbility = true;
		value1 = m_pArtifact.GetValue1();
		value2 = m_pArtifact.GetValue2();
		value3 = m_pArtifact.GetValue3();

		WorldGame.Instance.Player.ArtifactsGfxManager.EnableShieldEmblem(Artifact.ArtifactTypes.EmblemOfTheWall);
	}

	public override void DisableArtifactBehaviour() {
		EnabledAbility = false;
		if (WorldGame.Instance.Player.ArtifactsGfxManager != null) {
			WorldGame.Instance.Player.ArtifactsGfxManager.DisableShieldEmblem();
		}
	}

	/// <summary>
	/// Returns the damage unchanged when disabled or when the roll misses; on a hit it returns 0
	/// with sound, flash and a zero-damage shield effect.
	/// </summary>
	public static int CheckActivation(int currentShieldDamage) {
		// Not using the artifact
		if (!EnabledAbility) return currentShieldDamage;

		int newDamage = currentShieldDamage;
		
		// Integer Random.Range yields 0 to 99, so value1 works as a percent: at 25, rolls 0 to 24
		// activate; 0 never activates, 100 or more always does.
		bool activation = (Random.Range(0, 100) < value1);
		Debug.Log("emblem of the wall"+value1);
		
		if (activation) {
			
			newDamage = 0;
			GameAudioManager.Instance.PlaySound("emblem_wall", 1.0f);

			EffectsManager.Instance.OnCriticalFlash();
			EffectsManager.Instance.OnShieldDamage(WorldGame.Instance.PlayerChar, 0, true);
		}

		return newDamage;
	}
	
}
