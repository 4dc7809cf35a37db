/*
 * Drives the main gameplay HUD. It finds its child widgets by name at Awake, then wires the three
 * hold-to-repeat upgrade buttons, the gauge press and the auto-dig button. It keeps price and
 * level labels in step with the Economics component. Pressing the gauge stops it, turns the hit
 * type and pointer accuracy into a dig depth for GameController, shows the double-earning panel
 * and hides the HUD until ShowGameUI brings it back. Other classes reach it through the static
 * Instance to update coins, collected-coin labels, the auto-dig button and a full-screen fade
 * blocker.
 */
using DG.Tweening;
using DG.Tweening.Core;
using Gameplay;
using System;
using UINamespace;
using UnityEngine;
using UnityEngine.UI;

using Button = UnityEngine.UI.Button;
using EconomicsModel;

namespace UINamespace
{
    public class GameUIManager : MonoBehaviour
    {
        private GameObject _txtTapToDig;

        /// <summary>
        /// Serialized, yet InitUIElements reassigns it at Awake from the child named DoubleEarning.
        /// </summary>
        [SerializeField] private DoubleEarningUI _doubleEarningUI;

        /// <summary>
        /// Also reassigned at Awake, from the UpgradeButtons child.
        /// </summary>
        [SerializeField] private Transform _upgradeButtonsContainer;
        /// <summary>
        /// Child names and paths searched by InitUIElements. Renaming a scene object makes the
        /// matching Find return null, and the GetComponent call after it then throws.
        /// </summary>
        private const string UpgradeButtonsContainerGOName = "UpgradeButtons";
        private const string ImgBlockerGOName = "Blocker";
        private const string ImgTapToDigGOName = "TxtTapToDig";
        private const string BtnLaserGOName = "BtnLaser";
        private const string BtnCapacityGOName = "BtnCapacity";
        private const string BtnOfflineEarningGOName = "BtnOfflineEarning";
        private const string BtnGaugeGOName = "Gauge";
        private const string TxtLaserGOName = "TxtEnergyLevel";
        private const string TxtCapacityGOName = "TxtStrengthLevel";
        private const string TxtOfflineEarningGOName = "TxtOfflineLevel";
        /// <summary>
        /// A relative path, because the laser's percentage text sits under UpgradeValuePanel while
        /// the other two buttons hold TxtPercentage directly.
        /// </summary>
        private const string TxtPercentageLaser = "UpgradeValuePanel/TxtPercentage";
        private const string TxtPercentage = "TxtPercentage";
        private const string CoinsGOName = "TxtCoins";
        private const string HeroCapacityGOName = "CapacityPanel";
        private const string TopBarGOName = "TopBar";
        private const string DoubleEarningsGOName = "DoubleEarning";

        public static GameUIManager Instance;

        private ButtonDownHandler _btnGauge;

        private AutoClickableButton _btnLaser, _btnCapacity, _btnOfflineEarning;
        private Image _imgBlocker;

        private Text _txtNextLaserPrice, _txtNextCapacityPrice, _txtNextOfflineEarningPrice,
            _txtLaserLevel, _txtCapacityLevel, _txtOfflineLevel, _txtCoins, _txtCollectedCoins, _txtYouCollected;

        /// <summary>
        /// Cached prices, filled by UpdateUpgradeButtonsPriceValue and read by
        /// UpdateUpgradeButtonsPriceText.
        /// </summary>
        private int _lazerUpgradePrice, _capacityUpgradePrice, _offlineEarningUpgradePrice;
        private Economics _economics;

        private Transform _heroCapacity;
        private Button _btnAutoDig;

        private Tween tapToDigTween;

        public TopBar TopBar { get; private set; }


        private void Awake()
        {
            Instance = this;
            InitUIElements();
            AddListeners();
            // GameObject.Find matches only active objects, so an active object named Economics
            // must exist when this Awake runs.
            _economics = GameObject.Find("Economics").GetComponent<Economics>();
        }

