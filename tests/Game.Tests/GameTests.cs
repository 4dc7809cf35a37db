/*
 * Plays the game end to end through the host engine. Each test calls Launch, optionally with a
 * seed or a saved-data folder, then changes state through GameState, Economics or the cells,
 * presses UI objects by their hierarchy path, advances time with Engine.Run or Engine.Step, and
 * checks texts, components and saved values. Launch returns a folder, and launching again with
 * that folder checks what was saved. Press, Text, Find, Descend, Dig, DigToEndPopup and the other
 * helpers come from the statically imported Play class, and many tests end by calling NoErrors.
 */
using System;
using System.Linq;
using EconomicsModel;
using Gameplay;
using Profile;
using UINamespace;
using UnityEngine;
using UnityEngine.UI;
using Welnora.Core.Persistance;
using Welnora.InputManager;
using Xunit;
using static Game.Tests.Play;

namespace Game.Tests
{
    /// <summary>
    /// The game's jobs, played through the host's scenes.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// These are full hierarchy paths from the scene root, in the form Find and Text take them;
        /// the level text and the price text sit under the laser button.
        /// </summary>
        private const string BtnLaser = "Canvas/UpgradeButtons/BtnLaser";
        private const string LaserLevel = BtnLaser + "/UpgradeValuePanel/TxtPercentage";
        private const string LaserPrice = BtnLaser + "/TxtEnergyLevel";
        private const string Capacity = "Canvas/TopBar/CapacityPanel/TxtCapacity";

        /// <summary>
        /// The object is looked up by name on each access, so after a relaunch it reads the new
        /// scene's Economics and not one kept from an earlier run.
        /// </summary>
        private static Economics Economics => GameObject.Find("Economics").GetComponent<Economics>();

        private static GroundManager Ground => GameManager.Instance.Ground;

        /// <summary>
        /// GetCellUnderRight returns a GameObject, so the Cell component is taken from it to let
        /// tests read and set cellInfo and core.
        /// </summary>
        private static Cell UnderRight(Cell cell) => Ground.GetCellUnderRight(cell.Col, cell.Row).GetComponent<Cell>();

        private static Cell UnderRightOfHero() => Ground.GetCellUnderRight(Hero.position.col, Hero.position.row).GetComponent<Cell>();

        [Fact]
        public void Launch_BuildsTheRoundAndTheUpgradeScreen()
        {
            Launch();

            Assert.NotNull(Ground);
            Assert.NotNull(Hero);
            Assert.NotNull(Laser.Instance);
            Assert.Equal("Meadow", GameController.Instance.CurrentZone.Name);
            // These are the starting values of a fresh save: a $200 price for the 3m laser, 15
            // digs of capacity, $1.4 per minute offline and no coins.
            Assert.Equal("$200", Text(LaserPrice));
            Assert.Equal("3m", Text(LaserLevel));
            Assert.Equal("15 digs", Text("Canvas/UpgradeButtons/BtnCapacity/TxtPercentage"));
            Assert.Equal("$1.4/min", Text("Canvas/UpgradeButtons/BtnOfflineEarning/TxtPercentage"));
            Assert.Equal("$0", Text("Canvas/TxtCoins"));
            Assert.True(IsActive("Canvas/TxtTapToDig"));
            // The gauge pointer must move on its own after launch, so its x is read, 0.3 seconds
            // are run and a different x is expected.
            var pointer = Laser.Instance._gaugePointer.localPosition.x;
            Engine.Run(0.3f);
            Assert.NotEqual(pointer, Laser.Instance._gaugePointer.localPosition.x);
            NoErrors();
        }

