/*
 * Chooses the percentage for the upgrade's current level on every calculation and then runs the
 * inherited calculation, so the rate can change as the level rises.
 */
using Profile.Economics;

namespace EconomicsModel
{
    public class DynamicPercentageBasedRule : PercentageBasedRule
    {
        public DynamicPercentageBasedRule(UpgradeConfig upgradeConfig, bool isPriceRule)
            : base(upgradeConfig, isPriceRule)
        {
        }

        public override float Calculate(UpgradeData upgradeData)
        {
            SetCorrectPercentage(upgradeData.Level);
            return base.Calculate(upgradeData);
        }

        private void SetCorrectPercentage(int level)
        {
            // Every entry is visited, and the last one in enumeration order whose key is at most
            // the level wins; with keys 0, 5 and 10 at level 7, the value for 5 is used. If no key
            // qualifies, _percentage keeps its earlier value.
            foreach (var pair in LevelToPercentage)
            {
                if (pair.Key <= level)
                {
                    _percentage = pair.Value;
                }
            }
        }
    }
}