        /// <summary>
        /// Runs before AddListeners in Awake, because every listener is attached to an object found
        /// here. TopBar must be assigned before the auto-dig button and capacity panel, which are
        /// searched under it.
        /// </summary>
        private void InitUIElements()
        {
            _doubleEarningUI = transform.Find(DoubleEarningsGOName).GetComponent<DoubleEarningUI>();
            TopBar = transform.Find(TopBarGOName).GetComponent<TopBar>();
            _imgBlocker = transform.Find(ImgBlockerGOName).GetComponent<Image>();
            _upgradeButtonsContainer = transform.Find(UpgradeButtonsContainerGOName);
            _btnLaser = _upgradeButtonsContainer.Find(BtnLaserGOName).GetComponent<AutoClickableButton>();
            _btnCapacity = _upgradeButtonsContainer.Find(BtnCapacityGOName).GetComponent<AutoClickableButton>();
            _btnOfflineEarning = _upgradeButtonsContainer.Find(BtnOfflineEarningGOName).GetComponent<AutoClickableButton>();
            _btnAutoDig = TopBar.transform.Find("BtnAutoDig").GetComponent<Button>();

            _txtNextLaserPrice = _btnLaser.transform.Find(TxtLaserGOName).GetComponent<Text>();
            _txtNextCapacityPrice = _btnCapacity.transform.Find(TxtCapacityGOName).GetComponent<Text>();
            _txtNextOfflineEarningPrice = _btnOfflineEarning.transform.Find(TxtOfflineEarningGOName).GetComponent<Text>();
            _txtLaserLevel = _btnLaser.transform.Find(TxtPercentageLaser).GetComponent<Text>();
            _txtCapacityLevel = _btnCapacity.transform.Find(TxtPercentage).GetComponent<Text>();
            _txtOfflineLevel = _btnOfflineEarning.transform.Find(TxtPercentage).GetComponent<Text>();

            _btnGauge = transform.Find(BtnGaugeGOName).GetComponent<ButtonDownHandler>();
            _heroCapacity = TopBar.transform.Find(HeroCapacityGOName);
            _txtCoins = transform.Find(CoinsGOName).GetComponent<Text>();
            _txtCollectedCoins = transform.Find("TxtCollectedCoins").GetComponent<Text>();
            _txtYouCollected = transform.Find("TxtYouCollected").GetComponent<Text>();

            _txtTapToDig = transform.Find(ImgTapToDigGOName).gameObject;
        }
        private void AddListeners()
        {
            _btnLaser.AddListener(OnBtnLaserClicked);
            _btnCapacity.AddListener(OnBtnCapacityClicked);
            _btnOfflineEarning.AddListener(OnBtnOfflineEarningClicked);
            _btnGauge.PointerDownEvent += OnBtnGaugeClicked;
            _btnAutoDig.onClick.AddListener(OnAutoDigClicked);
        }
        private void OnAutoDigClicked()
        {
            DiggingManager.Instance.StartAutoDig();
            _btnAutoDig.gameObject.SetActive(false);
            // Hides the button and moves the top bar animator out of its auto-dig idle state, and
            // ShowBtnAutoDig reverses both.
            TopBar.GetComponent<Animator>().SetTrigger("HideAutoDigIdle");
        }
        private void OnBtnLaserClicked()
        {
            TryToBuyUpgrade(UpgradeType.Laser);
        }
        private void OnBtnCapacityClicked()
        {
            TryToBuyUpgrade(UpgradeType.Capacity);
        }
        private void OnBtnOfflineEarningClicked()
        {
            TryToBuyUpgrade(UpgradeType.OfflineEarnings);
        }
        private void OnBtnGaugeClicked()
        {
            Laser.Instance.StopGauge();


            int laserValue = _economics.GetLaserEnergyValue();
            // GetGaugePointerAccuracy returns 100 minus the hit percentage, and dividing by 100
            // scales it, so a hit percentage of 20 gives 0.8.
            float gaugeAccuracy = GetGaugePointerAccuracy() / 100;

            int gaugeReward = 0;
            // Insane pays 60 percent of the laser value with a floor of 10, while Perfect, Good
            // and Ok share a third with a floor of 5; any other hit type leaves the reward at 0.
            // Integer division applies, so a laser value of 10 gives 10/3 = 3, which is raised to
            // the floor of 5.
            switch (Laser.Instance.GaugeHitType)
            {
                case GaugeHit.Insane:
                    gaugeReward = Math.Max(10, laserValue * 60 / 100);
                    break;
                case GaugeHit.Perfect:
                    gaugeReward = Math.Max(5, laserValue / 3);
                    break;
                case GaugeHit.Good:
                    gaugeReward = Math.Max(5, laserValue / 3);
                    break;
                case GaugeHit.Ok:
                    gaugeReward = Math.Max(5, laserValue / 3);
                    break;
            }

            // Laser value 30, a Perfect hit and a hit percentage of 20 give a reward of max(5, 10)
            // = 10 and a depth of ceil(30 + 10 × 0.8) = 38. Rounding up makes any fractional bonus
            // count as a full unit.
            int depth = (int)Math.Ceiling(laserValue + gaugeReward * gaugeAccuracy);

            GameController.Instance.InitHero(depth, Laser.Instance.GaugeHitType);

            _doubleEarningUI.Show();

            // The upgrade buttons, gauge, tap-to-dig text and coin label stay hidden until
            // ShowGameUI is called again.
            HideGameUI();

            AdsManager.Instance.CheckIncentivizedAd();
        }

