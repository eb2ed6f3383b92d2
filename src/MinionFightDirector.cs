/*
 * Schedules and launches minion interventions and the kill-QTE during a boss fight. Update runs
 * only in the Fight gameplay with at least one active minion: once nextInterventionTime passes it
 * calls PrepareNextIntervention, and once nextCheckQteTime passes it calls CheckQte. Interventions
 * walk the attack sequence in a cycle. They send OnMinionAttack to minions and OnDelayNextAttack
 * to the main beast so the attacks are staggered. OnCheckHealthChange arms the QTE once health is
 * low, which halts interventions until CheckQte finds an idle minion and switches to KillQTE.
 * OnInitBattle needs the BattleData that Awake caches, and leaves both timers disabled until the
 * first switch to Fight.
 */
using UnityEngine;


// Controla las interrupciones y las secuencias de ataques de los minions.
public class MinionFightDirector : MonoBehaviour
{
		public SpecialMoveData escapeMove;

		public SpecialMoveData minionLeftEntrance;
		public SpecialMoveData minionRightEntrance;

		public MinionAttacksSequence attackSequence;

		/// <summary>
		/// In CheckQte, true makes a minion that IsAttacking block the QTE; false blocks it only
		/// when a minion IsAttackingReady.
		/// </summary>
		public bool checkAlsoAttackReturnForQte;
		protected int sequenceIdx = 0;
		/// <summary>
		/// Index into currentAttackSequence.attacks; it advances only when an entry is actually
		/// launched and wraps to 0.
		/// </summary>
		protected int sequenceAttackIdx = 0;

		protected GameplaysManager gameplaysManager;
		protected Character playerChar;
		protected BattleData currentBattleData;
		protected MinionAttacksSequence currentAttackSequence;

		/// <summary>
		/// Values of 0 or below disable interventions, because Update requires a positive time.
		/// </summary>
		protected float nextInterventionTime = -1f;

		protected Character mainBeastCharacter;
		protected Character leftMinionCharacter;
		protected Character rightMinionCharacter;

		/// <summary>
		/// Once true, OnCheckHealthChange returns early and PrepareNextIntervention does nothing;
		/// only OnInitBattle clears it.
		/// </summary>
		protected bool mustKillQte = false;

		protected GameObject qteMinion;
		protected bool isLeftQteMinion;

		/// <summary>
		/// Stays armed after being set, so CheckQte is retried every Fight frame until its
		/// conditions hold.
		/// </summary>
		protected float nextCheckQteTime = -1f;
		
		protected int blowsToKill = 20;
		
		protected bool firstIntervention = true;
		
		protected bool specialIdleChecked = false;
		
		/// <summary>
		/// Triple and DoubleCompanion add another 0.15 s to this delay.
		/// </summary>
		public float mainBeastDelay = 0.9f; // When the main beast should attack
		
		/// <summary>
		/// The next intervention comes either exactly this long or exactly maxInterventionTime
		/// after the last one, never in between.
		/// </summary>
		public float minInterventionTime = 3.0f;
		
		public float maxInterventionTime = 6.0f;
		
		/// <summary>
		/// Only controls whether DoubleCompanion shows the "prepare_to_block" flyer.
		/// </summary>
		public bool doubleMustBlock = true;

		///////[AUX ATTACK CONSECUTIVE CONTROL PER MINION///////
		protected int consecutiveLeft;
		/// <summary>
		/// Count how many times in a row each side attacked; OnRequestMinionAttack uses them to cap
		/// one side at two.
		/// </summary>
		protected int consecutiveRight;
		///////////////////////////////////////////////////////
		//Save and condition behaviour ID
		public static int GetBehaviourID()
		{
			return 1071039431;
		}
		///////////////////////////////////////////////////////	
		public GameObject QteMinion { get { return qteMinion; } }
		
		public bool IsLeftQteMinion { get { return isLeftQteMinion; } }
		
