/*
 * Wraps the base Inventory for a single "coin" currency. SetupCurrencies registers that currency
 * in InventoryData with a balance of 0, and the other methods pass the amount through to the base
 * currency calls. HasEnough returns true when the balance is at least the amount asked for, so a
 * balance of 10 and a need of 10 gives true.
 */
using Welnora.Core.Persistance;
using Welnora.Core.Profile;


namespace Profile
{
    public class DiggerBoyInventory : Inventory
    {
        public const string CURRENCY_TYPE_COIN = "coin";

        public DiggerBoyInventory(UserProfile userProfile) : base(userProfile)
        {
        }

        protected override void SetupCurrencies()
        {
            base.SetupCurrencies();

            _userProfile.GetPersitable<InventoryData>().AddCurrency(CURRENCY_TYPE_COIN, 0);
        }

        public void Give(int ammount)
        {
            GiveCurrency(CURRENCY_TYPE_COIN, ammount);
        }

        public void Take(int ammount)
        {
            TakeCurrency(CURRENCY_TYPE_COIN, ammount);
        }

        public int GetBalance()
        {
            return GetCurrencyBalance(CURRENCY_TYPE_COIN);
        }

        public bool HasEnough(int neededCount)
        {
            return neededCount <= GetBalance();
        }
    }
}
