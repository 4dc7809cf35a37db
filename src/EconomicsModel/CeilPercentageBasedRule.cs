/*
 * Rounds the inherited percentage-based result up to the next whole number, so it is never less
 * than the unrounded figure.
 */
using Profile.Economics;
using UnityEngine;

namespace EconomicsModel
{
    public class CeilPercentageBasedRule : PercentageBasedRule
    {
        public CeilPercentageBasedRule(UpgradeConfig upgradeConfig, bool isPriceRule)
            : base(upgradeConfig, isPriceRule)
        {
        }

        public override float Calculate(UpgradeData upgradeData)
        {
            float value = base.Calculate(upgradeData);

            // For example, 12.2 becomes 13, while 12.0 stays 12.
            return Mathf.Ceil(value);
        }
    }
}