		private void OnGameplayChanged(GameplaysManager.GameplayTypes newGameplayType)
		{
				// Forwards the change only to minions that are active and alive;
				// leftMinionCharacter must already be set by OnInitBattle.
				if (currentBattleData.minionLeft != null && currentBattleData.minionLeft.activeSelf && !leftMinionCharacter.IsDead)
				{
						currentBattleData.minionLeft.SendMessage("OnGameplayChanged", newGameplayType);
				}

				if (currentBattleData.minionRight != null && currentBattleData.minionRight.activeSelf && !rightMinionCharacter.IsDead)
				{
						currentBattleData.minionRight.SendMessage("OnGameplayChanged", newGameplayType);
				}

				// The first switch into Fight schedules the first intervention. When delayFirst is
				// true it is due at once; otherwise it is due 2 s later.
				if (newGameplayType == GameplaysManager.GameplayTypes.Fight && firstIntervention == true)
				{
						float currTime = TimeManager.Instance.MasterSource.TotalTime;

						firstIntervention = false;

						// The integer overload returns 0 or 1, so this is a 50/50 choice.
						bool delayFirst = Random.Range(0, 2) == 0;

						if (delayFirst == true)
						{
								nextInterventionTime = currTime;
						}
						else
						{
								nextInterventionTime = currTime + 2.0f;
						}
				}
		}

		private void OnInitBattle()
		{
				sequenceIdx = 0;
				
				sequenceAttackIdx = 0;

				currentAttackSequence = attackSequence;

				// -1 stops Update from intervening until OnGameplayChanged enters Fight again.
				nextInterventionTime = -1f;
				
				firstIntervention = true;

				mustKillQte = false;

				nextCheckQteTime = -1f;

				qteMinion = null;

				blowsToKill = 20;

				consecutiveLeft = 0;
				consecutiveRight = 0;

				// mainBeastGO must exist. A minion reference is refreshed only when that minion
				// object exists, so otherwise the previous Character stays cached.
				mainBeastCharacter = currentBattleData.mainBeastGO.GetComponent<Character>();

				if (currentBattleData.minionLeft != null)
				{
						leftMinionCharacter = currentBattleData.minionLeft.GetComponent<Character>();
				}

				if (currentBattleData.minionRight != null)
				{
						rightMinionCharacter = currentBattleData.minionRight.GetComponent<Character>();
				}
		}

		private void OnKillQteBeast()
		{
				// This and the two handlers below forward to the minion chosen by CheckQte;
				// qteMinion is null until one is chosen.
				qteMinion.SendMessage("OnDieQte");
		}

		private void OnPlayerCorrectQte()
		{
				qteMinion.SendMessage("OnPlayerSuccessQte");
		}

		private void OnPlayerCorrectQteTwo()
		{
				qteMinion.SendMessage("OnPlayerSuccessQteTwo");
		}

		public void OnCheckHealthChange(float newHealth, float maxHealth)
		{
				bool atLeastOneMinion = (currentBattleData.minionLeft != null && currentBattleData.minionLeft.activeSelf)
						|| (currentBattleData.minionRight != null && currentBattleData.minionRight.activeSelf);

				// Re-evaluation stops once the QTE is armed or when no minion is active.
				if (mustKillQte || !atLeastOneMinion)
						return;

				// The cast truncates. Example: health 240 with PlayerDamage 20 gives 12 blows, and
				// with maxHealth 600 the check 240 < 300 arms the QTE. Health 260 gives 13, which
				// does not.
				blowsToKill = (int)(newHealth / gameplaysManager.PlayerDamage);

				mustKillQte = blowsToKill < 13 && newHealth < maxHealth * 0.5f;

				if (mustKillQte)
				{
						nextCheckQteTime = TimeManager.Instance.MasterSource.TotalTime;
				}
		}