        public void ShowDoubleEarningLabel()
        {
            TopBar.ShowDoubleEarningsLabel();
        }
        public void HideDoubleEarningLabel()
        {
            TopBar.HideDoubleEarningsLabel();
        }
        public void ResetDoubleEarning()
        {
            _doubleEarningUI.Reset();
        }

        /// <summary>
        /// Restores everything HideGameUI hid, restarts the gauge animation, and asks AdsManager
        /// for a banner and a possible interstitial. The tap-to-dig text appears only after 0.6
        /// seconds.
        /// </summary>
        public void ShowGameUI()
        {
            _upgradeButtonsContainer.gameObject.SetActive(true);
            _btnGauge.gameObject.SetActive(true);
            ShowHideTapToDigText(true);
            ShowGaugeAnimation();
            ShowCoins();

            AdsManager.Instance.ShowBanner();
            AdsManager.Instance.ShowInterstitialIfTime();
        }
        private void HideGameUI()
        {
            _upgradeButtonsContainer.gameObject.SetActive(false);
            _btnGauge.gameObject.SetActive(false);
            ShowHideTapToDigText(false);
            HideCoins();
        }
        private void ShowCoins()
        {
            _txtCoins.gameObject.SetActive(true);
        }
        private void HideCoins()
        {
            _txtCoins.gameObject.SetActive(false);
        }

        public void ShowBtnAutoDig()
        {
            _btnAutoDig.gameObject.SetActive(true);
            TopBar.GetComponent<Animator>().SetTrigger("ShowAutoDigIdle");
            _btnAutoDig.interactable = true;
        }
        public void HideBtnAutoDig()
        {
            _btnAutoDig.gameObject.SetActive(false);
        }

        /// <summary>
        /// Prices are cached before the texts are written, because the texts read the cached
        /// fields; each ButtonController then refreshes its button state.
        /// </summary>
        private void UpdateUpgradeButtons()
        {
            UpdateUpgradeButtonsPriceValue();
            UpdateUpgradeButtonsPriceText();

            _btnLaser.GetComponent<ButtonController>().UpdateButtonState();
            _btnCapacity.GetComponent<ButtonController>().UpdateButtonState();
            _btnOfflineEarning.GetComponent<ButtonController>().UpdateButtonState();
        }
        private void UpdateUpgradeButtonsPriceText()
        {
            // Prices print without thousands grouping, unlike the coin labels.
            _txtNextLaserPrice.text = "$" + _lazerUpgradePrice;
            _txtNextCapacityPrice.text = "$" + _capacityUpgradePrice;
            _txtNextOfflineEarningPrice.text = "$" + _offlineEarningUpgradePrice;
        }
        private void UpdateUpgradeButtonsPriceValue()
        {
            _lazerUpgradePrice = GetUpgradePrice(UpgradeType.Laser);
            _capacityUpgradePrice = GetUpgradePrice(UpgradeType.Capacity);
            _offlineEarningUpgradePrice = GetUpgradePrice(UpgradeType.OfflineEarnings);
        }


