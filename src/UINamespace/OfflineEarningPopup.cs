/*
 * Shows a stored offline income amount and lets the player collect it or watch a rewarded ad to
 * double it. Init must set the amount before Show, which fills the labels, turns off the
 * InputManager object and wires the buttons. HideComplete turns input back on and removes the
 * handlers. Either payout goes through GameController.ApplyOfflineIncome and then refreshes the
 * HUD level UI, so the upgrade buttons reflect the new balance.
 */
using System;
using Welnora.Core.UI;
using Welnora.InputManager;
using UINamespace;
using UnityEngine;
using UnityEngine.UI;

namespace UINamespace
{
	public class OfflineEarningPopup : Popup
    {
        public const string TxtScoreGOName = "TxtScore";
        public const string BtnCollectGOName = "BtnCollect";
        public const string TxtCollectGOName = "TxtCollect";
        public const string BtnDoubleGOName = "BtnDouble";
        /// <summary>
        /// This path is searched under the double button, not under the popup root.
        /// </summary>
        public const string TxtDoubleGOName = "Container/TxtDouble";

        private Text _txtScore, _txtCollect, _txtDouble;
        private Button _btnCollect, _btnDouble;
        private int _offlineIncomeAmount;

        private void Awake()
        {
            base.Awake();
            InitUIElements();
        }

        private void InitUIElements()
        {
            _txtScore = transform.Find(TxtScoreGOName).GetComponent<Text>();
            _btnCollect = transform.Find(BtnCollectGOName).GetComponent<Button>();
            _btnDouble = transform.Find(BtnDoubleGOName).GetComponent<Button>();
            _txtDouble = _btnDouble.transform.Find(TxtDoubleGOName).GetComponent<Text>();
            _txtCollect = _btnCollect.transform.Find(TxtCollectGOName).GetComponent<Text>();
        }

        private void AddListeners()
        {
            _btnCollect.onClick.AddListener(OnBtnCollectClicked);
            _btnDouble.onClick.AddListener(OnBtnDoubleClicked);
        }

        private void RemoveListeners()
        {
            _btnCollect.onClick.RemoveListener(OnBtnCollectClicked);
            _btnDouble.onClick.RemoveListener(OnBtnDoubleClicked);
        }

        private void OnBtnCollectClicked()
        {
            GameController.Instance.ApplyOfflineIncome(_offlineIncomeAmount);
            GameUIManager.Instance.UpdateLevelUI();
            Hide();
        }
        private void OnBtnDoubleClicked()
        {
            // Buttons are disabled before the ad, and the close handler removes itself on its
            // first call, so one ad pays once. An unsuccessful ad still pays the base amount.
            DisableInteractables();
            AdsManager.Instance.IncentivizedAdCloseEvent += OnIncentivizedAdClosed;
            AdsManager.Instance.ShowIncentivizedAd();
        }

        private void OnIncentivizedAdClosed(bool success)
        {
            AdsManager.Instance.IncentivizedAdCloseEvent -= OnIncentivizedAdClosed;
            GameController.Instance.ApplyOfflineIncome(_offlineIncomeAmount * (success ? 2 : 1));
            GameUIManager.Instance.UpdateLevelUI();
            Hide();
        }

        public void Init(int score)
        {
            _offlineIncomeAmount = score;
        }

        public override void Show()
        {
            InputManager.Instance.gameObject.SetActive(false);
            base.Show();
            AddListeners();
            UpdateScoreText();
            _btnCollect.interactable = true;
            // With no ad ready, the double button's state is left unchanged and the popup waits
            // for IncentivizedAdReceivedEvent. That handler re-checks availability, then
            // unsubscribes so it runs once.
            if (!AdsManager.Instance.IsAdAvailable(AdType.Incentivized))
            {
                AdsManager.Instance.IncentivizedAdReceivedEvent += OnIncentivizedAdReceived;
            }
            else
            {
                _btnDouble.interactable = true;
            }
        }

        private void OnIncentivizedAdReceived()
        {
            AdsManager.Instance.IncentivizedAdReceivedEvent -= OnIncentivizedAdReceived;
            _btnDouble.interactable = AdsManager.Instance.IsAdAvailable(AdType.Incentivized);
        }

        public override void HideComplete()
        {
            InputManager.Instance.gameObject.SetActive(true);
            base.HideComplete();
            RemoveListeners();
            // Also unsubscribes the ad-received handler, covering the case where no ad arrived
            // while the popup was open.
            AdsManager.Instance.IncentivizedAdReceivedEvent -= OnIncentivizedAdReceived;
        }

        private void UpdateScoreText()
        {
            _txtScore.text = "$" + _offlineIncomeAmount;
            // Multiplication binds before string concatenation, so an amount of 150 shows "Double
            // $300" rather than "Double $1502".
            _txtDouble.text = "Double $" + _offlineIncomeAmount * 2;
            _txtCollect.text = "Collect $" + _offlineIncomeAmount;
        }
    }
}