		private void CheckQte()
		{
				// Si la bestia principal esta en idle
				// o siendo bloqueada, hacer Qte
				bool mbRequirements = mainBeastCharacter.IsIdle() || mainBeastCharacter.IsBeingBlocked;

				if (!mbRequirements)
						return;

				bool minionLeftHere = currentBattleData.minionLeft != null && currentBattleData.minionLeft.activeSelf;

				bool minionRightHere = currentBattleData.minionRight != null && currentBattleData.minionRight.activeSelf;
				
				// Chooses which attack state of a minion postpones the QTE.
				if(checkAlsoAttackReturnForQte)
				{
					if (minionLeftHere && leftMinionCharacter.IsAttacking)
						return;

					if (minionRightHere && rightMinionCharacter.IsAttacking)
						return;
					
				}
				else
				{
					if (minionLeftHere && leftMinionCharacter.IsAttackingReady)
						return;

					if (minionRightHere && rightMinionCharacter.IsAttackingReady)
						return;
				}

				// Only idle minions can take the QTE; if both are idle, a coin flip picks the
				// side.
				bool conditionLeft = minionLeftHere && leftMinionCharacter.IsIdle();
				bool conditionRight = minionRightHere && rightMinionCharacter.IsIdle();

				bool noneHavingQte = (!conditionLeft && !conditionRight);

				if (noneHavingQte)
						return;

				if (conditionLeft && conditionRight)
				{
						if (Random.Range(0, 2) == 0)
						{
								qteMinion = currentBattleData.minionLeft;
								isLeftQteMinion = true;
						}
						else
						{
								qteMinion = currentBattleData.minionRight;
								isLeftQteMinion = false;
						}
				}
				else if (conditionLeft)
				{
						qteMinion = currentBattleData.minionLeft;
						isLeftQteMinion = true;
				}
				else
				{
						qteMinion = currentBattleData.minionRight;
						isLeftQteMinion = false;
				}

				// The beast is notified first. The switch to KillQTE then stops Update, because it
				// runs only in Fight.
				currentBattleData.mainBeastGO.SendMessage("OnNotifyQte");

				gameplaysManager.SendMessage("OnChangeGameplay", GameplaysManager.GameplayTypes.KillQTE);
		}