        private void SetPercentageValues()
        {
            _txtLaserLevel.text = _economics.GetLaserEnergyValue() + "m";
            _txtCapacityLevel.text = _economics.GetCapacityValue() + " digs";
            // The offline rate keeps one decimal place, so 2.5 shows as "$2.5/min" and 3 as
            // "$3.0/min".
            _txtOfflineLevel.text = "$" + _economics.GetOfflineEarningValue().ToString("0.0") + "/min";
        }

        /// <summary>
        /// Does nothing, not even haptic feedback, when Economics refuses the purchase. Since
        /// AutoClickableButton repeats the call every 0.2 seconds while held, holding a button
        /// keeps buying for as long as Economics allows it.
        /// </summary>
        private void TryToBuyUpgrade(UpgradeType type)
        {
            if (_economics.CanBuyUpgrade(type))
            {
                iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
                _economics.BuyUpgrade(type);
                UpdateLevelUI();
            }
        }

        /// <summary>
        /// Public so other popups can refresh the HUD after the balance changes, as the offline
        /// earning popup does. Level labels are set first, then prices and button states.
        /// </summary>
        public void UpdateLevelUI()
        {
            SetPercentageValues();
            UpdateUpgradeButtons();
        }
        private int GetUpgradePrice(UpgradeType type)
        {
            return _economics.GetUpgradePrice(type);
        }

        private void ShowGaugeAnimation()
        {
            Laser.Instance.StartGaugeAnimation();
        }

        private float GetGaugePointerAccuracy()
        {
            float hitPercentage = Laser.Instance.GetGaugeHitPercentage();
            return 100 - hitPercentage;
        }

        public void UpdateCoinsText(int coins)
        {
            // Formats with thousands grouping, so 1500 shows as "$1,500".
            _txtCoins.text = "$" + coins.ToString("#,#0");
        }

        public HeroCapacity GetHeroCapacityController()
        {
            return _heroCapacity.GetComponent<HeroCapacity>();
        }

        /// <summary>
        /// Fades the blocker to opaque over 0.3 seconds and runs the callback while the screen is
        /// covered, then fades out over 0.05 seconds. The callback must not be null.
        /// </summary>
        public void ShowBlocker(Action callback)
        {
            _imgBlocker.DOFade(1f, 0.3f).OnComplete(() =>
            {
                callback.Invoke();
                _imgBlocker.DOFade(0f, 0.05f).Play();
            }).Play();
        }

        /// <summary>
        /// Sets the label to count rather than adding to it, so callers pass the running total.
        /// </summary>
        public void IncrementCollectedCoins(int count)
        {
            _txtCollectedCoins.text = "$" + count.ToString("#,#0");
        }
        public void ShowYouCollectedText()
        {
            _txtYouCollected.gameObject.SetActive(true);
        }

        /// <summary>
        /// Swaps the balance label for the collected-coins label, which starts at "$0";
        /// HideCollectedCoins resets it and also hides the you-collected text.
        /// </summary>
        public void ShowEndGameUI()
        {
            _txtCollectedCoins.text = "$0";
            _txtCoins.gameObject.SetActive(false);
            _txtCollectedCoins.gameObject.SetActive(true);
        }
        public void HideCollectedCoins()
        {
            _txtCollectedCoins.text = "$0";
            _txtCollectedCoins.gameObject.SetActive(false);
            _txtYouCollected.gameObject.SetActive(false);
        }

        private void ShowHideTapToDigText(bool isShow)
        {
            // Killing the previous tween first means the last call wins: a show followed by a hide
            // within 0.6 seconds leaves the text hidden instead of switching it back on.
            float delay = isShow ? 0.6f : 0f;
            tapToDigTween.Kill();
            tapToDigTween = DOVirtual.DelayedCall(delay, () =>
            {
                _txtTapToDig.gameObject.SetActive(isShow);
            }).Play();
        }
    }
}
