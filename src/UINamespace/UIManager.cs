using System.Collections.Generic;
using DG.Tweening;
using Gameplay;
using Welnora.Core.UI;

namespace UINamespace
{
    /// <summary>
    /// The game's popup manager: registers the popups under it and runs the end of a round, from
    /// the end screen through the payout popups to the restart on new ground.
    /// </summary>
    public class UIManager : PopupManager
    {
        private const string OfflineEarningPopupGOName = "OfflineEarningPopup";
        private const string EndPopupGOName = "EndPopup";
        private const string DiscoveredItemsPopupGOName = "DiscoveredItemsPopup";
        private const string ZoneUnlockPopupGOName = "ZoneUnlockPopup";
        // Matches the pace at which DiscoveredMineralPanelManager adds the found minerals.
        private const float MineralStepDuration = 0.05f;

        public static UIManager Instance { get; private set; }

        public OfflineEarningPopup OfflineEarningPopup { get; private set; }
        public EndPopup EndPopup { get; private set; }
        public DiscoveredItemsPopup DiscoveredItemsPopup { get; private set; }
        public Popup ZoneUnlockPopup { get; private set; }

        private void Awake()
        {
            // Looked up here rather than through the registry, which fills in Start: GameController
            // opens the offline earnings popup as soon as Main has loaded.
            Instance = this;
            OfflineEarningPopup = transform.Find(OfflineEarningPopupGOName).GetComponent<OfflineEarningPopup>();
            EndPopup = transform.Find(EndPopupGOName).GetComponent<EndPopup>();
            DiscoveredItemsPopup = transform.Find(DiscoveredItemsPopupGOName).GetComponent<DiscoveredItemsPopup>();
            ZoneUnlockPopup = transform.Find(ZoneUnlockPopupGOName).GetComponent<Popup>();
            ZoneUnlockPopup.HideEndEvent += OnZoneUnlockPopupHidden;
        }

        protected override void RegisterPopups()
        {
            RegisterPopup(OfflineEarningPopupGOName);
            RegisterPopup(EndPopupGOName);
            RegisterPopup(DiscoveredItemsPopupGOName);
            RegisterPopup(ZoneUnlockPopupGOName);
        }

        /// <summary>
        /// Builds the end screen behind the blocker's fade: the collected coins count up while the
        /// found minerals are added to the strip, then the payout popups follow.
        /// </summary>
        public void ShowBlocker()
        {
            GameUIManager.Instance.ShowBlocker(ShowEndScreen);
        }

        private void ShowEndScreen()
        {
            List<MineralData> minerals = GameManager.Instance.CollectedMinerals;
            int mineralsCount = minerals.Count;
            int shownCount = 0;

            CloudsParalax.Instance.MoveToGameEndPosition();
            GameUIManager.Instance.ShowEndGameUI();
            GameUIManager.Instance.ShowYouCollectedText();
            DiscoveredMineralPanelManager.Instance.Init(minerals);

            if (mineralsCount == 0)
            {
                OnEndScreenBuilt();
                return;
            }

            DOVirtual.DelayedCall(MineralStepDuration, () =>
            {
                shownCount++;
                GameUIManager.Instance.IncrementCollectedCoins(GameManager.Instance.GetEarnedCoins() * shownCount / mineralsCount);
            }).SetLoops(mineralsCount).OnComplete(() =>
            {
                // One more step so the strip's last element is in before the new ones are read.
                DOVirtual.DelayedCall(MineralStepDuration, OnEndScreenBuilt).Play();
            }).Play();
        }

        /// <summary>
        /// Minerals found for the first time get their bonus popup, which opens the end popup when
        /// it closes; otherwise the end popup opens at once.
        /// </summary>
        private void OnEndScreenBuilt()
        {
            List<MineralData> newMinerals = DiscoveredMineralPanelManager.Instance.GetSpecialMinerals();

            if (newMinerals.Count > 0)
            {
                DiscoveredItemsPopup.InitDiscoverItemPanel(new List<MineralData>(newMinerals));
                DiscoveredItemsPopup.Show();
            }
            else
            {
                EndPopup.Show();
            }
        }

        private void OnZoneUnlockPopupHidden(string exitCode)
        {
            CloudsParalax.Instance.MoveToGameplayPosition();
            GameRestart();
        }

        /// <summary>
        /// Clears the end screen and removes the round's objects before GameEnded builds the next
        /// round's.
        /// </summary>
        public void GameRestart()
        {
            DiscoveredMineralPanelManager.Instance.OnPopupHided();
            GameUIManager.Instance.HideCollectedCoins();
            GameManager.Instance.RemoveGameplayObjects();
            GameController.Instance.GameEnded();
        }

        public void SetCoins(int coins)
        {
            GameUIManager.Instance.UpdateCoinsText(coins);
        }
    }
}
