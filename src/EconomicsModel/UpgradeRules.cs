/*
 * An UpgradeConfig holds base Price, base Value, an optional MaxLevel and two rules. Its PriceRule
 * gives the next purchase price and its Rule gives the next value, both from the current
 * UpgradeData. PercentageBasedRule compounds by a percentage, and IncrementingBasedRule adds a
 * term. Each keeps a table from threshold level to setting. Before every calculation it reloads
 * the field for the level in question.
 */
using System.Collections.Generic;
using System.Linq;
using Profile.Economics;

namespace EconomicsModel
{
    public class UpgradeConfig
    {
        public UpgradeType Type;

        public UpgradeConfig(UpgradeType type, float price, float value, int? maxLevel = null)
        {
            Type = type;
            Price = price;
            Value = value;
            MaxLevel = maxLevel;
        }
        
        public float Price { get; set; }
        
        public float Value { get; set; }
        
        public UpgradeRule PriceRule { get; set; }
        
        public UpgradeRule Rule { get; set; }
        
        public int? MaxLevel { get; set; }
    }

    public abstract class UpgradeRule
    {
        /// <summary>
        /// The price branch returns the base Price at level 0 and otherwise works from the stored
        /// price. The value branch always works from the stored value.
        /// </summary>
        protected readonly bool _isPriceRule;
        protected readonly UpgradeConfig UpgradeConfig;

        public abstract float Calculate(UpgradeData upgradeData);
        public abstract int CalculatePossibleUpgradeCount(UpgradeData upgradeData, float balance);

        protected UpgradeRule(UpgradeConfig upgradeConfig, bool isPriceRule)
        {
            UpgradeConfig = upgradeConfig;
            _isPriceRule = isPriceRule;
        }
    }

    public class PercentageBasedRule : UpgradeRule
    {
        protected Dictionary<int, float> LevelToPercentage { get; private set; }

        protected float _percentage;

        public PercentageBasedRule(UpgradeConfig upgradeConfig, bool isPriceRule) : base(upgradeConfig, isPriceRule)
        {
            LevelToPercentage = new Dictionary<int, float>();
        }

        public void AddUpgradePercentage(int percentage, int level = 0)
        {
            // Adding the same level again overwrites it. Level 0 also seeds _percentage directly.
            LevelToPercentage[level] = percentage;
            if (level == 0)
                _percentage = percentage;
        }

        public override float Calculate(UpgradeData upgradeData)
        {
            SetCorrectPercentage(upgradeData.Level);
            if (_isPriceRule)
            {
                return upgradeData.Level == 0 ? UpgradeConfig.Price : CalculatePercentage(upgradeData.Price);
            }

            return CalculatePercentage(upgradeData.Value);
        }

        /// <summary>
        /// Example: 200 + 200 / 100 * 20 = 240.
        /// </summary>
        private float CalculatePercentage(float num) => num + (num / 100f) * _percentage;

        private void SetCorrectPercentage(int level)
        {
            // Takes the last qualifying entry in the dictionary's enumeration order. The configs
            // add thresholds in ascending level order, so this lands on the highest threshold at
            // or below the level.
            foreach (var pair in LevelToPercentage.Where(pair => pair.Key <= level))
            {
                _percentage = pair.Value;
            }
        }

        public override int CalculatePossibleUpgradeCount(UpgradeData upgradeData, float balance)
        {
            var numberOfPossibleUpgrades = 0;

            SetCorrectPercentage(upgradeData.Level);
            // Price of the very next level, truncated to int like every later step.
            var levelUpPrice = upgradeData.Level == 0 ? (int) UpgradeConfig.Price : (int) CalculatePercentage(upgradeData.Price);
            var diff = levelUpPrice;

            // A step price truncated to zero stops the loop so it cannot count forever.
            while (diff > 0 && levelUpPrice <= balance)
            {
                // levelUpPrice is the running total of all counted levels. Example at level 0 with
                // base 200, 20% and balance 500: 200 counts as 1, then 200 + 240 = 440 counts as
                // 2, then 440 + 288 = 728 exceeds the balance, so the result is 2.
                numberOfPossibleUpgrades++;
                SetCorrectPercentage(upgradeData.Level + numberOfPossibleUpgrades);
                // Each step's price comes from the previous step's price using that level's
                // percentage, truncated each time.
                diff = (int) CalculatePercentage(diff);
                levelUpPrice += diff;
            }

            return numberOfPossibleUpgrades;
        }
    }
    
    public class IncrementingBasedRule : UpgradeRule
    {
        private Dictionary<int, float> LevelToTerm { get; set; }
        private float _term;

        public IncrementingBasedRule(UpgradeConfig upgradeConfig, bool isPriceRule) : base(upgradeConfig,isPriceRule)
        {
            LevelToTerm = new Dictionary<int, float>();
        }

        public void AddUpgradeTerm(float term, int level = 0)
        {
            LevelToTerm[level] = term;
            if (level == 0)
                _term = term;
        }

        /// <summary>
        /// The value path returns stored value plus term. The price path returns base Price at
        /// level 0, otherwise stored price plus term.
        /// </summary>
        public override float Calculate(UpgradeData upgradeData)
        {
            SetCorrectTerm(upgradeData.Level);
            if (_isPriceRule)
            {
                return upgradeData.Level == 0 ? UpgradeConfig.Price : upgradeData.Price + _term;
            }

            return upgradeData.Value + _term;
        }

        public override int CalculatePossibleUpgradeCount(UpgradeData upgradeData, float balance)
        {
            var numberOfPossibleUpgrades = 0;

            SetCorrectTerm(upgradeData.Level);
            var levelUpPrice = upgradeData.Level == 0 ? UpgradeConfig.Price : upgradeData.Price + _term;
            var totalPrice = levelUpPrice;

            // totalPrice accumulates step prices, each one term larger than the last. Example at
            // level 0 with Price 10, term 2 and balance 40: 10 counts as 1, 22 as 2, 36 as 3, then
            // 52 exceeds the balance, so the result is 3.
            while (levelUpPrice > 0 && totalPrice <= balance)
            {
                numberOfPossibleUpgrades++;
                SetCorrectTerm(upgradeData.Level + numberOfPossibleUpgrades);
                levelUpPrice += _term;
                totalPrice += levelUpPrice;
            }

            return numberOfPossibleUpgrades;
        }

        private void SetCorrectTerm(int level)
        {
            // Same threshold selection as PercentageBasedRule: the last entry at or below the
            // level, in insertion order.
            foreach (var pair in LevelToTerm.Where(pair => pair.Key <= level))
            {
                _term = pair.Value;
            }
        }
    }
}
