/*
 * Each member fetches InventoryData from the profile by type and works on that object, so no copy
 * of it is held here.
 */
using Welnora.Core.Persistance;

namespace Welnora.Core.Profile
{
    /// <summary>
    /// Currency balances kept in InventoryData; every change is saved at once.
    /// </summary>
    public class Inventory : StateManager
    {
        /// <summary>
        /// SetupCurrencies is virtual and called here, so a subclass override runs before that
        /// subclass's own constructor body and cannot rely on fields set there.
        /// </summary>
        public Inventory(UserProfile userProfile) : base(userProfile)
        {
            SetupCurrencies();
        }

        private InventoryData InventoryData
        {
            get { return _userProfile.GetPersitable<InventoryData>(); }
        }

        protected virtual void SetupCurrencies()
        {
        }

        public void GiveCurrency(string currency, int amount)
        {
            // Neither method checks sign or balance: taking 50 from 30 stores -20, and a sum past
            // int.MaxValue wraps around.
            InventoryData.SetBalance(currency, InventoryData.GetBalance(currency) + amount);
            SaveState();
        }

        public void TakeCurrency(string currency, int amount)
        {
            InventoryData.SetBalance(currency, InventoryData.GetBalance(currency) - amount);
            SaveState();
        }

        public int GetCurrencyBalance(string currency)
        {
            return InventoryData.GetBalance(currency);
        }

        protected override void SaveState()
        {
            _userProfile.SavePersistable<InventoryData>();
        }
    }
}
