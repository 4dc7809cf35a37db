using System.Collections.Generic;
using System;

namespace Profile
{
    /// <summary>
    /// These classes are merely data classes. There's no logic implemented here.
    /// </summary>
    [Serializable]
    public class ShopStatesData
    {
        /// <summary>
        /// Stays null until the first mineral is unlocked, so readers must check for null.
        /// </summary>
        private List<string> _descoveredMineral;

        public List<string> DescoveredMineral
        {
            get { return _descoveredMineral; }
            set { _descoveredMineral = value; }
        }

        /// <summary>
        /// Storage key under which the profile saves this data.
        /// </summary>
        public static string persistanceId = "shop_states";
    }
}
