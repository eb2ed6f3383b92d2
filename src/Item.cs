/*
 * Defines a collectable scene component that holds an item identifier and an animated-collectable
 * subtype, and turns identifiers into localized display names. The instance property and the
 * static helper build the same lookup key, "item_" plus the lower-cased enum member name, and pass
 * it to the localization manager.
 */
using UnityEngine;
using Assets.Scripts.Common.Managers;

/// <summary>
/// Represents an item that can be collected from the environment (added to inventory).
/// </summary>
public class Item : MonoBehaviour
{
    #region members

    /// <summary>
    /// Member names feed the localization key, so renaming one changes its key; values run from
    /// zero upward, so inserting a member shifts every later value.
    /// </summary>
    public enum ItemID
    {
        ArcticHerb = 0,
        ZodiacStone,
        Mold,
        Gold,
        Gem,
        Potion,
        Frostberry,
        PineLog,
        GreenMushroom,
        BlueMushroom,
        RedMushroom,
        WoodenPlank,
        BottleMap,
        Xp,
        Coconut,
        EmeraldEgg,
        FlowerBud,
        Nest,
        TropicalPlant,
        Shell,
        PalmLog,
        StickyTar,
        /// <summary>
        /// None falls mid-list at value 22, not last.
        /// </summary>
        None,
        Dynamite,
        Sword,
        Shield,
        AnimatedCollectable,
        PirateSword,
        GoldBag,
        CrabEgg,
        AnimatedMold,
        ElennasBow,
        Artifact,
        Arrow,
        CrystalWeed,
        Serpentvine,
        FieryBrimstone,
        WoodenScrap,
        MetalScrap,
        RelicAmulet,
        AnimatedDestructible,
        RedCrystal,
        Watermelon,
    }

    public enum AnimatedCollectableType
    {
        typeA,
        typeB,
        None
    }

    public ItemID ID;

    public AnimatedCollectableType animatedType;
    #endregion members

    #region Item Dictionary

    public static int GetBehaviourID()
    {
        return -1784929183;
    }


    /// <summary>
    /// Public item name
    /// </summary>
    public string ItemName
    {
        // For example, ID GreenMushroom produces the key "item_greenmushroom".
        get { return LocalizationsManager.GetLocaleString("item_" + ID.ToString().ToLower()); }
    }

    /// <summary>
    /// Gets the name from identifier.
    /// </summary>
    /// <param name="eID">The identifier.</param>
    /// <returns> Item name </returns>
    public static string GetNameFromID(Item.ItemID eID)
    {
        // Builds the same key as ItemName, so it works without an instance.
        return LocalizationsManager.GetLocaleString("item_" + eID.ToString().ToLower());
    }
    #endregion Item Dictionary

}
