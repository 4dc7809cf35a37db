/*
 * Gives a fixed 100000 to the player's inventory when invoked.
 */
using UnityEngine;

namespace UINamespace
{
    public class AddMoneyButton : MonoBehaviour
    {
        public void AddMoney()
        {
            Profile.GameState.Instance.DiggerBoyInventory.Give(100000);
        }
    }
}
