/*
 * Answers animation-end messages in a minion's QTE fight by sending its character to idle or into
 * the attack-return animation. Each handler ignores messages while the component is disabled.
 */
using UnityEngine;

public class MinionBlackWolfQteLogic : Logic {

	protected GameObject playerGO;
	protected Character characterComp;
	protected Character playerCharComp;

	void OnEnable() {
	}

	void OnSpecialOneFinished() {
		// A special move that ends after death leaves the character as it is; otherwise it
		// finishes the same way as an attack return.
		if(!enabled || characterComp.IsDead) {
			return;
		}

		OnAttackReturnFinished();
	}

	void OnAttackChargeReady() {
		if(!enabled) {
			return;
		}

		characterComp.gameObject.SendMessage("OnIdle");
	}

	void OnAttackFinished() {
		if(!enabled) {
			return;
		}

		characterComp.gameObject.SendMessage("OnStartAttackReturnAnim");
	}

	void OnAttackReturnFinished() {
		if(!enabled) {
			return;
		}

		characterComp.gameObject.SendMessage("OnIdle");
	}

	// Use this for initialization
	void Awake () {
		characterGO = gameObject;
		characterComp = gameObject.GetComponent<Character>();
		playerGO = GameManager.Instance.playerGO;
		playerCharComp = playerGO.GetComponent<Character>();
	}
}
