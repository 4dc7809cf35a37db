/*
 * Holds currency balances by name. A currency with no entry reads as 0.
 */
using System;
using System.Collections.Generic;

namespace Welnora.Core.Persistance
{
    [Serializable]
    public class InventoryData
    {
        public static string persistanceId = "inventory";

        private Dictionary<string, int> _balances = new Dictionary<string, int>();

        /// <summary>
        /// Registers a currency; a balance that was already saved is kept.
        /// </summary>
        public void AddCurrency(string currency, int initialBalance)
        {
            if (!_balances.ContainsKey(currency))
            {
                _balances[currency] = initialBalance;
            }
        }

        public int GetBalance(string currency)
        {
            int balance;
            // Reading an unknown currency does not add it.
            return _balances.TryGetValue(currency, out balance) ? balance : 0;
        }

        public void SetBalance(string currency, int balance)
        {
            // Writes without checks, even for a currency never added or a negative balance.
            _balances[currency] = balance;
        }
    }
}