        [Fact]
        public void Upgrade_TakesCoinsGrowsValueAndPriceAndIsSaved()
        {
            var folder = Launch();
            // With 500 coins the badge counts 2 buys: $200 + $240 = $440 fits, but adding the next
            // $288 gives $728, which does not.
            GameState.Instance.DiggerBoyInventory.Give(500);
            GameUIManager.Instance.UpdateLevelUI();
            Assert.Equal("2", Text(BtnLaser + "/Badge/TxtPossibleUpgrade"));

            // Each buy takes the current price and raises it by a fifth: 500 - 200 leaves 300 and
            // the next price is 240, then 300 - 240 leaves 60 and the next price is 288.
            Press(BtnLaser);
            Assert.Equal(300, Coins);
            Assert.Equal("$300", Text("Canvas/TxtCoins"));
            Assert.Equal("4m", Text(LaserLevel));
            Assert.Equal("$240", Text(LaserPrice));

            Press(BtnLaser);
            Assert.Equal(60, Coins);
            Assert.Equal("5m", Text(LaserLevel));
            Assert.Equal("$288", Text(LaserPrice));
            // With 60 coins the $288 price can't be met, so the button is not interactable, the
            // badge is hidden and a further press leaves the coins at 60.
            Assert.False(Find(BtnLaser).GetComponent<Button>().interactable);
            Assert.False(IsActive(BtnLaser + "/Badge"));
            Press(BtnLaser);
            Assert.Equal(60, Coins);

            // Relaunching from the same folder must bring back the bought level and the coins.
            Launch(folder);
            Assert.Equal("5m", Text(LaserLevel));
            Assert.Equal(60, Coins);
        }

        [Fact]
        public void HeldUpgradeButton_RepeatsUntilTheMaxLevel()
        {
            Launch();
            GameState.Instance.DiggerBoyInventory.Give(100000);
            GameUIManager.Instance.UpdateLevelUI();
            // The badge counts the affordable levels, capped by the laser's 16 levels.
            Assert.Equal("16", Text(BtnLaser + "/Badge/TxtPossibleUpgrade"));

            // While the button is held it buys again and again: after 0.5 s the level is between 2
            // and 4, and once the button is released another second of time buys nothing.
            Engine.PointerDown(Find(BtnLaser));
            Engine.Run(0.5f);
            Engine.PointerUp(Find(BtnLaser));
            var level = Economics.GetLaserEnergyLevel();
            Assert.InRange(level, 2, 4);
            Engine.Run(1f);
            Assert.Equal(level, Economics.GetLaserEnergyLevel());

            // A second finger on the held button: one release stops the repeats.
            Engine.PointerDown(Find(BtnLaser));
            // Two downs and a single up on the same button must stop the buying, so the level read
            // right after the up must hold through one more second.
            Engine.PointerDown(Find(BtnLaser));
            Engine.PointerUp(Find(BtnLaser));
            level = Economics.GetLaserEnergyLevel();
            Engine.Run(1f);
            Assert.Equal(level, Economics.GetLaserEnergyLevel());

            // Held for 5 s, the repeats reach the top level 16, the level text shows Max and the
            // button turns non-interactable.
            Engine.PointerDown(Find(BtnLaser));
            Engine.Run(5f);
            Engine.PointerUp(Find(BtnLaser));
            Assert.Equal(16, Economics.GetLaserEnergyLevel());
            Assert.Equal("Max", Text(LaserLevel));
            Assert.False(Find(BtnLaser).GetComponent<Button>().interactable);

            // Still held when the gauge starts the round: the hidden button stops buying.
            Engine.PointerDown(Find("Canvas/UpgradeButtons/BtnCapacity"));
            // The capacity button is still held when the gauge press starts the round and hides
            // the upgrade buttons, and the coins must not change over the next second.
            Press("Canvas/Gauge");
            var coins = Coins;
            Engine.Run(1f);
            Assert.Equal(coins, Coins);
        }

