/*
 * Gives gameplay code one place to read and buy upgrades. Saved levels, values and prices come
 * from Profile.GameState's EconomicsStates, the next-level rules from EconomicsConfig, and payment
 * goes through DiggerBoyInventory. _economicsConfig is created in Awake, so every config-backed
 * call needs Awake to have run first.
 */
using UnityEngine;
namespace EconomicsModel
{
    public class Economics : MonoBehaviour
    {
        private EconomicsConfig _economicsConfig;

        private void Awake()
        {
            _economicsConfig = new EconomicsConfig();
        }

        public void ResetUpgrades()
        {
            // Only Capacity and Laser are reset; OfflineEarnings keeps its level. InitUpgrades
            // then rebuilds the rules for the current zone index and adds state for any upgrade
            // that no longer exists.
            Profile.GameState.Instance.EconomicsStates.ResetUpgrade(UpgradeType.Capacity);
            Profile.GameState.Instance.EconomicsStates.ResetUpgrade(UpgradeType.Laser);
            _economicsConfig.InitUpgrades();
        }

        public bool IsMaxLevel(UpgradeType type)
        {
            var currentLevel = GetUpgradeCurrentLevel(type);
            var maxLevel = _economicsConfig.GetUpgradeConfig(type).MaxLevel;

            // A null MaxLevel means the upgrade is uncapped, so this returns false. Example: Laser
            // in zone 0 has max 16, so level 16 returns true.
            return maxLevel != null && currentLevel >= maxLevel;
        }

        public bool CanBuyUpgrade(UpgradeType type)
        {
            var upgradePrice = this.GetUpgradePrice(type);
            
            return Profile.GameState.Instance.DiggerBoyInventory.HasEnough(upgradePrice);
        }
        
        public void BuyUpgrade(UpgradeType type)
        {
            var diggerBoyInventory = Profile.GameState.Instance.DiggerBoyInventory;
            var upgradePrice = this.GetUpgradePrice(type);
            
            // If the balance is too low, the method returns without changing anything. Otherwise
            // the new value is computed from the pre-purchase state and stored along with the
            // price paid. The coins are taken next, and the displayed balance is refreshed last.
            if(diggerBoyInventory.HasEnough(upgradePrice) == false) return;

            Profile.GameState.Instance.EconomicsStates.UpdateUpgrade(type, GetUpgradeValue(type),upgradePrice);
            diggerBoyInventory.Take(upgradePrice);
            GameManager.Instance.UpdateCoins(diggerBoyInventory.GetBalance());
        }

        public int CalculateOfflineIncome(double passedMinutes)
        {
            // Example: 30 minutes at a value of 1.4 gives 42. The int cast truncates any fraction.
            return (int) (passedMinutes * this.GetOfflineEarningValue());
        }

        public int GetUpgradePrice(UpgradeType type)
        {
            var upgradeData = Profile.GameState.Instance.EconomicsStates.GetUpgradeData(type);
            var upgradeConfig = _economicsConfig.GetUpgradeConfig(type);

            return (int)upgradeConfig.PriceRule.Calculate(upgradeData);
        }

        public int GetUpgradePossibleCount(UpgradeType type)
        {
            var upgradeData = Profile.GameState.Instance.EconomicsStates.GetUpgradeData(type);
            var upgradeConfig = _economicsConfig.GetUpgradeConfig(type);
            var balance = Profile.GameState.Instance.DiggerBoyInventory.GetBalance();

            var possibleUpgradeCount = upgradeConfig.PriceRule.CalculatePossibleUpgradeCount(upgradeData, balance);

            var currentLevel = upgradeData.Level;
            // With a null MaxLevel this int? subtraction yields null, and comparing null is always
            // false. That is why the null check comes first. Example: max 16, level 10, 8
            // affordable gives needToLevelToMax 6, so the result is 6.
            var needToLevelToMax = upgradeConfig.MaxLevel - currentLevel;

            var result = upgradeConfig.MaxLevel is null || needToLevelToMax > possibleUpgradeCount
                ? possibleUpgradeCount
                : (int) needToLevelToMax;

            return result;
        }

        public float GetOfflineEarningValue()
        {
            return GetUpgradeCurrentValue(UpgradeType.OfflineEarnings);
        }
        
        public int GetCapacityValue()
        {
            // Value is a float; the cast drops any fraction.
            return (int)GetUpgradeCurrentValue(UpgradeType.Capacity);
        }
        
        public int GetLaserEnergyValue()
        {
            return (int)GetUpgradeCurrentValue(UpgradeType.Laser);
        }

        private int GetUpgradeCurrentLevel(UpgradeType type)
        {
            return Profile.GameState.Instance.EconomicsStates.GetUpgradeData(type).Level;
        }

        public int GetOfflineEarningLevel()
        {
            return GetUpgradeCurrentLevel(UpgradeType.OfflineEarnings);
        }
        
        public int GetLaserEnergyLevel()
        {
            return GetUpgradeCurrentLevel(UpgradeType.Laser);
        }
        
        public int GetCapacityLevel()
        {
            return GetUpgradeCurrentLevel(UpgradeType.Capacity);
        }

        private float GetUpgradeCurrentValue(UpgradeType type)
        {
            return Profile.GameState.Instance.EconomicsStates.GetUpgradeData(type).Value;
        }
        
        private float GetUpgradeValue(UpgradeType type)
        {
            var upgradeData = Profile.GameState.Instance.EconomicsStates.GetUpgradeData(type);
            var upgradeConfig = _economicsConfig.GetUpgradeConfig(type);

            // Gives the value the upgrade will have after the next purchase, computed by the value
            // Rule from the current state.
            return upgradeConfig.Rule.Calculate(upgradeData);
        }
    }
}
