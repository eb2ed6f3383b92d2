-- Beast Quest shipped database: the save tables with a new game's rows, the config values and the in-app catalogue.
-- The working database (persistentDataPath) is made from this file when absent, and anew when the data is wiped.

CREATE TABLE PlayerData (World TEXT PRIMARY KEY, PlayerLevel INTEGER, PlayerExp INTEGER, PlayerExpNext INTEGER, ArmorLevel INTEGER, SwordLevel INTEGER, ShieldLevel INTEGER, CurrentHP INTEGER, CurrentShieldEnergy INTEGER, TempCollectedTreasures INTEGER, LastGateName TEXT);
INSERT INTO PlayerData VALUES ('Nanook', 1, 0, 100, 1, 1, 1, 100, 100, 0, 'TP_BaseCamp');
INSERT INTO PlayerData VALUES ('Sepron', 1, 0, 100, 1, 1, 1, 100, 100, 0, 'TP_BaseCamp');
INSERT INTO PlayerData VALUES ('Ferno', 1, 0, 100, 1, 1, 1, 100, 100, 0, 'TP_BaseCamp');
INSERT INTO PlayerData VALUES ('Tagus', 1, 0, 100, 1, 1, 1, 100, 100, 0, 'TP_BaseCamp');
INSERT INTO PlayerData VALUES ('Epos', 1, 0, 100, 1, 1, 1, 100, 100, 0, 'TP_BaseCamp');
INSERT INTO PlayerData VALUES ('Arcta', 1, 0, 100, 1, 1, 1, 100, 100, 0, 'TP_BaseCamp');

CREATE TABLE GlobalData (ID INTEGER PRIMARY KEY, UnlockedStageNanook INTEGER, UnlockedStageSepron INTEGER, NanookStarted INTEGER, SepronStarted INTEGER, EposStarted INTEGER, Potions INTEGER, AduroAttempts INTEGER, AduroNoWins INTEGER, HasCoinsDoubler INTEGER, HasCoinsProtection INTEGER, HasCartographer INTEGER, HasCollector INTEGER, Gold INTEGER, Gems INTEGER);
INSERT INTO GlobalData VALUES (1, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);

CREATE TABLE AchievementData (ID TEXT PRIMARY KEY, CanCollect INTEGER, IsCompleted INTEGER, CurrentStep INTEGER, CarryOver INTEGER);

CREATE TABLE QuestStepData (StepID TEXT PRIMARY KEY, IsCompleted INTEGER, CurrentKills INTEGER, ItemsCollected INTEGER, InteractedCount INTEGER, FishesCatched INTEGER, RandomValue INTEGER, IsNew INTEGER);

CREATE TABLE GenericData (Name TEXT PRIMARY KEY, Value TEXT);