        [Fact]
        public void GaugeHit_ClassifiesTheHitSetsTheLaserDepthAndStartsTheRound()
        {
            Launch();
            var x = PressGauge(d => d < 0.1f);

            Assert.Equal(GaugeHit.Insane, Laser.Instance.GaugeHitType);
            // Insane adds at least 10 to the laser's 3, scaled by the accuracy.
            Assert.Equal((int)Math.Ceiling(3 + 10 * (100 - 100 * x / 2.3f) / 100), Hero.LaserEnergy);
            // The gauge and the upgrade buttons are hidden once the round starts.
            Assert.False(IsActive("Canvas/Gauge"));
            Assert.False(IsActive("Canvas/UpgradeButtons"));
            Engine.Run(2f);
            // After 2 s the double-earnings gauge shows a quarter, both as its text and as the
            // fill amount, checked to three decimals.
            Assert.Equal("25%", Text("Canvas/DoubleEarning/TextContainer/TxtPercentage"));
            Assert.Equal(0.25f, Find("Canvas/DoubleEarning/ProgressBar/Fill").GetComponent<Image>().fillAmount, 3);
            Assert.NotNull(GameManager.Instance.CollectedMinerals);
            NoErrors();
        }

        [Fact]
        public void GaugeBands_ByDistanceFromTheCentre()
        {
            Launch();
            // The gauge is stopped so the pointer stays where each case puts it.
            Laser.Instance.StopGauge();
            // The percentage off centre is 100 * |x| / 2.3, so the sign is ignored: 0.05 gives
            // about 2.2 (Insane), -0.2 about 8.7 (Perfect), 0.5 about 21.7 (Good) and -1.15
            // exactly 50 (Ok).
            foreach (var (x, hit) in new[] { (0.05f, GaugeHit.Insane), (-0.2f, GaugeHit.Perfect), (0.5f, GaugeHit.Good), (-1.15f, GaugeHit.Ok) })
            {
                Laser.Instance._gaugePointer.localPosition = new Vector3(x, 0, 0);
                var percentage = Laser.Instance.GetGaugeHitPercentage();
                Assert.Equal(hit, Laser.Instance.GaugeHitType);
                Assert.Equal(100 * Math.Abs(x) / 2.3f, percentage, 3);
            }
        }

        [Fact]
        public void LaserDescent_ClearsTheShaftAndLandsTheHero()
        {
            Launch();
            var cameraY = Camera.main.transform.position.y;
            Descend();
            var energy = Hero.LaserEnergy;

            // The laser clears column 4 from row 0 down to the energy row, and the hero lands at
            // that row or below it.
            Assert.True(Hero.position.row >= energy);
            for (var row = 0; row <= energy; row++)
            {
                Assert.Equal(Config.CellType.Empty, CellAt(4, row).cellInfo.CellType);
            }

            // There is one depth label for every two rows, using integer division: energy 5 gives
            // (5 + 2) / 2 = 3 labels.
            Assert.Equal((energy + 2) / 2, Engine.SceneObjects().Count(go => go.name == "DepthMeterLabel(Clone)"));
            // The camera must follow the hero down by more than half a unit for each cleared row.
            Assert.True(Camera.main.transform.position.y < cameraY - energy * 0.5f);
            Assert.Equal(1, Find("Canvas/TopBar/CapacityPanel").GetComponent<CanvasGroup>().alpha);
            Assert.Equal(1, Find("Canvas/TopBar").GetComponent<CanvasGroup>().alpha);
            Assert.Equal("0/15", Text(Capacity));
            // One tutorial hint shows on the first descent, and after a step the first dig removes
            // it and counts it as shown once.
            Assert.Equal(1, Camera.main.transform.Find("TutorialContainer").childCount);

            Dig(false);
            Engine.Step();
            Assert.Equal(0, Camera.main.transform.Find("TutorialContainer").childCount);
            Assert.Equal(1, GameState.Instance.CommonStates.GetTutorialShownCount());
            NoErrors();
        }

