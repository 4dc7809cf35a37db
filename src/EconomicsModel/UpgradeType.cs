/*
 * The three upgrade kinds, valued 0 to 2 in order.
 */
namespace EconomicsModel
{
    public enum UpgradeType
    {
        Laser,
        Capacity,
        OfflineEarnings
    }
}
