/*
 * Each message handler maps one fight event to a sound name set in the inspector and passes it to
 * GameAudioManager. Names can differ per character while the senders stay the same. Clips
 * belonging to a move skip the manager and play on an AudioSource that this component adds to its
 * own object when first needed.
 */
using UnityEngine;

// The fight sounds of a character (on Tom and on each beast and minion): the fight logics send their sound messages to
// the character's object ("PlaySwordSwish", "PlayHitSuffer", "PlayBeastGroarSound"...), played here through
// GameAudioManager by the sound names below.
public class CharacterSounds : MonoBehaviour
{
	public string swordSwishSound = "sword_swish";
	/// <summary>
	/// Passed with swordSwishSound to PlaySoundRange; hitSufferCount does the same for
	/// hitSufferSound.
	/// </summary>
	public int swordSwishCount = 4;
	public string hitEnemySound = "sword_hit";
	public string hitSufferSound = "human_suffer";
	public int hitSufferCount = 4;
	public string raiseShieldSound = "shield_raise";
	public string hasBlockedSound = "shield_block";
	public string brokenShieldSound = "shield_broken";
	public string evadeSound = "evade";
	public string fallSound = "human_fall";
	public string rallentySound = "rallenty";
	public string beastGroarSound = "beast_groar";
	public string beastSufferSound = "beast_suffer";
	public string beastCriticalSound = "beast_critical";
	public string beastGroundHitSound = "beast_ground_hit";
	public string beastBlockSound = "beast_block";
	public string beastChargeSound = "beast_charge";
	public string beastThrowSwishSound = "beast_throw_swish";
	public string projectileHitSound = "projectile_hit";

	protected AudioSource m_pMoveSource;	// the moves' own clips (MoveData.CustomSoundData)

	void PlaySwordSwish(bool bRandom)
	{
		if (bRandom)
		{
			GameAudioManager.Instance.PlaySoundRange(swordSwishSound, swordSwishCount);
		}
		else
		{
			// The non-random swish appends "0", so a sound named like "sword_swish0" must exist
			// under the chosen base name.
			GameAudioManager.Instance.PlaySound(swordSwishSound + "0", false);
		}
	}

	void PlayHitEnemySound()
	{
		GameAudioManager.Instance.PlaySound(hitEnemySound, false);
	}

	void PlayHitSuffer()
	{
		GameAudioManager.Instance.PlaySoundRange(hitSufferSound, hitSufferCount);
	}

	void PlayRaiseShieldSound()
	{
		GameAudioManager.Instance.PlaySound(raiseShieldSound, false);
	}

	void PlayHasBlocked()
	{
		GameAudioManager.Instance.PlaySound(hasBlockedSound, false);
	}

	void PlayBrokenShield()
	{
		GameAudioManager.Instance.PlaySound(brokenShieldSound, false);
	}

	void PlayEvade()
	{
		GameAudioManager.Instance.PlaySound(evadeSound, false);
	}

	void PlayerFalls()
	{
		GameAudioManager.Instance.PlaySound(fallSound, false);
	}

	void OnPlayRallentySound()
	{
		GameAudioManager.Instance.PlaySound(rallentySound, false);
	}

	void PlayBeastGroarSound(float fVolume)
	{
		GameAudioManager.Instance.PlaySound(beastGroarSound, fVolume);
	}

	void PlayBeastSufferSound(bool bCritical)
	{
		// A critical hit plays beastCriticalSound in place of the suffer sound, never both.
		GameAudioManager.Instance.PlaySound(bCritical ? beastCriticalSound : beastSufferSound, false);
	}

	void PlayBeastGroundHit()
	{
		GameAudioManager.Instance.PlaySound(beastGroundHitSound, false);
	}

	void OnPlayBeastBlockSound()
	{
		GameAudioManager.Instance.PlaySound(beastBlockSound, false);
	}

	void OnNotifyChargeReady(AttackMoveData pMove)
	{
		GameAudioManager.Instance.PlaySound(beastChargeSound, false);
	}

	// fPan: the throw's side (Nanook throws from its right or left arm).
	void OnPlayBeastThrowSwish(float fPan)
	{
		// Volume is fixed at 1; only the pan changes per throw.
		GameAudioManager.Instance.PlaySound(beastThrowSwishSound, 1f, fPan);
	}

	void OnProjectileHitSound()
	{
		GameAudioManager.Instance.PlaySound(projectileHitSound, false);
	}

	/// <summary>
	/// The source is created on first use and reused. Stop before the clip swap cuts off a move
	/// sound still playing, so each character plays one custom clip at a time.
	/// </summary>
	void OnPlayMoveCustomSound(MoveData.CustomSoundData pSound)
	{
		if (m_pMoveSource == null)
		{
			m_pMoveSource = gameObject.AddComponent<AudioSource>();
		}
		m_pMoveSource.Stop();
		m_pMoveSource.clip = pSound.audioclip;
		m_pMoveSource.volume = pSound.volume;
		m_pMoveSource.Play();
	}
}
