/*
 * Registers the SEPRON world's achievements with the AchievementsManager singleton. Create resets
 * the world's entry in the passed dictionary to a new empty dictionary, then adds each achievement
 * key with its world type and ordered step array. As in the NANOOK set, descriptions carry literal
 * numbers, so the debug description does not change when a TotalSteps argument is edited.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



public class Achievements_Sepron
{
	public Achievements_Sepron()
	{
	}

	/// <summary>
	/// A null dictionary throws at the indexer assignment; an existing SEPRON entry is replaced,
	/// not merged.
	/// </summary>
	public static void Create( ref Dictionary<WorldGame.WorldType, Dictionary<String, Achievement>> kWorldsAchies )
	{
		WorldGame.WorldType eWorldType = WorldGame.WorldType.SEPRON;

		kWorldsAchies[eWorldType] = new Dictionary<String, Achievement>();
		AchievementsManager kAchiManager = AchievementsManager.Instance;

		// Step IDs carry an 'spr' prefix; the whole string must stay unique and unchanged because
		// it is the primary key of the saved row.
		kAchiManager.AddAchievement("CompleteQuests", eWorldType, new AchievementData[]{
            new AchievementData("spr00_3q1", "Beachcomber", "Complete 3 Quests", Item.ItemID.Gold, 100, 3),
            new AchievementData("spr00_10q2", "The Pirate", "Complete 15 Quests", Item.ItemID.Gem, 1, 15),
            new AchievementData("spr00_20q3", "Lord of the Islands", "Complete 30 Quests", Item.ItemID.Gem, 2, 30)
        });

        kAchiManager.AddAchievement("TapCoconuts", eWorldType, new AchievementData[]{
            new AchievementData("spr01_coco1", "Coco-man", "Collect 10 coconuts", Item.ItemID.Gold, 100, 10),
            new AchievementData("spr01_coco2", "Nutfreak", "Collect 30 coconuts", Item.ItemID.Gem, 1, 30),
            new AchievementData("spr01_coco3", "Cocolord", "Collect 50 coconuts", Item.ItemID.Gem, 2, 50)
        });

        // A single step with a target of 2 rather than 1, rewarding one Gem.
        kAchiManager.AddAchievement("ShieldMaster", eWorldType, new AchievementData[]{
            new AchievementData("spr14_shieldMaster1", "Sturdy Shield", "Upgrade your shield 2 times", Item.ItemID.Gem, 1, 2)
        });

        // IDs without digits after 'spr' ('spr_kllmobs1') are still valid; only uniqueness of the
        // full string matters for the key.
        kAchiManager.AddAchievement("KillLesserMobs", eWorldType, new AchievementData[]{
            new AchievementData("spr_kllmobs1", "Coastguard", "Defeat 10 Lesser Monsters", Item.ItemID.Gold, 100, 10),
            new AchievementData("spr_kllmobs2", "Champion", "Defeat 35 Lesser Monsters", Item.ItemID.Gold, 250, 35),
            new AchievementData("spr_kllmobs3", "Lethal weapon", "Defeat 150 Lesser Monsters", Item.ItemID.Gem, 1, 150)
        });

		kAchiManager.AddAchievement("CatchFish", eWorldType, new AchievementData[]{
            new AchievementData("spr02_fsh1", "Fisherman's Friend", "Fish 10 fishes", Item.ItemID.Gold, 150, 10),
            new AchievementData("spr02_fsh2", "Angler", "Fish 25 fishes", Item.ItemID.Gem, 1, 25),
            new AchievementData("spr02_fsh3", "Master Angler", "Fish 50 fish", Item.ItemID.Gem, 2, 50)
        });

        // A single-step achievement saves only itself, since Save writes sibling steps only when
        // RelatedAchi holds more than one step.
        kAchiManager.AddAchievement("HeavyFish", eWorldType, new AchievementData[]{
            new AchievementData("spr03_hfsh1", "Heavy Lifting!", "Fish a 25 pounds fish", Item.ItemID.Gold, 200, 1)
        });

        // Targets are 1, 8 and 30; descriptions are free text and are not checked against
        // TotalSteps.
        kAchiManager.AddAchievement("Fatality", eWorldType, new AchievementData[]{
            new AchievementData("spr28_ftl1", "Final blow", "Defeat a lesser monsters with a charged attack", Item.ItemID.Gold, 100, 1),
            new AchievementData("spr28_ftl2", "This will leave a mark", "Defeat 8 lesser monsters with a charged attack", Item.ItemID.Potion, 1, 8),
            new AchievementData("spr28_ftl3", "Stylish finisher", "Defeat 30 lesser monsters with a charged attack", Item.ItemID.Gem, 1, 30)
        });
		
		kAchiManager.AddAchievement("FindTreasures", eWorldType, new AchievementData[]{
            new AchievementData("spr_fndtr1", "Treasure Digger", "Find and open 5 Treasure chests", Item.ItemID.Gold, 150, 5),
            new AchievementData("spr_fndtr2", "Treasure Hunter", "Find and open 15 Treasure chests", Item.ItemID.Gem, 1, 15),
            new AchievementData("spr_fndtr3", "Every nook and cranny", "Find and open 28 Treasure chests", Item.ItemID.Gem, 3, 28)
		});

        // Targets rise steeply, 15, 150 then 500, with rewards of 150 Gold, 1 Gem and 2 Gems.
        kAchiManager.AddAchievement("BlockOrEvade", eWorldType, new AchievementData[]{
            new AchievementData("spr_safe1", "Play it safe", "Block or evade 15 attacks", Item.ItemID.Gold, 150, 15),
            new AchievementData("spr_safe2", "Could have been me", "Block or evade 150 attacks", Item.ItemID.Gem, 1, 150),
            new AchievementData("spr_safe3", "Untouchable", "Block or evade 500 attacks", Item.ItemID.Gem, 2, 500)
        });

        // Three single-step fishing keys follow, each with a target of 1 and a Gold or Gem reward.
        kAchiManager.AddAchievement("FishGorgedSalmon", eWorldType, new AchievementData[]{
            new AchievementData("spr05_gslm1", "Engorged", "Fish the rare Gorged Salmon", Item.ItemID.Gold, 220, 1)
        });

        kAchiManager.AddAchievement("FishRainbowSeabass", eWorldType, new AchievementData[]{
            new AchievementData("spr06_mnry1", "Technicolor Fish", "Fish the legendary Rainbow Seabass", Item.ItemID.Gem, 1, 1)
        });

        kAchiManager.AddAchievement("FishTerrorfish", eWorldType, new AchievementData[]{
            new AchievementData("spr07_trf1", "Scary Waters", "Fish the fearsome Terrorfish", Item.ItemID.Gem, 1, 1)
        });

        kAchiManager.AddAchievement("FishJunk", eWorldType, new AchievementData[]{
            new AchievementData("spr08_pllw1", "Polluted Waters", "Fish 10 Junk items", Item.ItemID.Gem, 1, 10)
        });

        // All three steps pay Gold (100, 250, 500) for targets 1, 3 and 6; the reward item does
        // not have to change between steps.
        kAchiManager.AddAchievement("TapTapGem", eWorldType, new AchievementData[]{
            new AchievementData("spr_500ttgem1", "Shiny surprise", "Collect 1 gem by tapping on the environment", Item.ItemID.Gold, 100, 1),
            new AchievementData("spr_500ttgem2", "Lucky me!", "Collect 3 gems by tapping on the environment", Item.ItemID.Gold, 250, 3),
			new AchievementData("spr_500ttgem3", "Gem fever", "Collect 6 gems by tapping on the environment", Item.ItemID.Gold, 500, 6)
        });

        // From here the arguments are written without spaces, but their order is unchanged: ID,
        // name, description, reward item, reward amount, target.
        kAchiManager.AddAchievement("FasterThanLightning", eWorldType, new AchievementData[]{
            new AchievementData("spr09_fasLig","Faster Than Lightning","Win a battle in 5 seconds or less",Item.ItemID.Gem,1,1)
            });

        kAchiManager.AddAchievement("GoldBag", eWorldType, new AchievementData[]{
            new AchievementData("spr10_rbnhd","Gold fever","Collect 250 gold from gold satchels",Item.ItemID.Gem,1,250)
            });

        kAchiManager.AddAchievement("KickingDay", eWorldType, new AchievementData[]{
            new AchievementData("spr27_kickingday","Kicking Day","Kick or be kicked 20 times",Item.ItemID.Gem,1,20)
            });

        // Discovery achievements use TotalSteps 1 and no '$'.
        kAchiManager.AddAchievement("DiscoverSBS", eWorldType, new AchievementData[]{
            new AchievementData("spr11_sbs","Hail to the Crabs","Discover the hidden Silent Bay",Item.ItemID.Gem,1,1)
            });

        kAchiManager.AddAchievement("NoEvades", eWorldType, new AchievementData[]{
            new AchievementData("spr12_solid","Stand your ground","Win a level 4 battle without evading",Item.ItemID.Gold,300,1)
            });

        kAchiManager.AddAchievement("PerfectBlocksRow", eWorldType, new AchievementData[]{
            new AchievementData("spr15_perfectRow","Practices makes perfect","Execute 3 perfect blocks in a row",Item.ItemID.Gold,150,1)
            });

        // Damage targets of 1000, 8000 and 35000 fit easily in the int TotalSteps, and CurrentStep
        // and CarryOver are ints as well.
        kAchiManager.AddAchievement("BigDamage", eWorldType, new AchievementData[]{
            new AchievementData("spr13_bigDamage1", "Burst of pain", "Inflict a total damage of 1000", Item.ItemID.Gold, 120, 1000),
            new AchievementData("spr13_bigDamage2", "Punishment", "Inflict a total damage of 8000", Item.ItemID.Gem, 1, 8000),
            new AchievementData("spr13_bigDamage3", "Wrecking Ball", "Inflict a total damage of 35000", Item.ItemID.Gem, 2, 35000)
        });

        kAchiManager.AddAchievement("DiscoverSnapjawSight", eWorldType, new AchievementData[]{
            new AchievementData("spr17_snpjw","Wet feet","Discover the Snapjaw Sight in the Muddy Basin",Item.ItemID.Gem,1,1)
            });

        // The 'AduroChest' key is also registered for NANOOK; each registration passes its own
        // world type, and the IDs differ ('spr18_adrch' and '15_amcnk').
        kAchiManager.AddAchievement("AduroChest", eWorldType, new AchievementData[]{
            new AchievementData("spr18_adrch","Magic Friend","Open Aduro's Magic Chest 10 times",Item.ItemID.Gem,1,10)
            });

        kAchiManager.AddAchievement("ArmorMax", eWorldType, new AchievementData[]{
            new AchievementData("spr19_shmax","Warforged","Upgrade your armor 6 times",Item.ItemID.Gem,1,6)
            });

        kAchiManager.AddAchievement("Island", eWorldType, new AchievementData[]{
            new AchievementData("spr20_isld","Cast Away","Discover the hidden Island",Item.ItemID.Gem,1,1)
            });


        // Same 'ReachLv12' key as NANOOK with a different ID; this is the last SEPRON
        // registration.
        kAchiManager.AddAchievement("ReachLv12", eWorldType, new AchievementData[]{
            new AchievementData("spr21_rchlvl", "Ocean Dweller", "Reach Equipment Level 12", Item.ItemID.Gem, 3, 1)
        });
    }
}
