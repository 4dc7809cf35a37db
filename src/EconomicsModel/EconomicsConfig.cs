/*
 * Builds the upgrade rules for Laser, Capacity and OfflineEarnings. Each gets a base price and
 * value, a price rule and a value rule. Per-zone tables hold ten entries, so the current zone
 * index must be 0-9. InitUpgrades replaces the whole dictionary and can run again later, as
 * Economics.ResetUpgrades does. It also adds a starting state to EconomicsStates for any upgrade
 * that has none.
 */
using System.Collections.Generic;
using Profile.Economics;

namespace EconomicsModel
{
    public class EconomicsConfig
    {
        /// <summary>
        /// Same shared EconomicsStates object that Economics reads through GameState; it is held
        /// here so InitUpgrades can seed missing entries.
        /// </summary>
        private readonly EconomicsStates _economicsStates;
        private Dictionary<UpgradeType, UpgradeConfig> _upgradesConfig;

        public EconomicsConfig()
        {
            _economicsStates = Profile.GameState.Instance.EconomicsStates;
            InitUpgrades();
        }

        public void InitUpgrades()
        {
            // The zone index is read only here, so the rules reflect the zone current at
            // construction or at the last InitUpgrades call.
            var zoneIndex = Profile.GameState.Instance.CommonStates.GetCurrentZoneIndex();
            var laserUpgradeConfig = GetLaserUpgradeRule(zoneIndex);
            var capacityUpgradeConfig = GetCapacityUpgradeRule(zoneIndex);
            var offlineEarningUpgradeConfig = GetOfflineEarningUpgradeRule();
            
            _upgradesConfig = new Dictionary<UpgradeType, UpgradeConfig>()
            {
                { UpgradeType.Laser, laserUpgradeConfig},
                { UpgradeType.Capacity, capacityUpgradeConfig},
                { UpgradeType.OfflineEarnings , offlineEarningUpgradeConfig}
            };

            // Only seeds when no state exists, so existing progress is kept; the new entry takes
            // the config's base Value.
            if (_economicsStates.UpgradeExists(UpgradeType.Capacity) == false)
                _economicsStates.AddUpgrade(UpgradeType.Capacity, 0, capacityUpgradeConfig.Value, 0);

            if (_economicsStates.UpgradeExists(UpgradeType.Laser) == false)
                _economicsStates.AddUpgrade(UpgradeType.Laser, 0, laserUpgradeConfig.Value, 0);

            if (_economicsStates.UpgradeExists(UpgradeType.OfflineEarnings) == false)
                _economicsStates.AddUpgrade(UpgradeType.OfflineEarnings, 0, offlineEarningUpgradeConfig.Value, 0);
        }

        private static OfflineEarningUpgradeConfig GetOfflineEarningUpgradeRule()
        {
            
            // Offline earning starts at price 200 and value 1.4. Economics multiplies elapsed
            // minutes by this value to get the offline income.
            var offlineEarningUpgradeConfig = new OfflineEarningUpgradeConfig(price: 200f, value: 1.4f, initialRewardAfterMinTime: 40f, minTimeInMinutes: 5f, maxTimeInMinutes: 480f);
            var offlineEarningPricePercentageBasedRule = new PercentageBasedRule(offlineEarningUpgradeConfig, isPriceRule: true);
            // The price grows 20% per level and the value 10% per level, both from level 0. After
            // a first purchase at 200, the next price is 240 and the value goes from 1.4 to 1.54.
            offlineEarningPricePercentageBasedRule.AddUpgradePercentage(20,0);
            var offlineEarningPercentageBasedRule = new PercentageBasedRule(offlineEarningUpgradeConfig, isPriceRule: false);
            offlineEarningPercentageBasedRule.AddUpgradePercentage(10, 0);

            offlineEarningUpgradeConfig.PriceRule = offlineEarningPricePercentageBasedRule;
            offlineEarningUpgradeConfig.Rule = offlineEarningPercentageBasedRule;

            return offlineEarningUpgradeConfig;
        }