        [Fact]
        public void LaserDescent_RemovesRowsAboveEnergy15AndShowsTheTutorialFourTimesOnly()
        {
            Launch();
            // 1000 coins pay for three laser buys ($200 + $240 + $288 = $728), which take the
            // laser from 3 to 6; the tutorial counter is raised four times, so no hint appears on
            // this descent.
            GameState.Instance.DiggerBoyInventory.Give(1000);
            for (var i = 0; i < 3; i++)
            {
                Economics.BuyUpgrade(UpgradeType.Laser);
                GameState.Instance.CommonStates.IncrementTutorialShownCount();
            }

            GameState.Instance.CommonStates.IncrementTutorialShownCount();
            // Laser 6 with an Insane hit goes 16 deep: one row over 15.
            Descend(d => d < 0.1f);
            Assert.Equal(16, Hero.LaserEnergy);
            // A depth of 16 is one row past 15, so the ground drops its top row and starts at row
            // 1.
            Assert.Equal(1, Ground.topRowIndex);
            Assert.Equal(0, Camera.main.transform.Find("TutorialContainer").childCount);
        }

        [Fact]
        public void TouchDigging_DigsThatWayCountsCapacityDropsAndGrowsTheGround()
        {
            Launch();
            Descend();
            var bottom = Ground.bottomRowIndex;
            // Dig(false) digs the cell down to the right and Dig(true) the one down to the left,
            // and each dug cell adds one to the capacity count.
            Dig(false);
            Assert.Equal("1/15", Text(Capacity));

            var left = Ground.GetCellUnderLeft(Hero.position.col, Hero.position.row).GetComponent<Cell>();
            var x = Hero.transform.position.x;
            Dig(true);
            Assert.Equal(Config.CellType.Empty, left.cellInfo.CellType);
            Assert.True(Hero.transform.position.x < x);
            Assert.True(Hero.position.row >= left.Row);

            // Empty cells under the next one: the hero falls straight through.
            var right = UnderRightOfHero();
            // Clearing the cell two rows below right, in its own column, and the cell diagonally
            // under right leaves nothing to stop the fall; the fall itself adds no capacity, so
            // three digs give 3/15.
            CellAt(right.Col, right.Row + 2).cellInfo.CellType = Config.CellType.Empty;
            UnderRight(right).cellInfo.CellType = Config.CellType.Empty;
            Dig(false);
            Engine.Run(0.5f);
            Assert.True(Hero.position.row >= right.Row + 2);
            Assert.Equal("3/15", Text(Capacity));
            // The score text follows the hero's depth in metres.
            Assert.Equal(Hero.Depth + "m", Text("Canvas/TopBar/CurrentScore/TxtCurrentScore"));

            // Eight more digs, alternating right and left, must push the ground's bottom row past
            // where it started.
            for (var i = 0; i < 8; i++)
            {
                Dig(i % 2 == 0);
            }

            Assert.True(Ground.bottomRowIndex > bottom);
            NoErrors();
        }

        [Fact]
        public void DiggingTnt_ClearsItsEightNeighboursAndMineralsPay()
        {
            Launch();
            Descend();
            var tnt = UnderRightOfHero();
            // The cell below and to the right is made into TNT by hand: both components are added
            // and the flags in cellInfo and core are set.
            tnt.gameObject.AddComponent<TntNeighbours>();
            tnt.gameObject.AddComponent<Tnt>();
            tnt.cellInfo.HasTnt = true;
            tnt.core = CellCore.Tnt;
            // The mineral rewards are summed before the dig because the blast empties those cells;
            // the earned coins must then equal that sum.
            var minerals = NeighbourCells(tnt).Where(c => c.core == CellCore.Mineral).Sum(c => c.Reward);

            Dig(false);
            Assert.All(NeighbourCells(tnt), cell => Assert.Equal(Config.CellType.Empty, cell.cellInfo.CellType));
            Assert.Equal(minerals, GameManager.Instance.GetEarnedCoins());
            NoErrors();
        }