CREATE TABLE ConfigData (Name TEXT PRIMARY KEY, Value REAL);
INSERT INTO ConfigData VALUES ('LevelCap', 20);
INSERT INTO ConfigData VALUES ('XPNeedToLevelUp2', 100);
INSERT INTO ConfigData VALUES ('XPNeedToLevelUp3', 200);
INSERT INTO ConfigData VALUES ('XPNeedToLevelUp4', 300);
INSERT INTO ConfigData VALUES ('XPNeedToLevelUp5', 400);
INSERT INTO ConfigData VALUES ('XPNeedToLevelUp6', 500);
INSERT INTO ConfigData VALUES ('XPNeedToLevelUp7', 600);
INSERT INTO ConfigData VALUES ('XPNeedToLevelUp8', 700);
INSERT INTO ConfigData VALUES ('XPNeedToLevelUp9', 800);
INSERT INTO ConfigData VALUES ('XPNeedToLevelUp10', 900);
INSERT INTO ConfigData VALUES ('XPNeedToLevelUp11', 1000);
INSERT INTO ConfigData VALUES ('XPNeedToLevelUp12', 1100);
INSERT INTO ConfigData VALUES ('XPNeedToLevelUp13', 1200);
INSERT INTO ConfigData VALUES ('XPNeedToLevelUp14', 1300);
INSERT INTO ConfigData VALUES ('XPNeedToLevelUp15', 1400);
INSERT INTO ConfigData VALUES ('XPNeedToLevelUp16', 1500);
INSERT INTO ConfigData VALUES ('XPNeedToLevelUp17', 1600);
INSERT INTO ConfigData VALUES ('XPNeedToLevelUp18', 1700);
INSERT INTO ConfigData VALUES ('XPNeedToLevelUp19', 1800);
INSERT INTO ConfigData VALUES ('XPNeedToLevelUp20', 1900);
INSERT INTO ConfigData VALUES ('XPNeedToLevelUp21', 2000);
INSERT INTO ConfigData VALUES ('Arctic_Herb_Heal_Min', 10);
INSERT INTO ConfigData VALUES ('Arctic_Herb_Heal_Max', 20);
INSERT INTO ConfigData VALUES ('Blue_Mushroom_Heal_Min', 10);
INSERT INTO ConfigData VALUES ('Blue_Mushroom_Heal_Max', 20);
INSERT INTO ConfigData VALUES ('Coconut_Heal_Min', 10);
INSERT INTO ConfigData VALUES ('Coconut_Heal_Max', 20);
INSERT INTO ConfigData VALUES ('Tropical_Plant_Heal_Min', 10);
INSERT INTO ConfigData VALUES ('Tropical_Plant_Heal_Max', 20);
INSERT INTO ConfigData VALUES ('Coins_Doubler_Perc', 1);
INSERT INTO ConfigData VALUES ('Master_Collector_Perc_Shown', 0.5);
INSERT INTO ConfigData VALUES ('Daily_Gems_Prize', 1);
INSERT INTO ConfigData VALUES ('First_Blessing_Cost1', 50);
INSERT INTO ConfigData VALUES ('First_Blessing_Cost2', 100);
INSERT INTO ConfigData VALUES ('First_Blessing_Cost3', 200);
INSERT INTO ConfigData VALUES ('Second_Blessing_Cost', 1);
INSERT INTO ConfigData VALUES ('Third_Blessing_Cost', 2);
INSERT INTO ConfigData VALUES ('Gem_Finding_Probability_Tapping', 50);
INSERT INTO ConfigData VALUES ('Potion_Finding_Probability_Tapping', 50);
INSERT INTO ConfigData VALUES ('Mobile_Gems_Gift', 5);
INSERT INTO ConfigData VALUES ('Monster_Respawn_Time', 60);
INSERT INTO ConfigData VALUES ('Normal_Fishing_Prob', 70);
INSERT INTO ConfigData VALUES ('Rare_Fishing_Prob', 10);
INSERT INTO ConfigData VALUES ('Rest_Cost_Level1', 10);
INSERT INTO ConfigData VALUES ('Rest_Cost_Level3', 25);
INSERT INTO ConfigData VALUES ('Rest_Cost_Level7', 50);
INSERT INTO ConfigData VALUES ('BundleVersion_nanook', 1);
INSERT INTO ConfigData VALUES ('BundleVersion_sepron', 1);
INSERT INTO ConfigData VALUES ('BundleVersion_ferno', 1);
INSERT INTO ConfigData VALUES ('BundleVersion_tagus', 1);
INSERT INTO ConfigData VALUES ('BundleVersion_epos', 1);
INSERT INTO ConfigData VALUES ('BundleVersion_arcta', 1);

-- currencyType: 0 = CASH (real money, through the billing), 1 = GEMS (paid in game).
CREATE TABLE InappData (ProductKey TEXT PRIMARY KEY, price REAL, quantity INTEGER, gems INTEGER, coins INTEGER, potions INTEGER, bestValue INTEGER, currencyType INTEGER);
INSERT INTO InappData VALUES ('purchase_gems_0', 0.99, 20, 0, 0, 0, 0, 0);
INSERT INTO InappData VALUES ('purchase_gems_1', 3.99, 100, 0, 0, 0, 0, 0);
INSERT INTO InappData VALUES ('purchase_gems_2', 9.99, 300, 0, 0, 0, 0, 0);
INSERT INTO InappData VALUES ('purchase_gems_3', 24.99, 850, 0, 0, 0, 1, 0);
INSERT INTO InappData VALUES ('purchase_gems_4', 0, 1, 0, 0, 0, 0, 0);
INSERT INTO InappData VALUES ('purchase_gems_5', 49.99, 2000, 0, 0, 0, 0, 0);
INSERT INTO InappData VALUES ('purchase_coins_0', 1, 120, 0, 0, 0, 0, 1);
INSERT INTO InappData VALUES ('purchase_coins_1', 2, 250, 0, 0, 0, 0, 1);
INSERT INTO InappData VALUES ('purchase_coins_2', 4, 550, 0, 0, 0, 0, 1);
INSERT INTO InappData VALUES ('purchase_coins_3', 8, 1250, 0, 0, 0, 1, 1);
INSERT INTO InappData VALUES ('purchase_helper_0', 30, 1, 0, 0, 0, 0, 1);
INSERT INTO InappData VALUES ('purchase_helper_1', 30, 1, 0, 0, 0, 0, 1);
INSERT INTO InappData VALUES ('purchase_helper_2', 30, 1, 0, 0, 0, 0, 1);
INSERT INTO InappData VALUES ('purchase_helper_3', 30, 1, 0, 0, 0, 0, 1);
INSERT INTO InappData VALUES ('purchase_pack_0', 1.29, 1, 15, 750, 3, 0, 0);
INSERT INTO InappData VALUES ('purchase_pack_1', 2.49, 1, 45, 2000, 8, 0, 0);