        private static UpgradeConfig GetCapacityUpgradeRule(int zoneIndex)
        {
            //Balance
            List<int> basePriceForCapacityUpgrade = new List<int>()
                {200, 230, 260, 290, 320, 350, 380, 410, 430, 450};
            List<int> defaultCapacityValues = new List<int>()
                {15, 15, 15, 15, 15, 15, 15, 15, 15, 15};

            List<int> capacityUpgradePricePercentageBasedRule = new List<int>()
                {20, 20, 20, 20, 20, 20, 20, 20, 20, 20};
            List<int> firstIncreaseCapacityUpgradePricePercentageBasedRule = new List<int>()
                {12, 12, 12, 12, 12, 12, 12, 12, 12, 12};
            List<int> secondIncreaseCapacityUpgradePricePercentageBasedRule = new List<int>()
                {6, 6, 6, 6, 6, 6, 6, 6, 6, 6};

            List<int> firstLevelIncrementingValue = new List<int>()
                {1, 1, 1, 1, 1, 1, 1, 1, 1, 1};
            List<int> secondLevelIncrementingValue = new List<int>()
                {2, 2, 2, 2, 2, 2, 2, 2, 2, 2};
            List<int> thirdLevelIncrementingValue = new List<int>()
                {3, 3, 3, 3, 3, 3, 3, 3, 3, 3};
            List<int> fourthLevelIncrementingValue = new List<int>()
                {4, 4, 4, 4, 4, 4, 4, 4, 4, 4};
            List<int> fifthLevelIncrementingValue = new List<int>()
                {5, 5, 5, 5, 5, 5, 5, 5, 5, 5};
            List<int> sixthLevelIncrementingValue = new List<int>()
                { 6, 6, 6, 6, 6, 6, 6, 6, 6, 6 };

            List<int> seventhLevelIncrementingValue = new List<int>()
                { 7, 7, 7, 7, 7, 7, 7, 7, 7, 7 };

            List<int> eighthLevelIncrementingValue = new List<int>()
                { 8, 8, 8, 8, 8, 8, 8, 8, 8, 8 };

            List<int> ninthLevelIncrementingValue = new List<int>()
                { 9, 9, 9, 9, 9, 9, 9, 9, 9, 9 };
            
            // Capacity starts at value 15, and its base price comes from the zone's table entry.
            // Capacity has no MaxLevel, so it is uncapped.
            var capacityUpgradeConfig = new UpgradeConfig(UpgradeType.Capacity, price: basePriceForCapacityUpgrade[zoneIndex], value: defaultCapacityValues[zoneIndex]);
            var capacityUpgradePercentageBasedRule = new PercentageBasedRule(capacityUpgradeConfig, isPriceRule: true);
            // The price rule uses 20% per level from level 0, 12% from level 20 and 6% from level
            // 37. The level thresholds are fixed here; only the percentages come from the per-zone
            // tables.
            capacityUpgradePercentageBasedRule.AddUpgradePercentage(capacityUpgradePricePercentageBasedRule[zoneIndex],0);
            capacityUpgradePercentageBasedRule.AddUpgradePercentage(firstIncreaseCapacityUpgradePricePercentageBasedRule[zoneIndex], 20);
            capacityUpgradePercentageBasedRule.AddUpgradePercentage(secondIncreaseCapacityUpgradePricePercentageBasedRule[zoneIndex], 37);
            var capacityUpgradeIncrementingBasedRule = new IncrementingBasedRule(capacityUpgradeConfig, isPriceRule: false);
            // The value rule adds a term per level: 1 until level 5, then 2, 3 from level 10, and
            // so on up to 9 from level 39. For example, capacity goes from 15 to 16 on the first
            // purchase.
            capacityUpgradeIncrementingBasedRule.AddUpgradeTerm(firstLevelIncrementingValue[zoneIndex]);
            capacityUpgradeIncrementingBasedRule.AddUpgradeTerm(secondLevelIncrementingValue[zoneIndex], 5);
            capacityUpgradeIncrementingBasedRule.AddUpgradeTerm(thirdLevelIncrementingValue[zoneIndex], 10);
            capacityUpgradeIncrementingBasedRule.AddUpgradeTerm(fourthLevelIncrementingValue[zoneIndex], 14);
            capacityUpgradeIncrementingBasedRule.AddUpgradeTerm(fifthLevelIncrementingValue[zoneIndex], 19);
            capacityUpgradeIncrementingBasedRule.AddUpgradeTerm(sixthLevelIncrementingValue[zoneIndex], 24); 
            capacityUpgradeIncrementingBasedRule.AddUpgradeTerm(seventhLevelIncrementingValue[zoneIndex], 29);
            capacityUpgradeIncrementingBasedRule.AddUpgradeTerm(eighthLevelIncrementingValue[zoneIndex], 34); 
            capacityUpgradeIncrementingBasedRule.AddUpgradeTerm(ninthLevelIncrementingValue[zoneIndex], 39);
            
            capacityUpgradeConfig.PriceRule = capacityUpgradePercentageBasedRule;
            capacityUpgradeConfig.Rule = capacityUpgradeIncrementingBasedRule;
            
            return capacityUpgradeConfig;
        }