        /// <summary>
        /// FillNeighboursMap runs first so that GetNeighbour can answer. Every NeighbourNames value
        /// is tried and null results are dropped, so a cell with fewer neighbours gives a shorter
        /// array.
        /// </summary>
        private static Cell[] NeighbourCells(Cell cell)
        {
            var neighbours = cell.GetComponent<Neighbours>();
            neighbours.FillNeighboursMap();
            return Enum.GetValues(typeof(NeighbourNames)).Cast<NeighbourNames>()
                .Select(n => neighbours.GetNeighbour<Cell>(n)).Where(c => c != null).ToArray();
        }

        [Fact]
        public void InsaneHit_PowerDigsThreeCellsFirstThenTwo()
        {
            Launch();
            Descend(d => d < 0.1f);
            // An Insane hit grants four power digs.
            Assert.Equal(4, DiggingManager.Instance.InsaneDigsCount);

            var first = UnderRightOfHero();
            var third = UnderRight(UnderRight(first));
            // The first power dig empties three cells along the right diagonal and lands the hero
            // at the third; it still counts as one dig toward capacity, and the trail particle is
            // on.
            Dig(false);
            Assert.Equal(Config.CellType.Empty, third.cellInfo.CellType);
            Assert.True(Hero.position.row >= third.Row);
            Assert.Equal("1/15", Text(Capacity));
            Assert.True(Hero.trailParticle.gameObject.activeSelf);

            var second = UnderRight(UnderRightOfHero());
            var beyond = UnderRight(second);
            var beyondType = beyond.cellInfo.CellType;
            // The next power dig reaches two cells: second is emptied and the cell after it keeps
            // its type, and over the two digs the count falls from 4 to 2.
            Dig(false);
            Assert.Equal(Config.CellType.Empty, second.cellInfo.CellType);
            Assert.Equal(beyondType, beyond.cellInfo.CellType);
            Assert.Equal(2, DiggingManager.Instance.InsaneDigsCount);
        }

        [Fact]
        public void AutoDig_DigsByItselfUntilTheRoundEnds()
        {
            // An Insane hit: power digs grow the ground while cells beside the new ones are rebuilt.
            Launch(seed: 11);
            // Pressing the auto-dig button hides it, and within 20 s the automatic digs fill the
            // capacity to 15/15 and end the round, which clears DiggingManager's hero.
            Descend(d => d < 0.05f);
            Assert.True(IsActive("Canvas/TopBar/BtnAutoDig"));
            Press("Canvas/TopBar/BtnAutoDig");
            Assert.False(IsActive("Canvas/TopBar/BtnAutoDig"));
            Engine.Run(20f);
            Assert.Null(DiggingManager.Instance.Hero);
            Assert.Equal("15/15", Text(Capacity));
            NoErrors();
        }

        [Fact]
        public void AutoDigDirection_TntLeftFirstThenTntRightThenASideThatIsNotEmpty()
        {
            Launch();
            Descend();
            // The selector is found by its full type name in the assembly that holds
            // DiggingManager, built with the ground and the hero, and queried through reflection.
            var selector = Activator.CreateInstance(typeof(DiggingManager).Assembly.GetType("Gameplay.InputDirectionSelector"), Ground, Hero);
            Func<InputType> direction = () => (InputType)selector.GetType().GetMethod("GetInputDirection").Invoke(selector, null);
            var left = Ground.GetCellUnderLeft(Hero.position.col, Hero.position.row).GetComponent<Cell>();
            var right = UnderRightOfHero();

            (left.core, right.core) = (CellCore.Tnt, CellCore.Tnt);
            // Each pair sets the cores of the two cells under the hero and reads the choice: TNT
            // on both sides picks left, TNT on the right only picks right, and with no TNT the
            // side that is not empty wins.
            Assert.Equal(InputType.Left, direction());
            (left.core, right.core) = (CellCore.Mineral, CellCore.Tnt);
            Assert.Equal(InputType.Right, direction());
            (left.core, right.core) = (CellCore.Empty, CellCore.Mineral);
            Assert.Equal(InputType.Right, direction());
            (left.core, right.core) = (CellCore.Mineral, CellCore.Empty);
            Assert.Equal(InputType.Left, direction());
        }