		// To manage "squences" of minion attacks. Requests the previously selected minion to attack
		private void PrepareNextIntervention()
		{
				float currTime = TimeManager.Instance.MasterSource.TotalTime;

				// The entry is read before the mustKillQte return, so attacks must be non-empty
				// and the index in range.
				GameplaysManager.MinionAttackTypes type = currentAttackSequence.attacks[sequenceAttackIdx];
				
				bool canAttack = false;

				if (mustKillQte)
				{
						return;
				}

				bool minionLeftHere = currentBattleData.minionLeft != null && currentBattleData.minionLeft.activeSelf;

				bool minionRightHere = currentBattleData.minionRight != null && currentBattleData.minionRight.activeSelf;

				// A side is available when its minion is active, not attacking and not being
				// blocked.
				bool triLeftCanAttack = minionLeftHere && !leftMinionCharacter.IsAttacking && !leftMinionCharacter.IsBeingBlocked;

				bool triRightCanAttack = minionRightHere && !rightMinionCharacter.IsAttacking && !rightMinionCharacter.IsBeingBlocked;

				// If the main beast's state does not allow this entry, the method returns without
				// advancing. nextInterventionTime stays in the past, so the same entry is retried
				// next frame.
				switch (type)
				{
						case GameplaysManager.MinionAttackTypes.SingleCompanionFree:

								canAttack = true;

								break;

						case GameplaysManager.MinionAttackTypes.SingleCompanion:

								canAttack = !mainBeastCharacter.IsAttackingReady;

								break;

						case GameplaysManager.MinionAttackTypes.Double:

								canAttack = mainBeastCharacter.IsAttackingCharge;

								break;

						case GameplaysManager.MinionAttackTypes.Triple:

								canAttack = mainBeastCharacter.IsAttackingCharge && triLeftCanAttack && triRightCanAttack;

								break;

						case GameplaysManager.MinionAttackTypes.DoubleCompanion:

								// When either minion is unavailable, DoubleCompanion falls back to
								// a SingleCompanion attack.
								canAttack = !mainBeastCharacter.IsAttackingReady && triLeftCanAttack && triRightCanAttack;

								if (!triLeftCanAttack || !triRightCanAttack)
								{
										canAttack = !mainBeastCharacter.IsAttackingReady;

										type = GameplaysManager.MinionAttackTypes.SingleCompanion;
								}

								break;
				}

				if (!canAttack)
				{
						return;
				}

				sequenceAttackIdx++;

				// Wraps around; with three attacks, index 2 becomes 3, which is greater than 2, so
				// it resets to 0.
				if (sequenceAttackIdx > currentAttackSequence.attacks.Length - 1)
				{
						sequenceAttackIdx = 0;
				}

				if (Random.Range(0, 2) == 0)
				{
						nextInterventionTime = currTime + minInterventionTime;
				}
				else
				{
						nextInterventionTime = currTime + maxInterventionTime;
				}

				float mainBeastDelayed = currTime + mainBeastDelay;

				// The sequence index and timer are already updated past this point, so an entry
				// that launches nothing below is still consumed.
				specialIdleChecked = false;

				switch (type)
				{
						case GameplaysManager.MinionAttackTypes.SingleCompanionFree:
						case GameplaysManager.MinionAttackTypes.SingleCompanion:

								// If neither side is available, this entry is consumed without an
								// attack.
								if (!triLeftCanAttack && !triRightCanAttack)
								{
										// ERROR: minion is attacking or is being blocked (shouldnt be)
										return;
								}
								else
								{
										// Send minion and delay MB1

										// Two available? random from my left/random
										if (triLeftCanAttack && triRightCanAttack)
										{
												// The requested side may be redirected by
												// OnRequestMinionAttack's consecutive-attack rule.
												if (UnityEngine.Random.Range(0, 2) == 0)
												{
														OnRequestMinionAttack(true);
												}
												else
												{
														OnRequestMinionAttack(false);
												}
										}
										// one available, send it
										else if (triLeftCanAttack)
										{
												OnRequestMinionAttack(true);
										}
										else
										{
												OnRequestMinionAttack(false);
										}

										// The main beast waits until currTime plus mainBeastDelay;
										// at time 10 with the default 0.9 that is 10.9.
										currentBattleData.mainBeastGO.SendMessage("OnDelayNextAttack", mainBeastDelayed);
										currentBattleData.SendMessage("OnNotifySingleCompanionAttack", SendMessageOptions.DontRequireReceiver);
								}

								break;

						case GameplaysManager.MinionAttackTypes.Double:

								// Double sends only the left minion, 0.1 s ahead, and does not
								// delay the main beast.
								currentBattleData.minionLeft.SendMessage("OnMinionAttack", currTime + 0.1f);

								break;

						case GameplaysManager.MinionAttackTypes.Triple:

								currentBattleData.minionLeft.SendMessage("OnMinionAttack", currTime);

								currentBattleData.minionRight.SendMessage("OnMinionAttack", currTime);

								Manager<UIRoot>.Get().LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("prepare_to_block"), false);

								mainBeastDelayed += 0.15f;
								
								break;

						case GameplaysManager.MinionAttackTypes.DoubleCompanion:

								currentBattleData.minionLeft.SendMessage("OnMinionAttack", currTime);

								currentBattleData.minionRight.SendMessage("OnMinionAttack", currTime);

								if(doubleMustBlock)
									Manager<UIRoot>.Get().LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("prepare_to_block"), false);
								
								mainBeastDelayed += 0.15f;

								currentBattleData.mainBeastGO.SendMessage("OnDelayNextAttack", mainBeastDelayed);