        private static UpgradeConfig GetLaserUpgradeRule(int zoneIndex)
        {
            //Balance
            List<int> basePriceForLaserUpgrade = new List<int>()
                {200, 230, 260, 290, 320, 350, 380, 410, 430, 450};
            List<int> defaultLaserValues = new List<int>()
                {3, 3, 3, 3, 3, 3, 3, 3, 3, 3};

            List<int> laserUpgradePricePercentageBasedRule = new List<int>()
                {20, 20, 20, 20, 20, 20, 20, 20, 20, 20};
            List<int> firstIncreaseLaserUpgradePricePercentageBasedRule = new List<int>()
                {12, 12, 12, 12, 12, 12, 12, 12, 12, 12};
            List<int> secondIncreaseLaserUpgradePricePercentageBasedRule = new List<int>()
                {6, 6, 6, 6, 6, 6, 6, 6, 6, 6};

            List<int> firstLevelIncreasePercentage = new List<int>()
                {10, 10, 10, 10, 10, 10, 10, 10, 10, 10};

            // Per-zone cap for laser levels, passed as MaxLevel; Economics uses it in IsMaxLevel
            // and GetUpgradePossibleCount.
            List<int> maxLevel = new List<int>() { 16,20,24,27,30,32,35, 10, 10, 10 };

            var laserUpgradeConfig = new UpgradeConfig(UpgradeType.Laser, basePriceForLaserUpgrade[zoneIndex], defaultLaserValues[zoneIndex], maxLevel[zoneIndex]);
            var laserUpgradePercentageBasedRule = new PercentageBasedRule(laserUpgradeConfig, isPriceRule: true);
            // Same price schedule as capacity: 20% from level 0, 12% from level 20, 6% from level
            // 37.
            laserUpgradePercentageBasedRule.AddUpgradePercentage(laserUpgradePricePercentageBasedRule[zoneIndex],0);
            laserUpgradePercentageBasedRule.AddUpgradePercentage(firstIncreaseLaserUpgradePricePercentageBasedRule[zoneIndex], 20);
            laserUpgradePercentageBasedRule.AddUpgradePercentage(secondIncreaseLaserUpgradePricePercentageBasedRule[zoneIndex], 37);
            // The value rule is a CeilPercentageBasedRule given 10 as its only, level-0
            // percentage.
            var laserUpgradeCeilPercentageBasedRule = new CeilPercentageBasedRule(laserUpgradeConfig, isPriceRule: false);
            laserUpgradeCeilPercentageBasedRule.AddUpgradePercentage(firstLevelIncreasePercentage[zoneIndex]);
            
            laserUpgradeConfig.PriceRule = laserUpgradePercentageBasedRule;
            laserUpgradeConfig.Rule = laserUpgradeCeilPercentageBasedRule;

            return laserUpgradeConfig;
        }

        public UpgradeConfig GetUpgradeConfig(UpgradeType type)
        {
            // Throws KeyNotFoundException for any type other than the three registered in
            // InitUpgrades.
            return _upgradesConfig[type];
        }
    }
}
