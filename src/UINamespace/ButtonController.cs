/*
 * Refreshes one upgrade button for the upgrade type in btnType, using the Economics component. It
 * sets whether the button can be pressed, its sprite, its text opacity, a counter of possible
 * upgrades and a "Max" label. UpdateButtonState sets interactable first, and each later step reads
 * that result.
 */
using EconomicsModel;
using Gameplay;
using UnityEngine;
using UnityEngine.UI;

namespace UINamespace
{
    public class ButtonController : MonoBehaviour
    {
        private Economics _economics;
        public Text txtPercentage, txtPrice, txtPossibleUpgrade;
        public Sprite activeSprite, InactiveSprite;
        public UpgradeType btnType;
        private Button _button;

        private void Awake()
        {
            _economics = GameObject.Find("Economics").GetComponent<Economics>();
            _button = GetComponent<Button>();
        }

        public void UpdateButtonState()
        {
            UpdateUpgradeButtonInteractble();
            UpdateButtonTextAlpha(_button.interactable);
            SetButtonSprite(_button.interactable);
            UpdatePossibleUpgradeCounter(_button.interactable);
            UpdateButtonMaxLevelText();
        }

        private void UpdateUpgradeButtonInteractble()
        {
            // Interactable only when the upgrade is below max level and can be bought, so a maxed
            // button always shows as inactive.
            _button.interactable = !_economics.IsMaxLevel(btnType) && _economics.CanBuyUpgrade(btnType);
        }

        private void SetButtonSprite(bool isBtnActive)
        {
            GetComponent<Image>().sprite = isBtnActive ? activeSprite : InactiveSprite;
        }

        private void UpdateButtonTextAlpha(bool isBtnActive)
        {
            // Both colors take their RGB from txtPercentage, so txtPrice is recolored to match it.
            // Only the alpha changes, 1 or 0.6.
            Color full = new Color(txtPercentage.color.r, txtPercentage.color.g, txtPercentage.color.b, 1f);
            Color dropped = new Color(txtPercentage.color.r, txtPercentage.color.g, txtPercentage.color.b, 0.6f);

            txtPercentage.color = isBtnActive ? full : dropped;
            txtPrice.color = isBtnActive ? full : dropped;
        }

        private void UpdatePossibleUpgradeCounter(bool isBtnActive)
        {
            if (!isBtnActive)
            {
                // The counter's parent object is hidden as a whole, so anything drawn around the
                // number disappears with it.
                txtPossibleUpgrade.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                txtPossibleUpgrade.transform.parent.gameObject.SetActive(true);
                txtPossibleUpgrade.text = _economics.GetUpgradePossibleCount(btnType).ToString();
            }
        }

        private void UpdateButtonMaxLevelText()
        {
            bool isMaxLevel = _economics.IsMaxLevel(btnType);

            // Below max level the text is left as it is, showing whatever another script last
            // wrote there.
            txtPercentage.text = isMaxLevel ? "Max" : txtPercentage.text;
        }
    }
}