        [Fact]
        public void RoundEnd_ShowsTheEndScreenPaysOnCollectAndStartsOnNewGround()
        {
            Launch(seed: 5);
            var ground = Ground;
            Descend();
            var newMinerals = DigToEndPopup();
            var depth = Hero.Depth;

            Assert.True(newMinerals > 0);
            Assert.True(GameManager.Instance.GetNewItemsBonus() > 0);
            // The round's depth becomes both the best score and the score label, and every
            // collected mineral is unlocked in the shop.
            Assert.Equal(depth, GameState.Instance.CommonStates.GetBestScoreDepth());
            Assert.Equal(depth + "m", Text("Canvas/ScoreLabel/TxtScore"));
            Assert.True(GameManager.Instance.CollectedMinerals.All(m => GameState.Instance.ShopStates.IsUnlocked(m.id)));
            var payout = GameManager.Instance.GetEarnedCoins() + GameManager.Instance.GetNewItemsBonus();
            // The end popup shows the earned coins plus the new-item bonus with thousands
            // separators, so 1234 is shown as $1,234.
            Assert.Equal("$" + payout.ToString("#,#0"), Text("Popups/EndPopup/TxtScore"));
            // Three kinds found in a row stand one element width apart, centred.
            var strip = Find("Canvas/DiscoveredMinerals").GetComponentsInChildren<CollectedItemTopBar>().Select(e => e.GetComponent<RectTransform>().anchoredPosition.x).ToArray();
            // The positions are (n - 1 - 2k) * 60, so n = 3 gives 120, 0 and -120.
            Assert.Equal(Enumerable.Range(0, strip.Length).Select(k => (strip.Length - 1 - 2 * k) * 60f), strip);
            // With no ad ready, the double button stays off.
            Assert.False(Find("Popups/EndPopup/BtnDouble").GetComponent<Button>().interactable);
            Engine.Run(0.5f);
            // The progress bar fills to depth / 40, so a 10 m round gives 0.25.
            Assert.Equal(depth / 40f, Find("Popups/EndPopup/ProgressBar/Fill").GetComponent<Image>().fillAmount, 3);

            Press("Popups/EndPopup/BtnCollect");
            Engine.Run(1.5f);
            Assert.Equal(payout, Coins);
            Assert.False(IsActive("Popups/EndPopup"));
            // The comparison uses == and not Assert.Null, so the type's own equality operator
            // decides, which a plain reference check would bypass.
            Assert.True(ground == null);
            Assert.NotNull(Ground);
            // The hero waits on row -1, above the new ground, and the gauge is back for the next
            // round.
            Assert.Equal(-1, Hero.position.row);
            Assert.True(IsActive("Canvas/Gauge"));
            Assert.Equal("$" + payout.ToString("#,#0"), Text("Canvas/TxtCoins"));
            NoErrors();
        }

        [Fact]
        public void EndPopupDouble_PaysTwiceThroughAWatchedAd()
        {
            Launch();
            Descend();
            // The ad is made ready before the round ends so the popup's double button can be used,
            // and watching it pays twice the payout.
            AdsManager.Instance.MakeIncentivizedAdReady();
            DigToEndPopup();
            var payout = GameManager.Instance.GetEarnedCoins() + GameManager.Instance.GetNewItemsBonus();

            Press("Popups/EndPopup/BtnDouble");
            Engine.Run(1.5f);
            Assert.Equal(2 * payout, Coins);
        }

