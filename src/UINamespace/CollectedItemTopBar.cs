/*
 * One collected-mineral tile, showing the mineral's icon, an "xN" count that starts at 1, and at
 * most one tag.
 */
using Gameplay;
using UnityEngine;
using UnityEngine.UI;

namespace UINamespace
{
    public class CollectedItemTopBar : MonoBehaviour
    {
        public Image imgNewTag, imgRareTag, imgMineralIcon;
        public Text txtCollectedCount;

        private int _collectedItemCount;

        public void Init(MineralData mineral)
        {
            imgMineralIcon.sprite = mineral.icon;
            imgMineralIcon.SetNativeSize();
            _collectedItemCount = 1;
            txtCollectedCount.text = "x" + _collectedItemCount;
            
            // The new tag wins over the rare tag, and the rare tag shows only for a mineral
            // already unlocked in the shop. Init must run before the mineral is unlocked, or the
            // new tag never shows.
            if (!Profile.GameState.Instance.ShopStates.IsUnlocked(mineral.id))
            {
                imgNewTag.gameObject.SetActive(true);
            }
            else if (mineral.isRareItem)
            {
                imgRareTag.gameObject.SetActive(true);
            }
        }

        public void IncreaseItemCount()
        {
            txtCollectedCount.text = "x" + (++_collectedItemCount);
        }
    }
}
