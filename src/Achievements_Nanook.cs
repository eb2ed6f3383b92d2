/*
 * Registers the NANOOK world's achievements with the AchievementsManager singleton: the world's
 * entry in the passed dictionary is reset to an empty dictionary, then each achievement key is
 * added with its world type and an ordered array of steps. Unlike the EPOS set, the descriptions
 * spell out their numbers instead of using '$', so the debug text does not follow TotalSteps,
 * while GetLocalizedDescription still replaces any '$' found in the localized string.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



public class Achievements_Nanook
{
	public Achievements_Nanook()
	{
	}

	/// <summary>
	/// kWorldsAchies must not be null; assigning through the indexer replaces any NANOOK dictionary
	/// already present.
	/// </summary>
	public static void Create( ref Dictionary<WorldGame.WorldType, Dictionary<String, Achievement>> kWorldsAchies )
	{
		WorldGame.WorldType eWorldType = WorldGame.WorldType.NANOOK;
		kWorldsAchies[eWorldType] = new Dictionary<String, Achievement>();
		AchievementsManager kAchiManager = AchievementsManager.Instance;

		// TotalSteps comes only from the last argument, here 5, 15 and 35; the count in the
		// description is literal text, so editing one does not update the other.
		kAchiManager.AddAchievement("CompleteQuests", eWorldType, new AchievementData[]{
				new AchievementData("00_3q", "Apprentice Traveller", "Complete 5 Quests", Item.ItemID.Gold, 100, 5),
				new AchievementData("00_10q", "Journeyman Traveller", "Complete 15 Quests", Item.ItemID.Gem, 1, 15),
				new AchievementData("00_20q", "Loremaster", "Complete 35 Quests", Item.ItemID.Gem, 1, 35)
			});

		// The digits inside an ID such as '01_1kgd' are never read; the target is the 500 passed
		// last, and the ID only serves as the database primary key and the 'achievement_desc_'
		// localization suffix.
		kAchiManager.AddAchievement("CollectGold", eWorldType, new AchievementData[]{
			new AchievementData("01_1kgd", "Fistful of Gold", "Collect 500 Gold", Item.ItemID.Gold, 120, 500),
			new AchievementData("01_15kgd", "A Bag Full of Gold", "Collect 3500 Gold", Item.ItemID.Gem, 1, 3500),
			new AchievementData("01_150kgd", "Greedy", "Collect 15.000 Gold", Item.ItemID.Gem, 2, 15000)
		});

		// A one-element array registers a single-step achievement: 200 Gold for a target of 10.
		kAchiManager.AddAchievement("CollectGems", eWorldType, new AchievementData[]{
			new AchievementData("02_500gm", "My Bag Shines", "Collect 10 Gems", Item.ItemID.Gold, 200, 10)
		});

		// Two steps may both pay Gold (150 then 250) before the last pays one Gem, because reward
		// type and amount are set per step.
		kAchiManager.AddAchievement("DrinkPots", eWorldType, new AchievementData[]{
			new AchievementData("03_3p", "Trust ye Doc!", "Drink 3 Potions", Item.ItemID.Gold, 150, 3),
			new AchievementData("03_5p", "Hard times", "Drink 10 Potions", Item.ItemID.Gold, 250, 10),
			new AchievementData("03_10p", "Cheers!", "Drink 20 Potions", Item.ItemID.Gem, 1,20)
		});

		kAchiManager.AddAchievement("CollectStuff", eWorldType, new AchievementData[]{
				new AchievementData("21_clcnk1", "Picking stuff", "Collect 15 items", Item.ItemID.Gold, 100, 15),
				new AchievementData("21_clcnk2", "Can't stop picking stuff", "Collect 50 items", Item.ItemID.Gem, 1, 50),
				new AchievementData("21_clcnk3", "The Harvester", "Collect 225 items", Item.ItemID.Gem, 2, 225)
			});

		// Progress toward this 500 target is held in CurrentStep, which the constructor starts at
		// 0.
		kAchiManager.AddAchievement("TapTap", eWorldType, new AchievementData[]{
				new AchievementData("05_500tt", "Tap tap .. who's there?", "Collect 500 Gold coins by tapping on the environment", Item.ItemID.Gem, 1, 500)
			});

		// TotalSteps 1 is used for one-off actions, and the description carries no count.
		kAchiManager.AddAchievement("SwordMax", eWorldType, new AchievementData[]{
				new AchievementData("06_swmax", "Blade Master", "Upgrade your sword level", Item.ItemID.Gem, 1, 1)
			});

		kAchiManager.AddAchievement("ScareRabbits", eWorldType, new AchievementData[]{
            new AchievementData("08_sdhnk1", "Scare the hare", "Scare 10 rabbits", Item.ItemID.Gold, 100, 10),
			new AchievementData("08_sdhnk2", "Hush Hush", "Scare 20 rabbits", Item.ItemID.Gold, 260, 20),
            new AchievementData("08_sdhnk3", "Bunny-Bully", "Scare 40 rabbits", Item.ItemID.Gem, 1, 40)
		});

        // IDs here have no world prefix ('22_fndtr1'), which keeps them distinct from the
        // 'epos01_q1' and 'spr_fndtr1' IDs registered under the same FindTreasures key for other
        // worlds.
        kAchiManager.AddAchievement("FindTreasures", eWorldType, new AchievementData[]{
                new AchievementData("22_fndtr1", "Treasure Hunter", "Find and open 7 Treasure chests", Item.ItemID.Gold, 150, 7),
                new AchievementData("22_fndtr2", "Don't need a map", "Find and open 17 Treasure chests", Item.ItemID.Gem, 1, 17),
                new AchievementData("22_fndtr3", "Icy Plains Master", "Find and open 30 Treasure chests", Item.ItemID.Gem, 3, 30)
			});

		// Step IDs need not share a stem: '09_trshld', '09_irnshld' and '09_tbasti' are all steps
		// of TrustyShield, grouped only by the array they sit in.
		kAchiManager.AddAchievement("TrustyShield", eWorldType, new AchievementData[]{
				new AchievementData("09_trshld", "Trusty Shield", "Block (or perfect block) 25 attacks", Item.ItemID.Gold, 120, 25),
				new AchievementData("09_irnshld", "Iron Tower", "Block (or perfect block) 75 attacks", Item.ItemID.Gold, 220, 75),
				new AchievementData("09_tbasti", "The Bastion", "Block (or perfect block) 300 attacks", Item.ItemID.Gem, 1, 300)
			});

		kAchiManager.AddAchievement("StreetFighter", eWorldType, new AchievementData[]{
				new AchievementData("11_combmastr1", "Determined Fighter", "Execute 20 combos with at least 6 hits", Item.ItemID.Gold, 150, 20),
				new AchievementData("11_combmastr2", "Relentless Fighter", "Execute 80 combos with at least 6 hits", Item.ItemID.Gold, 260, 80),
				new AchievementData("11_combmastr3", "The Fury", "Execute 300 combos with at least 6 hits", Item.ItemID.Gem, 1, 300)
			});

		kAchiManager.AddAchievement("TheWall", eWorldType, new AchievementData[]{
				new AchievementData("10_twall", "The Wall", "Execute 20 perfect blocks", Item.ItemID.Gold, 150, 20)
			});

		kAchiManager.AddAchievement("Evader", eWorldType, new AchievementData[]{
            new AchievementData("12_evadr1", "Nimble Fighter", "Evade 25 attacks", Item.ItemID.Gold, 120, 25),
            new AchievementData("12_shadw2", "The Shadow", "Evade 100 attacks", Item.ItemID.Gold, 250, 100),
            new AchievementData("12_ghost3", "The Ghost", "Evade 250 attacks", Item.ItemID.Gem, 1, 250)
		});

        kAchiManager.AddAchievement("StrongAttack", eWorldType, new AchievementData[]{
            new AchievementData("28_strAttack1", "Power Hitter", "Execute 10 charged attacks", Item.ItemID.Gold, 100, 10),
            new AchievementData("28_strAttack2", "Mighty Blows", "Execute 50 charged attacks", Item.ItemID.Gem, 1, 50),
            new AchievementData("28_strAttack3", "The Hammer", "Execute 150 charged attacks", Item.ItemID.Gem, 2, 150)
        });

        kAchiManager.AddAchievement("KillLesserMobs", eWorldType, new AchievementData[]{
            new AchievementData("14_kllmobs1", "Pest control", "Defeat 10 Lesser Monsters", Item.ItemID.Gold, 100, 10),
            new AchievementData("14_kllmobs2", "Fight for the Glory", "Defeat 50 Lesser Monsters", Item.ItemID.Gold, 250, 50),
            new AchievementData("14_kllmobs3", "Hand of Justice", "Defeat 160 Lesser Monsters", Item.ItemID.Gem, 1, 160)
        });

        // Target 1 with a reward of 3 Gems; the level named in the description is not passed as a
        // value.
        kAchiManager.AddAchievement("ReachLv12", eWorldType, new AchievementData[]{
            new AchievementData("13_rchlvlnk2", "Winter Hero", "Reach Equipment Level 12", Item.ItemID.Gem, 3, 1)
		});

		// Targets are 1000, 5000 and 15000 while the text speaks of 1, 5 and 15 miles; the two are
		// set independently.
		kAchiManager.AddAchievement("Walk", eWorldType, new AchievementData[]{
				new AchievementData("16_wlkmls", "My Feet Hurt", "Walk for 1 mile", Item.ItemID.Gold, 120, 1000),
				new AchievementData("16_wlkmls2", "A Long Journey", "Walk for 5 miles", Item.ItemID.Gem, 1, 5000),
            	new AchievementData("16_wlkmls3", "Next time bring Storm along", "Walk for 15 miles", Item.ItemID.Gem, 2, 15000)
			});

		kAchiManager.AddAchievement("RepairShield", eWorldType, new AchievementData[]{
				new AchievementData("18_rprshnk1", "Brand New", "Repair your shield 5 times", Item.ItemID.Gold, 100, 5),
				new AchievementData("18_rprshnk2", "Shiny New", "Repair your shield 12 times", Item.ItemID.Potion, 1, 12),
				new AchievementData("18_rprshnk3", "A Friend Restored", "Repair your shield 30 times", Item.ItemID.Gem, 1, 30)
			});

		// Single step with a Potion reward; like every step built by the constructor it starts
		// with CanCollect and IsCompleted false.
		kAchiManager.AddAchievement("Revive", eWorldType, new AchievementData[]{
				new AchievementData("19_rvvcnk", "While there's blood in my veins", "Revive once", Item.ItemID.Potion, 1, 1)
			});

		kAchiManager.AddAchievement("AduroChest", eWorldType, new AchievementData[]{
				new AchievementData("15_amcnk", "Aduro's Gambit", "Open Aduro's Magic Chest 10 times", Item.ItemID.Gem, 1, 10)
			});

		kAchiManager.AddAchievement("Rest", eWorldType, new AchievementData[]{
            new AchievementData("20_rstnk", "Call it a day", "Use the Tent to rest with less than 15 hp", Item.ItemID.Potion, 1, 1)
        });	

        kAchiManager.AddAchievement("Blessed", eWorldType, new AchievementData[]{
            new AchievementData("25_blessed", "Blessed", "Use Aduro's Blessing once", Item.ItemID.Potion, 1, 1)
			});

        kAchiManager.AddAchievement("SecretWall", eWorldType, new AchievementData[]{
            new AchievementData("26_secretWall", "Concealed riches", "Open a secret wall", Item.ItemID.Gold, 100, 1)
            });

        // '25_dscfwrvr' and '25_blessed' share a prefix but are different strings, so both can
        // serve as primary keys.
        kAchiManager.AddAchievement("DiscoverFrostwindRiver", eWorldType, new AchievementData[]{
            new AchievementData("25_dscfwrvr", "Beautiful Nature", "Discover the Frostwind River viewpoint", Item.ItemID.Gold, 150, 1)
            });

        kAchiManager.AddAchievement("WinFastBattle", eWorldType, new AchievementData[]{
            new AchievementData("17_fstbtlnk", "I'm in a hurry", "Win a level 4 battle in less than 35 seconds", Item.ItemID.Gem, 1, 1)
            });

        kAchiManager.AddAchievement("WinCleanBattle", eWorldType, new AchievementData[]{
            new AchievementData("23_cleanbtlnk", "Not a scratch", "Win a level 4 battle without taking damage", Item.ItemID.Gold, 250, 1)
            });

        // Last NANOOK registration; the three battle achievements pass only TotalSteps 1, and
        // nothing here encodes the battle level, time limit or other condition.
        kAchiManager.AddAchievement("NoShield", eWorldType, new AchievementData[]{
            new AchievementData("24_noShield", "Shield? What shield?", "Win a level 4 battle without blocking", Item.ItemID.Gold, 300, 1)
            });

    }
}
