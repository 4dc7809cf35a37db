/*
 * Passes upgrade reads and writes through to EconomicsStatesData, which it fetches from the
 * profile on every access, and saves that persistable after each change. Exceptions thrown by the
 * data class propagate to the caller before SaveState runs. This happens when adding an upgrade
 * that already exists, and when updating or reading one that does not exist.
 */
using Welnora.Core.Profile;
using UnityEngine;

namespace Profile.Economics
{
    public class EconomicsStates : StateManager
    {
        public EconomicsStates(UserProfile userProfile) : base(userProfile) { }

        private EconomicsStatesData EconomicsStatesData
        {
            get
            {
                return _userProfile.GetPersitable<EconomicsStatesData>();
            }
        }

        public UpgradeData GetUpgradeData(EconomicsModel.UpgradeType upgradeType)
        {
            return EconomicsStatesData.GetUpgradeData(upgradeType);
        }

        public bool UpgradeExists(EconomicsModel.UpgradeType upgradeType)
        {
            return EconomicsStatesData.UpgradeExists(upgradeType);
        }

        public void AddUpgrade(EconomicsModel.UpgradeType upgradeType, int level, float value, float price)
        {
            EconomicsStatesData.AddUpgrade(upgradeType, new UpgradeData(level, value, price));
            SaveState();
        }

        /// <summary>
        /// The data class also raises the level by one here, so the caller passes only the new
        /// value and price.
        /// </summary>
        public void UpdateUpgrade(EconomicsModel.UpgradeType upgradeType, float newValue, float newPrice)
        {
            EconomicsStatesData.UpdateUpgrade(upgradeType, newValue, newPrice);
            SaveState();
        }

        public void ResetUpgrade(EconomicsModel.UpgradeType upgradeType)
        {
            // Removing an upgrade that is not stored changes nothing, but the state is still
            // saved.
            EconomicsStatesData.RemoveUpdgrade(upgradeType);
            SaveState();
        }

        protected override void SaveState()
        {
            _userProfile.SavePersistable<EconomicsStatesData>();
        }
    }
}
