/*
 * Serializable map from upgrade type to its UpgradeData, keyed by the enum name. Every method
 * calls InitUpgrades before using the dictionary, so a null field is replaced by an empty map.
 * Adding a type that is already stored throws, and updating or reading a type that is not stored
 * throws; removing is silent either way.
 */
using System;
using System.Collections.Generic;

namespace Profile.Economics
{
    [Serializable]
    public class EconomicsStatesData
    {
        /// <summary>
        /// The key is UpgradeType.ToString(), so entries are matched by enum name.
        /// </summary>
        private Dictionary<string, UpgradeData> _upgrades;

        public void AddUpgrade(EconomicsModel.UpgradeType upgradeType, UpgradeData upgradeData)
        {
            InitUpgrades();

            if (!UpgradeExists(upgradeType))
            {
                _upgrades[upgradeType.ToString()] = upgradeData;
            }
            else
            {
                throw new Exception("Upgrade already exists");
            }
        }

        public void UpdateUpgrade(EconomicsModel.UpgradeType upgradeType, float newValue, float newPrice)
        {
            InitUpgrades();

            if (UpgradeExists(upgradeType))
            {
                // UpgradeData is a class, so changing the instance taken from the map changes the
                // stored entry.
                UpgradeData data = _upgrades[upgradeType.ToString()];
                data.IncrementLevel();
                data.UpdateValue(newValue);
                data.UpdatePrice(newPrice);
            }
            else
            {
                throw new Exception("There is no upgrade with " + upgradeType + " name.");
            }
        }

        private void InitUpgrades()
        {
            if (_upgrades == null)
            {
                _upgrades = new Dictionary<string, UpgradeData>();
            }
        }

        public bool UpgradeExists(EconomicsModel.UpgradeType upgradeType)
        {
            InitUpgrades();
            return _upgrades.ContainsKey(upgradeType.ToString());
        }

        public void RemoveUpdgrade(EconomicsModel.UpgradeType upgradeType)
        {
            InitUpgrades();
            _upgrades.Remove(upgradeType.ToString());
        }


        public UpgradeData GetUpgradeData(EconomicsModel.UpgradeType upgradeType)
        {
            if (UpgradeExists(upgradeType))
            {
                return _upgrades[upgradeType.ToString()];
            }
            throw new Exception("There is no upgrade with " + upgradeType + " name.");
        }

        /// <summary>
        /// Id under which DiggerBoyUserProfile registers this persistable.
        /// </summary>
        public static string persistanceId = "economics";
    }
}