        [Fact]
        public void ReachingRock_UnlocksTheNextZoneAndResetsItsProgress()
        {
            Launch();
            GameState.Instance.DiggerBoyInventory.Give(100000);
            while (!Economics.IsMaxLevel(UpgradeType.Laser))
            {
                Economics.BuyUpgrade(UpgradeType.Laser);
            }

            // One offline-earnings level is bought to check that it survives the zone change while
            // the laser level resets.
            Economics.BuyUpgrade(UpgradeType.OfflineEarnings);
            // Laser 30 with an Insane hit reaches the rock under zone 0's 46 rows.
            Descend(d => d < 0.1f);
            DigToEndPopup();
            Assert.True(GameController.Instance.ZonePassed);

            // Collect leads to the zone unlock popup, and Continue then moves the game to zone 1.
            Press("Popups/EndPopup/BtnCollect");
            Engine.Run(1.5f);
            Assert.True(IsActive("Popups/ZoneUnlockPopup"));
            Press("Popups/ZoneUnlockPopup/BtnContinue");
            Engine.Run(1.5f);

            Assert.Equal(1, GameState.Instance.CommonStates.GetCurrentZoneIndex());
            Assert.Equal("Clay Fields", GameController.Instance.CurrentZone.Name);
            Assert.Equal(0, Economics.GetLaserEnergyLevel());
            Assert.Equal(1, Economics.GetOfflineEarningLevel());
            Assert.Equal(0, GameState.Instance.CommonStates.GetBestScoreDepth());
            // Zone 1 starts the laser at $230 rather than $200, with a best depth of 0 and a
            // single background, ZoneBackground1.
            Assert.Equal("$230", Text(LaserPrice));
            Assert.Equal("ZoneBackground1(Clone)", ZoneBgManager.Instance.transform.Cast<Transform>().Single().name);
            Assert.True(IsActive("Canvas/Gauge"));
            NoErrors();
        }

        [Fact]
        public void FullDoubleEarningsGauge_StripesTheGroundPaysDoubleAndShowsTheTrail()
        {
            Launch();
            var doubleEarnings = GameObject.Find("GameController").GetComponent<DoubleEarnings>();
            // Nine Ok hits before the descent, plus the descent's own hit, fill the
            // double-earnings gauge; after that HitsPercentage reads 0 while the text shows 100%.
            for (var i = 0; i < 9; i++)
            {
                doubleEarnings.AddHit(GaugeHit.Ok);
            }

            Descend();
            Assert.True(GameController.Instance.IsDoubleEarningsMode);
            Assert.True(Ground.DoubleEarningsMode);
            Assert.Equal(0, doubleEarnings.HitsPercentage);
            Assert.Equal("100%", Text("Canvas/DoubleEarning/TextContainer/TxtPercentage"));
            Assert.True(IsActive("Canvas/TopBar/ImgDoubleEarnings"));
            Assert.True(Hero.trailParticle.gameObject.activeSelf);
            // Rows added for the laser follow the striped layers: 15-17 all minerals, 18-20 none.
            Assert.All(Enumerable.Range(0, 10).Where(col => col != 5), col => Assert.NotEqual(CellCore.Empty, CellAt(col, 17).core));
            Assert.All(Enumerable.Range(0, 10), col => Assert.Equal(CellCore.Empty, CellAt(col, 19).core));

            DigToEndPopup();
            // In this mode the earned coins are twice the rewards of the collected minerals.
            Assert.Equal(2 * GameManager.Instance.CollectedMinerals.Sum(m => m.Reward), GameManager.Instance.GetEarnedCoins());
            NoErrors();
        }

