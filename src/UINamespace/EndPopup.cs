/*
 * Runs the end-of-round payout popup. On showing, it prints the earned coins plus the new-items
 * bonus, animates a progress bar from hero and zone depth, and offers a collect button and an
 * ad-backed double button. Either choice credits the inventory, then after a short delay hides the
 * popup and raises EndPopupHidedEvent. Once hiding completes, it opens the zone-unlock popup if
 * the zone was passed and otherwise moves the clouds back and restarts the game.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Welnora.Core.UI;
using Profile;
using UnityEngine;
using UnityEngine.UI;

namespace UINamespace
{
    public class EndPopup : Popup
    {
        public ProgressBarEndPopup progressBar;

        public Text txtTitle, btnCollectText;
        public Button btnCollect, btnDouble;
        public Text btnDoubleText, score;

        public List<string> titleTextsList;

        public static EndPopup Instance { get; set; }
        public Action EndPopupHidedEvent = () => { };

        public override void Awake()
        {
            base.Awake();
            // The static Instance points at whichever EndPopup ran Awake last.
            Instance = this;
        }

        private void AddListeners()
        {
            btnCollect.onClick.AddListener(OnBtnCollectClick);
            btnDouble.onClick.AddListener(OnBtnDoubleClick);
        }

        private void RemoveListeners()
        {
            btnCollect.onClick.RemoveListener(OnBtnCollectClick);
            btnDouble.onClick.RemoveListener(OnBtnDoubleClick);
        }


        public override void Show()
        {
            base.Show();
            Init();
            AddListeners();
            progressBar.Init(0, GameManager.Instance.Hero.Depth, GameController.Instance.CurrentZone.Depth);
            InitTitleText();
            btnCollect.interactable = true;
            // The double option is enabled only if a rewarded ad is ready at the moment the popup
            // shows.
            btnDouble.interactable = AdsManager.Instance.IsAdAvailable(AdType.Incentivized);
        }

        public override void ShowComplete()
        {
            base.ShowComplete();
            progressBar.StartProgressBarAnim();
        }

        public override void HideComplete()
        {
            base.HideComplete();
            RemoveListeners();
            if (GameController.Instance.ZonePassed)
            {
                // Congratulation popup
                UIManager.Instance.ZoneUnlockPopup.Show();
            }
            else
            {
                // Restart game
                CloudsParalax.Instance.MoveToGameplayPosition();
                UIManager.Instance.GameRestart();
            }
        }

        private void Init()
        {
            // The amount is recomputed from GameManager on every call. The "#,#0" format groups
            // thousands, so 12345 shows as "12,345" and 0 as "0".
            score.text = "$" + GetCollectedCoinsAmount().ToString("#,#0");
            btnCollectText.text = "Collect $" + GetCollectedCoinsAmount().ToString("#,#0");
            btnDoubleText.text = "Double $" + (2 * GetCollectedCoinsAmount()).ToString("#,#0");
        }

        private int GetCollectedCoinsAmount()
        {
            int coinsAmount = GameManager.Instance.GetEarnedCoins();
            int bonusAmount = GameManager.Instance.GetNewItemsBonus();
            return coinsAmount + bonusAmount;
        }

        private void InitTitleText()
        {
            // The int overload of Random excludes its upper bound, so any index of the list can be
            // picked. The list must not be empty.
            txtTitle.text = titleTextsList[UnityEngine.Random.RandomRange(0, titleTextsList.Count)];
        }

        private void OnBtnCollectClick()
        {
            GameState.Instance.DiggerBoyInventory.Give(GetCollectedCoinsAmount());
            HidePopup();
        }

        private void OnBtnDoubleClick()
        {
            // Interactables are disabled before the ad is requested, so the buttons cannot be
            // pressed again while it runs.
            DisableInteractables();
            AdsManager.Instance.IncentivizedAdCloseEvent += OnIncentivizedAdClosed;
            AdsManager.Instance.ShowIncentivizedAd();
        }
        private void OnIncentivizedAdClosed(bool success)
        {
            // The handler removes itself on its first call, so one double press pays out once. A
            // failed ad still pays the normal amount: 500 becomes 1000 only on success.
            AdsManager.Instance.IncentivizedAdCloseEvent -= OnIncentivizedAdClosed;
            int amount = success ? GetCollectedCoinsAmount() * 2 : GetCollectedCoinsAmount();
            GameState.Instance.DiggerBoyInventory.Give(amount);
            HidePopup();
        }

        private void HidePopup()
        {
            DisableInteractables();
            // Hide and EndPopupHidedEvent run together 0.2 seconds later, and the buttons stay
            // disabled for that gap.
            DOVirtual.DelayedCall(0.2f, () =>
            {
                Hide();
                EndPopupHidedEvent.Invoke();
            }).Play();
        }

        private void StartCoinsIncreaseAnim()
        {
            int stepCount = 30;
            int currentBalance = GameState.Instance.DiggerBoyInventory.GetBalance();
            int earnedCoins = GameManager.Instance.GetEarnedCoins();
            int stepAmount = earnedCoins / stepCount;

            Sequence sequence = DOTween.Sequence();
            sequence.Append(DOVirtual.DelayedCall(0.03f, () =>
            {
                    currentBalance += stepAmount;
                    UIManager.Instance.SetCoins(currentBalance);
            })).SetLoops(stepCount).OnComplete(() => Hide()).Play();
        }
    }
}
