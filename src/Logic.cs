/*
 * Abstract Unity component that pairs a gameplay type with a character object, which derived
 * classes set and others read.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public abstract class Logic : MonoBehaviour
    {
        public GameplaysManager.GameplayTypes gameplayType;
        protected GameObject characterGO;

        /// <summary>
        /// Static, so every caller gets the same constant regardless of subclass.
        /// </summary>
        public static int GetBehaviourID()
        {
            return 509964075;
        }

        /// <summary>
        /// Returns null until a derived class assigns characterGO.
        /// </summary>
        public GameObject CharacterGO
        {
            get
            {
                return this.characterGO;
            }
        }
    }