        [Fact]
        public void OfflineIncome_PaysMinutesAwayTimesTheOfflineValue()
        {
            NewWorld();
            var profile = GameState.Instance.UserProfile;
            // AwayTime is stored as the string form of DateTime.ToBinary for 30 minutes ago and
            // saved before launch, so the game sees a half-hour absence.
            profile.GetPersitable<CommonStatesData>().SetString("AwayTime", DateTime.Now.AddMinutes(-30).ToBinary().ToString());
            profile.SavePersistable<CommonStatesData>();
            Launch(Environment.GetEnvironmentVariable("DIGGER_DATA_PATH"));

            Assert.True(IsActive("Popups/OfflineEarningPopup"));
            // 30 minutes at $1.4 per minute gives $42. Input is blocked while the popup is open,
            // and the watched ad doubles the amount to $84.
            Assert.Equal("$42", Text("Popups/OfflineEarningPopup/TxtScore"));
            Assert.False(Welnora.InputManager.InputManager.Instance.IsInputAllowed);
            AdsManager.Instance.MakeIncentivizedAdReady();
            Press("Popups/OfflineEarningPopup/BtnDouble");
            Engine.Run(1f);
            Assert.Equal(84, Coins);
            Assert.Equal("$84", Text("Canvas/TxtCoins"));
            Assert.False(IsActive("Popups/OfflineEarningPopup"));
            Assert.True(Welnora.InputManager.InputManager.Instance.IsInputAllowed);

            // Back within five minutes: nothing to pay.
            Engine.Focus(false);
            // Losing and regaining focus straight away is shorter than the five minutes needed for
            // a payout.
            Engine.Focus(true);
            Engine.Step();
            Assert.False(IsActive("Popups/OfflineEarningPopup"));
            NoErrors();
        }

        [Fact]
        public void Progress_IsKeptAcrossRuns()
        {
            var folder = Launch();
            GameState.Instance.DiggerBoyInventory.Give(200);
            GameUIManager.Instance.UpdateLevelUI();
            // $200 buys one laser level, taking it from 3m to 4m.
            Press(BtnLaser);
            Descend();
            DigToEndPopup();
            var depth = Hero.Depth;
            var found = GameManager.Instance.CollectedMinerals.Select(m => m.id).Distinct().ToList();
            Press("Popups/EndPopup/BtnCollect");
            Engine.Run(1.5f);
            var coins = Coins;
            // Quit ends the run before relaunching from the same folder, so each check reads what
            // was saved: the coins, the laser level, the best depth, one shown tutorial and the
            // minerals found.
            Engine.Quit();

            Launch(folder);
            Assert.Equal(coins, Coins);
            Assert.Equal("$" + coins.ToString("#,#0"), Text("Canvas/TxtCoins"));
            Assert.Equal("4m", Text(LaserLevel));
            Assert.Equal(depth, GameState.Instance.CommonStates.GetBestScoreDepth());
            Assert.Equal(1, GameState.Instance.CommonStates.GetTutorialShownCount());
            Assert.All(found, id => Assert.True(GameState.Instance.ShopStates.IsUnlocked(id)));
            // Coming back straight away shows no offline popup.
            Assert.False(IsActive("Popups/OfflineEarningPopup"));
        }

        [Fact]
        public void DeveloperButtons_AddCoinsJumpZonesAndResetProgress()
        {
            Launch();
            // BtnAddMoney gives 100000 coins, which is enough to make the laser button
            // interactable.
            Press("Canvas/DevButtons/BtnAddMoney");
            Assert.Equal(100000, Coins);
            Assert.True(Find(BtnLaser).GetComponent<Button>().interactable);
            Economics.BuyUpgrade(UpgradeType.Laser);

            // Moving to the next zone from 0 goes to 1 and resets the laser bought just before;
            // from index 6 it wraps back to 0.
            Press("Canvas/DevButtons/BtnNextZone");
            Assert.Equal(1, GameState.Instance.CommonStates.GetCurrentZoneIndex());
            Assert.Equal(0, Economics.GetLaserEnergyLevel());
            Assert.Equal("$230", Text(LaserPrice));
            GameState.Instance.CommonStates.SetCurrentZoneIndex(6);
            Press("Canvas/DevButtons/BtnNextZone");
            Assert.Equal(0, GameState.Instance.CommonStates.GetCurrentZoneIndex());

            // Reset asks the engine to quit, and relaunching from DIGGER_DATA_PATH then starts
            // with no coins.
            Press("Canvas/DevButtons/BtnReset");
            Assert.True(Engine.QuitRequested);
            Launch(Environment.GetEnvironmentVariable("DIGGER_DATA_PATH"));
            Assert.Equal(0, Coins);
        }
    }
}
