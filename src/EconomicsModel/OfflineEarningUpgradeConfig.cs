/*
 * Adds an offline-earning time window and initial reward to UpgradeConfig; Type is fixed to
 * OfflineEarnings and MaxLevel stays null, so the upgrade is uncapped.
 */
namespace EconomicsModel
{
    public class OfflineEarningUpgradeConfig : UpgradeConfig
    {
        public float minTimeInMinutes;
        public float maxTimeInMinutes;
        public float initialRewardAfterMinTime;

        public OfflineEarningUpgradeConfig(float price, float value, float initialRewardAfterMinTime, float minTimeInMinutes, float maxTimeInMinutes) : base(UpgradeType.OfflineEarnings,price,value)
        {
            this.minTimeInMinutes = minTimeInMinutes;
            this.maxTimeInMinutes = maxTimeInMinutes;
            this.initialRewardAfterMinTime = initialRewardAfterMinTime;
        }
    }
}
