/*
 * Registers the EPOS world's achievements with the AchievementsManager singleton. Create first
 * replaces the world's entry in the passed dictionary with a new empty one, then makes one
 * AddAchievement call per achievement key, each with the world type and an ordered array of
 * AchievementData steps. Every step carries an ID, debug name and description, a reward item and
 * amount, and a target step count; a '$' in a description becomes that count when the text is
 * built.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



public class Achievements_Epos
{
	public Achievements_Epos()
	{
	}

	/// <summary>
	/// kWorldsAchies must not be null; the indexer assignment adds the EPOS key or replaces any
	/// existing entry, so calling Create twice starts this world's dictionary over.
	/// </summary>
	public static void Create( ref Dictionary<WorldGame.WorldType, Dictionary<String, Achievement>> kWorldsAchies )
	{
		WorldGame.WorldType eWorldType = WorldGame.WorldType.EPOS;

		kWorldsAchies[eWorldType] = new Dictionary<String, Achievement>();
		// Fetched once so every registration below goes to the same manager instance.
		AchievementsManager kAchiManager = AchievementsManager.Instance;

		// Steps run from easiest to hardest: targets 10, 20, 30 with rewards of 100 Gold, 1 Gem,
		// then 2 Gems. On the third step "Complete $ Quests" becomes the debug text "(dbg)
		// Complete 30 Quests".
		kAchiManager.AddAchievement( "CompleteQuests", eWorldType, new AchievementData[]{
			new AchievementData( "epos00_q1", "It's hot 'round here", "Complete $ Quests", Item.ItemID.Gold, 100, 10 ),
			new AchievementData( "epos00_q2", "The Burning Brave", "Complete $ Quests", Item.ItemID.Gem, 1, 20 ),
			new AchievementData( "epos00_q3", "Firelord", "Complete $ Quests", Item.ItemID.Gem, 2, 30 )
		});

		// Each ID is the database primary key and the suffix of the 'achievement_desc_'
		// localization key, so it must stay unique and unchanged once progress has been saved.
		kAchiManager.AddAchievement( "KillLesserMobs", eWorldType, new AchievementData[]{
			new AchievementData( "epos02_q1", "Fiery Pests", "Defeat $ Lesser Monsters", Item.ItemID.Gold, 150, 12 ),
			new AchievementData( "epos02_q2", "Extinguisher", "Defeat $ Lesser Monsters", Item.ItemID.Gem, 1, 70 ),
			new AchievementData( "epos02_q3", "Herald Of Fire", "Defeat $ Lesser Monsters", Item.ItemID.Gem, 2, 180 )
		});
			
		kAchiManager.AddAchievement( "CollectEposPlants", eWorldType, new AchievementData[]{
			new AchievementData( "epos03_clcnk1", "Botanic Research", "Collect $ plants", Item.ItemID.Gold, 120, 15 ),
			new AchievementData( "epos03_clcnk2", "Botanic Study", "Collect $ plants", Item.ItemID.Gem, 1, 50 ),
			new AchievementData( "epos03_clcnk3", "The Botanist", "Collect $ plants", Item.ItemID.Gem, 2, 120 )
		});
			
		// Numeric prefixes repeat across keys (epos01_ here and for KillBats, epos07_ and epos10_
		// to epos13_ elsewhere), but every full ID string differs, which the primary key needs.
		kAchiManager.AddAchievement( "FindTreasures", eWorldType, new AchievementData[]{
			new AchievementData( "epos01_q1", "Treasures!", "Find and open $ Treasure chests", Item.ItemID.Gold, 150, 8 ),
			new AchievementData( "epos01_q2", "Seeker", "Find and open $ Treasure chests", Item.ItemID.Gem, 1, 16 ),
			new AchievementData( "epos01_q3", "Stonewin expert", "Find and open $ Treasure chests", Item.ItemID.Gem, 3, 28 )
		});
			
		// A one-element array registers a single-step achievement; with TotalSteps 3 the text
		// reads "Discover 3 Treasure chests hidden in the lava".
		kAchiManager.AddAchievement( "HiddenTreasuresInLava", eWorldType, new AchievementData[]{
			new AchievementData( "epos07_trs1", "From the fiery depths", "Discover $ Treasure chests hidden in the lava", Item.ItemID.Gem, 1, 3 )
		});

		// Descriptions without '$' pass through Replace unchanged, so the target of 1 never
		// appears in the text.
		kAchiManager.AddAchievement( "SecretWall", eWorldType, new AchievementData[]{
    		new AchievementData( "epos05_secretwalls", "Red Rich Rift", "Open a secret wall", Item.ItemID.Gold, 150, 1)
    	});

		kAchiManager.AddAchievement( "TapTapPotion", eWorldType, new AchievementData[]{
    		new AchievementData( "epos06_potionontap", "Blub Blub", "Find a potion tapping the environment", Item.ItemID.Gold, 180, 1)
    	});

		kAchiManager.AddAchievement( "MaxHitCombo", eWorldType, new AchievementData[]{
    		new AchievementData( "epos07_maxhitcombo", "Burning Rage", "Make a Max Hit Combo", Item.ItemID.Gold, 150, 1)
    	});

    	kAchiManager.AddAchievement( "WinBattleLev4AllEquipped", eWorldType, new AchievementData[]{
    		new AchievementData( "epos08_winbattle_lev4_allequipped", "Fully Equipped", "Win a lv 4 battle with amulet, emblem and rune equipped", Item.ItemID.Gold, 200, 1)
    	});

    	kAchiManager.AddAchievement( "WinBattleLev4NoneEquipped", eWorldType, new AchievementData[]{
    		new AchievementData( "epos09_winbattle_lev4_noneequipped", "Simplicity, Strength", "Win a lv 4 battle without equipping any artifact", Item.ItemID.Gold, 200, 1)
    	});

    	kAchiManager.AddAchievement("SwordShieldArmorLevel8", eWorldType, new AchievementData[]{
    		new AchievementData( "epos10_sword_shield_armor_lev8", "Forged from Lava", "Reach sword and shield and armor level 8", Item.ItemID.Gem, 1, 1)
    	});

    	kAchiManager.AddAchievement("Evader5Row", eWorldType, new AchievementData[]{
    		new AchievementData( "epos11_ev5row", "Elusive Hero", "Evade 5 times in a row", Item.ItemID.Gold, 150, 1)
    	});

    	// Keys are plain strings with no compile-time check, so a change of spelling in a key such
    	// as this one is not caught by the compiler.
    	kAchiManager.AddAchievement("DiscoveEagleViewBattlefieldTower", eWorldType, new AchievementData[]{
    		new AchievementData( "epos10_eagleview1", "Dust to dust", "Discover the Battlefield Tower viewpoint", Item.ItemID.Gold, 150, 1)
    	});

    	kAchiManager.AddAchievement("DiscoveEagleViewLavicFields", eWorldType, new AchievementData[]{
    		new AchievementData( "epos11_eagleview2", "The Flaming Path", "Discover the Lavic Fields viewpoint", Item.ItemID.Gold, 120, 1)
    	});

    	// "Open Anchient's Chest $ times" with 2 becomes "Open Anchient's Chest 2 times"; the
    	// reward is one Potion rather than Gold or Gems.
    	kAchiManager.AddAchievement("AncientChest", eWorldType, new AchievementData[]{
    		new AchievementData( "epos12_anchch", "Relics", "Open Anchient's Chest $ times", Item.ItemID.Potion, 1, 2)
    	});

    	kAchiManager.AddAchievement("WinBowChallengeJars", eWorldType, new AchievementData[]{
    		new AchievementData( "epos13_bc_jars", "Smash it!", "Win Bow Challenge I", Item.ItemID.Gem, 1, 1)
    	});
    	kAchiManager.AddAchievement("WinBowChallengeBarrels", eWorldType, new AchievementData[]{
    		new AchievementData( "epos15_bc_barrels", "Explosive!", "Win Bow Challenge II", Item.ItemID.Gem, 1, 1)
    	});
    	kAchiManager.AddAchievement("WinBowChallengeBats", eWorldType, new AchievementData[]{
    		new AchievementData( "epos14_bc_bats", "FireFlap", "Win Bow Challenge III", Item.ItemID.Potion, 1, 1)
    	});

		// The first step has no '$' and a target of 1, while the next two substitute 10 and 30;
		// mixed phrasing within one array works because each step formats its own text.
		kAchiManager.AddAchievement("LongShot", eWorldType, new AchievementData[]{
    		new AchievementData( "epos04_longsht1", "A Fair Distance", "Hit a target from 50 yards or farther", Item.ItemID.Gold, 120, 1),
    		new AchievementData( "epos04_longsht2", "Never too far", "Hit $ targets from 50 yards or farther", Item.ItemID.Gem, 1, 10),
    		new AchievementData( "epos04_longsht3", "Could barely see them", "Hit $ targets from 50 yards or farther", Item.ItemID.Gem, 1, 30)
    	});

    	kAchiManager.AddAchievement("DestroyWithBow", eWorldType, new AchievementData[]{
    		new AchievementData( "epos02_bow1", "Marksgirl", "Destroy $ objects with Elenna's Bow", Item.ItemID.Gold, 100, 20),
    		new AchievementData( "epos02_bow2", "Sharpshooter", "Destroy $ objects with Elenna's Bow", Item.ItemID.Gem, 1, 60),
    		new AchievementData( "epos02_bow3", "Bow Master", "Destroy $ objects with Elenna's Bow", Item.ItemID.Gem, 2, 150)
    	});

    	kAchiManager.AddAchievement("DestroyRedCrystals", eWorldType, new AchievementData[]{
    		new AchievementData( "epos12_crystals", "Mineralogy", "Crush $ red crystals", Item.ItemID.Gold, 150, 20)
    	});

    	// Reward items can differ between steps of one achievement: 150 Gold, then a Potion, then
    	// 2 Gems.
    	kAchiManager.AddAchievement("KillBats", eWorldType, new AchievementData[]{
			new AchievementData( "epos01_bats1", "Bat Hunter", "Shoot down $ Bats", Item.ItemID.Gold, 150, 17),
			new AchievementData( "epos01_bats2", "Clean Sweep", "Shoot down $ Bats", Item.ItemID.Potion, 1, 35),
			new AchievementData( "epos01_bats3", "Disinfestation", "Shoot down $ Bats", Item.ItemID.Gem, 2, 85)
    	});

    	kAchiManager.AddAchievement("KillMosquitos", eWorldType, new AchievementData[]{
			new AchievementData( "epos30_mosq1", "Mosquito Hunter", "Shoot Down $ Mosquitos", Item.ItemID.Gold, 150, 15),
			new AchievementData( "epos30_mosq2", "Mosquito Repeller", "Shoot Down $ Mosquitos", Item.ItemID.Potion, 1, 30),
			new AchievementData( "epos30_mosq3", "Clear Sky", "Shoot Down $ Mosquitos", Item.ItemID.Gem, 1, 50)
    	});

    	// A single step with a target of 8 still uses '$', giving "Shoot 8 Flame Bats with
    	// explosive arrows".
    	kAchiManager.AddAchievement("KillFlameBatsExplosiveArrow", eWorldType, new AchievementData[]{
			new AchievementData( "epos01_bats_exp1", "Bats Go Boom!", "Shoot $ Flame Bats with explosive arrows", Item.ItemID.Gold, 200, 8)
    	});

    	kAchiManager.AddAchievement("CollectSecretGems", eWorldType, new AchievementData[]{
    		new AchievementData( "epos13_secretgems", "A glimpse of blue", "Shoot a gem hidden in the environment", Item.ItemID.Gold, 120, 1)
    	});

    	kAchiManager.AddAchievement("KillBlueMosquitos", eWorldType, new AchievementData[]{
    		new AchievementData( "epos03_mosq1", "A Shiny Presence", "Shoot down a Sapphire Mosquito", Item.ItemID.Gold, 150, 1)
    	});

    	kAchiManager.AddAchievement("ScareBeetles", eWorldType, new AchievementData[]{
    		new AchievementData( "epos09_betls1", "Burning Beetle", "Scare $ Burning Beetles", Item.ItemID.Gold, 150, 10),
    		new AchievementData( "epos09_betls2", "Beetlejuice", "Scare $ Burning Beetles", Item.ItemID.Potion, 1, 20),
    		new AchievementData( "epos09_betls3", "More Beetlejuice", "Scare $ Burning Beetles", Item.ItemID.Gem, 1, 50)
    	});

    	kAchiManager.AddAchievement("KillWithFire", eWorldType, new AchievementData[]{
    		new AchievementData( "epos06_fir1", "Fire with Fire", "Defeat a Fire Hound with the Fire Rune extra damage", Item.ItemID.Gem, 1, 1)
    	});

    	// Last EPOS registration; a new achievement for this world needs one more AddAchievement
    	// call here with a new key and a unique ID.
    	kAchiManager.AddAchievement("HitFragileRocks", eWorldType, new AchievementData[]{
    		new AchievementData( "epos29_fragile1", "Collapse!", "Blow up a pile of rocks", Item.ItemID.Gold, 120, 1)
    	});
	}
}
