/*
 * Checks the upgrade rules that compute prices, values and how many levels a budget buys, then the
 * saved profile and the zone data. The rule tests build each rule from one shared base config and
 * probe it with UpgradeData values, which carry the level, the current value and the last price.
 * The profile test writes state through one GameState, reopens a world over the same data folder,
 * and reads it back through a fresh instance. The zone tests walk every zone's rows and columns,
 * including rows and columns outside the zone, and compare the double-earnings layer list with the
 * normal one.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Config;
using EconomicsModel;
using Gameplay;
using Profile;
using Profile.Economics;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The rules the jobs rest on: upgrade prices and values, the saved profile, the zone data.
    /// </summary>
    public class RulesTests
    {
        /// <summary>
        /// Every rule below starts from this config, with a base price of 200 and a base value of
        /// 15, unless it builds its own.
        /// </summary>
        private static readonly UpgradeConfig Config = new UpgradeConfig(UpgradeType.Capacity, price: 200, value: 15);

        [Fact]
        public void PercentageRules_PriceStartsAtTheBaseThenGrowsTheLastPriceByTheLevelsPercentage()
        {
            // A percentage added without a level applies from the start, and one added with a
            // level takes over from that level on.
            var price = new PercentageBasedRule(Config, isPriceRule: true);
            price.AddUpgradePercentage(20);
            price.AddUpgradePercentage(12, 20);
            price.AddUpgradePercentage(6, 37);

            // At level 0 the base price is returned as it is. Later levels grow the last price
            // (the third field) by the active percentage: 200 × 1.2 = 240, then 200 × 1.12 = 224
            // from level 20, and 200 × 1.06 = 212 from level 37.
            Assert.Equal(200, price.Calculate(new UpgradeData(0, 15, 0)));
            Assert.Equal(240, price.Calculate(new UpgradeData(1, 16, 200)), 3);
            Assert.Equal(224, price.Calculate(new UpgradeData(20, 16, 200)), 3);
            Assert.Equal(212, price.Calculate(new UpgradeData(37, 16, 200)), 3);
            // 200 then 240 fit in 500; the third level, 288 more, does not.
            Assert.Equal(2, price.CalculatePossibleUpgradeCount(new UpgradeData(0, 15, 0), 500));
            // A budget below the first price buys nothing.
            Assert.Equal(0, price.CalculatePossibleUpgradeCount(new UpgradeData(0, 15, 0), 199));
            // A base price under one unit truncates every step to zero: the count stops there.
            var cheap = new PercentageBasedRule(new UpgradeConfig(UpgradeType.Capacity, 0.5f, 15), isPriceRule: true);
            cheap.AddUpgradePercentage(20);
            // The count runs on a worker thread. If it never stopped, the five-second wait would
            // fail the test instead of hanging it.
            var count = Task.Run(() => cheap.CalculatePossibleUpgradeCount(new UpgradeData(0, 15, 0), 100));
            Assert.True(count.Wait(5000));
            Assert.Equal(0, count.Result);

            var value = new PercentageBasedRule(Config, isPriceRule: false);
            value.AddUpgradePercentage(10);
            // A value rule grows the value by its percentage: 15 × 1.1 = 16.5.
            Assert.Equal(16.5f, value.Calculate(new UpgradeData(3, 15, 0)), 3);
            var ceil = new CeilPercentageBasedRule(Config, isPriceRule: false);
            ceil.AddUpgradePercentage(10);
            // The ceiling variant rounds the same 16.5 up to 17.
            Assert.Equal(17, ceil.Calculate(new UpgradeData(3, 15, 0)));
            var dynamic = new DynamicPercentageBasedRule(Config, isPriceRule: false);
            dynamic.AddUpgradePercentage(10);
            dynamic.AddUpgradePercentage(50, 3);
            // The dynamic rule works from the current value (10) and not from the config's 15.
            // Before level 3 it adds 10%, giving 11, and from level 3 it adds 50%, giving 15.
            Assert.Equal(11, dynamic.Calculate(new UpgradeData(2, 10, 0)), 3);
            Assert.Equal(15, dynamic.Calculate(new UpgradeData(3, 10, 0)), 3);
        }

        [Fact]
        public void IncrementingRules_AddTheLevelsTermAndStopCountingAtAFreePrice()
        {
            // Terms follow the same level scheme as percentages. The value rule adds 1 to 15 to
            // give 16 at level 0, and adds 2 to 20 to give 22 from level 5.
            var value = new IncrementingBasedRule(Config, isPriceRule: false);
            value.AddUpgradeTerm(1);
            value.AddUpgradeTerm(2, 5);
            Assert.Equal(16, value.Calculate(new UpgradeData(0, 15, 0)));
            Assert.Equal(22, value.Calculate(new UpgradeData(5, 20, 0)));

            var price = new IncrementingBasedRule(Config, isPriceRule: true);
            price.AddUpgradeTerm(50);
            // At level 0 the base price is returned, and after that the term is added to the last
            // price: 200 + 50 = 250.
            Assert.Equal(200, price.Calculate(new UpgradeData(0, 15, 0)));
            Assert.Equal(250, price.Calculate(new UpgradeData(1, 15, 200)));
            // 200 + 250 fit in 700; 300 more does not.
            Assert.Equal(2, price.CalculatePossibleUpgradeCount(new UpgradeData(0, 15, 0), 700));

            var free = new IncrementingBasedRule(new UpgradeConfig(UpgradeType.Capacity, 0, 15), isPriceRule: true);
            free.AddUpgradeTerm(0);
            // With both the base price and the term at zero, every price is free, and the count
            // reports 0 instead of looping over the budget.
            Assert.Equal(0, free.CalculatePossibleUpgradeCount(new UpgradeData(0, 15, 0), 100));
        }

        [Fact]
        public void Profile_IsReadBackByAFreshGameStateOverTheSameFolder()
        {
            // Starts a fresh world, whose data folder is then read from DIGGER_DATA_PATH so that
            // it can be reopened later.
            Play.NewWorld();
            var folder = Environment.GetEnvironmentVariable("DIGGER_DATA_PATH");
            var state = GameState.Instance;
            state.DiggerBoyInventory.Give(500);
            // 500 given minus 120 taken leaves the 380 checked after the reload.
            state.DiggerBoyInventory.Take(120);
            state.EconomicsStates.AddUpgrade(UpgradeType.Laser, 0, 3, 0);
            state.EconomicsStates.UpdateUpgrade(UpgradeType.Laser, 4, 200);
            // Adding an upgrade type that already exists throws.
            Assert.Throws<Exception>(() => state.EconomicsStates.AddUpgrade(UpgradeType.Laser, 0, 3, 0));
            state.CommonStates.SetCurrentZoneIndex(5);
            state.CommonStates.IncrementCurrentZoneIndex();
            state.CommonStates.IncrementCurrentZoneIndex();
            state.CommonStates.SettBestScoreDepth(33);
            state.CommonStates.SetBestScorePosition(-12.5f);
            state.CommonStates.IncrementTutorialShownCount();
            // Stamps the away time with the current time; after the reload it must lie within one
            // minute of now.
            state.CommonStates.SetAwayTime();
            state.ShopStates.Unlock(MineralId.Gold1);

            // Reopens over the same folder. The NotSame check below proves the values come back
            // from the saved profile and not from the old instance.
            Play.NewWorld(folder);
            var read = GameState.Instance;
            Assert.NotSame(state, read);
            Assert.Equal(380, read.DiggerBoyInventory.GetBalance());
            // HasEnough holds for exactly the balance (380) and fails one above it (381).
            Assert.True(read.DiggerBoyInventory.HasEnough(380));
            Assert.False(read.DiggerBoyInventory.HasEnough(381));
            var laser = read.EconomicsStates.GetUpgradeData(UpgradeType.Laser);
            // The update wrote the value 4 and the price 200, and it reads back at level 1.
            Assert.Equal((1, 4f, 200f), (laser.Level, laser.Value, laser.Price));
            Assert.Equal(6, read.CommonStates.GetCurrentZoneIndex());
            Assert.Equal(33, read.CommonStates.GetBestScoreDepth());
            Assert.Equal(-12.5f, read.CommonStates.GetBestScorePosition());
            Assert.Equal(1, read.CommonStates.GetTutorialShownCount());
            Assert.InRange((DateTime.Now - read.CommonStates.GetAwayTime()).TotalMinutes, 0, 1);
            Assert.True(read.ShopStates.IsUnlocked(MineralId.Gold1));
            Assert.False(read.ShopStates.IsUnlocked(MineralId.Gold2));

            // Reset clears the state in memory at once. The reload that follows shows the saved
            // profile was cleared as well.
            read.Reset();
            Assert.False(read.ShopStates.IsUnlocked(MineralId.Gold1));
            Play.NewWorld(folder);
            Assert.Equal(0, GameState.Instance.DiggerBoyInventory.GetBalance());
            Assert.Equal(0, GameState.Instance.CommonStates.GetCurrentZoneIndex());
            Assert.False(GameState.Instance.EconomicsStates.UpgradeExists(UpgradeType.Laser));
        }

        [Fact]
        public void Zones_EveryRowBuildsWithGrassOnTopHolesAndRockAtTheEnd()
        {
            // There are seven zones, with indices 0 to 6, and their names are all distinct.
            var names = Enumerable.Range(0, 7).Select(i => Zones.GetZone(i).Name).ToList();
            Assert.Equal(7, names.Distinct().Count());
            for (var index = 0; index <= 6; index++)
            {
                var zone = Zones.GetZone(index);
                var ground = new GroundConfig(zone);
                Assert.Equal(LayerType.Rock, zone.Layers.Last().Type);
                // The rows run 20 past the zone depth and the columns run outside 0 to 14. Cell
                // info must exist for every one of them, in both normal and double-earnings mode.
                for (var row = 0; row < zone.Depth + 20; row++)
                {
                    for (var col = -5; col < 15; col++)
                    {
                        Assert.NotNull(ground.GetNextCellInfo(col, row));
                        Assert.NotNull(ground.GetNextCellInfo(col, row, doubleEarningsMode: true));
                    }
                }

                // Row 0 is the grass-topped surface, and cell (1, 2) is a hole.
                Assert.Equal(CellType.SoilWithGrass, ground.GetNextCellInfo(3, 0).CellType);
                Assert.Equal(CellType.Empty, ground.GetNextCellInfo(1, 2).CellType);
                // Rock, the last layer, starts exactly at the zone depth plus the size of the
                // layer before it. The row above that is not rock yet.
                Assert.Equal(LayerType.Rock, ground.GetNextCellInfo(0, zone.Depth + zone.Layers[zone.Layers.Count - 2].Size).LayerType);
                Assert.NotEqual(LayerType.Rock, ground.GetNextCellInfo(0, zone.Depth + zone.Layers[zone.Layers.Count - 2].Size - 1).LayerType);
            }

            // A cell's mineral spawns its own prefab.
            Assert.Equal("Skate", Mineral.MineralIdToPrefabName(MineralId.Skate));
        }

        [Fact]
        public void DoubleEarningsLayers_AlternateEmptyAndMineralStripesBeforeTheSameBosses()
        {
            // Zone 0's double-earnings list replaces the upper layers with stripes and keeps the
            // last two layers.
            var zone = Zones.GetZone(0);
            var stripes = zone.DoubleEarningsModeLayers;
            // Depth 40 less the last layer's 2 empty rows: twelve stripes of 3 and one of 2.
            Assert.Equal(15, stripes.Count);
            for (var i = 0; i < 13; i++)
            {
                // Even stripes have a mineral chance of 0 and odd ones a chance of 1. The first
                // twelve stripes are 3 rows each, and the thirteenth is 2 rows.
                Assert.Equal(i % 2 == 1 ? 1f : 0f, stripes[i].MineralChanceConfig);
                Assert.Equal(i < 12 ? 3 : 2, stripes[i].Size);
            }

            Assert.Equal(2, stripes[12].EmptyLayersCount);
            // The last two entries are the zone's own layer objects, not copies.
            Assert.Same(zone.Layers[3], stripes[13]);
            Assert.Same(zone.Layers[4], stripes[14]);
            // From row 40, where the stripes end, both modes resolve to the same layer object.
            Assert.Same(zone.GetLayerByRow(40, out _, out _, out _, false), zone.GetLayerByRow(40, out _, out _, out _, true));
        }
    }
}