								currentBattleData.SendMessage("OnNotifyDoubleAttack", SendMessageOptions.DontRequireReceiver);

								break;
				}
		}

		private void OnRequestMinionAttack(bool left)
		{
				float currTime = TimeManager.Instance.MasterSource.TotalTime;

				// Both minion characters must exist and be alive; otherwise no minion is sent.
				if (rightMinionCharacter == null || rightMinionCharacter.IsDead || leftMinionCharacter == null || leftMinionCharacter.IsDead)
						return;

				if (left)
				{
						// The left minion attacks unless it has already attacked twice in a row
						// while the right one is active; then the call is redirected right. The
						// redirect cannot loop, because a left attack resets consecutiveRight to
						// 0.
						if (consecutiveLeft < 2 || !rightMinionCharacter.gameObject.activeSelf)
						{
								currentBattleData.minionLeft.SendMessage("OnMinionAttack", currTime);

								consecutiveLeft++;
								consecutiveRight = 0;
						}
						else
						{
								OnRequestMinionAttack(false);
						}
				}
				else
				{
						if (consecutiveRight < 2 || !leftMinionCharacter.gameObject.activeSelf)
						{
								currentBattleData.minionRight.SendMessage("OnMinionAttack", currTime);

								consecutiveRight++;
								consecutiveLeft = 0;
						}
						else
						{
								OnRequestMinionAttack(true);
						}
				}
		}

		// Método que ofrece tiempo antes de la siguiente interrupción
		// cuando el player hace una subida a posición vertical
		private void OnNotifyPlayerRevive()
		{
				float currTime = TimeManager.Instance.MasterSource.TotalTime;

				// Only timers that are already armed (positive) are pushed back: interventions by
				// 5 s and the QTE check by 3 s.
				if (nextInterventionTime > 0f)
						nextInterventionTime = currTime + 5f;

				if (nextCheckQteTime > 0f)
						nextCheckQteTime = currTime + 3f;

				if (leftMinionCharacter != null && !leftMinionCharacter.IsDead)
				{
						currentBattleData.minionLeft.SendMessage("OnNotifyPlayerRevive",SendMessageOptions.DontRequireReceiver);
				}

				if (rightMinionCharacter != null && !rightMinionCharacter.IsDead)
				{
						currentBattleData.minionRight.SendMessage("OnNotifyPlayerRevive",SendMessageOptions.DontRequireReceiver);
				}
		}

		private void Awake()
		{
				// BattleData must be on the same GameObject, and GameManager must already hold
				// playerGO.
				currentBattleData = gameObject.GetComponent<BattleData>();

				if (currentBattleData.mainBeastGO != null)
				{
						mainBeastCharacter = currentBattleData.mainBeastGO.GetComponent<Character>();
				}

				gameplaysManager = GameplaysManager.Instance;

				playerChar = GameManager.Instance.playerGO.GetComponent<Character>();
		}

		private void Update()
		{

				// All scheduling runs only in the Fight gameplay.
				if (gameplaysManager.currentGameplayType != GameplaysManager.GameplayTypes.Fight)
				{
						return;
				}

				bool minionLeftHere = currentBattleData.minionLeft != null && currentBattleData.minionLeft.activeSelf;

				bool minionRightHere = currentBattleData.minionRight != null && currentBattleData.minionRight.activeSelf;

				if (!minionLeftHere && !minionRightHere)
						return;

				float currTime = TimeManager.Instance.MasterSource.TotalTime;

				// The intervention fires strictly after its time, while the QTE check fires at or
				// after its own. Neither fires while the player is dead.
				if (currTime > nextInterventionTime && nextInterventionTime > 0f && !playerChar.IsDead)
				{
						PrepareNextIntervention();
				}

				if (currTime >= nextCheckQteTime && nextCheckQteTime > 0f && !playerChar.IsDead)
				{
						CheckQte();
				}
		}
}
