/*
 * GetZone builds a zone's ground from scratch on every call and keeps nothing between calls. It
 * takes the zone's four minerals, turns them into a common and a rare weight table with Weights,
 * and stacks five layers: three soil layers built by Soil, a boss layer and a fixed Rock layer. It
 * then pairs them with the zone's name in a ZoneConfig.
 */
using System.Collections.Generic;
using Gameplay;
using UnityEngine;

namespace Config
{
    /// <summary>
    /// The ground of the seven zones (indices 0 to 6). Each zone has three soil layers, a richer
    /// boss layer and the Rock layer that ends it; zones get deeper and their minerals rarer.
    /// </summary>
    public static class Zones
    {
        private static readonly string[] Names =
            { "Meadow", "Clay Fields", "Riverbed", "Canyon", "Old Mine", "Magma Rim", "Deep Core" };

        // Common to rare; soil layers weigh them 500/300/150/50, the boss layer 100/200/300/400.
        private static readonly MineralId[][] Minerals =
        {
            new[] { MineralId.Copper1, MineralId.Copper2, MineralId.Bone, MineralId.Crystal },
            new[] { MineralId.Iron1, MineralId.Iron2, MineralId.Fishbone, MineralId.Emerald },
            new[] { MineralId.Silver1, MineralId.Silver2, MineralId.ClayPot, MineralId.Coral },
            new[] { MineralId.Gold1, MineralId.Gold2, MineralId.GreekVase, MineralId.Ruby1 },
            new[] { MineralId.Platinum1, MineralId.Platinum2, MineralId.OldDagger, MineralId.Sapphire },
            new[] { MineralId.Zinc1, MineralId.Obsidian1, MineralId.DinoSkull, MineralId.Diamond1 },
            new[] { MineralId.Diamond2, MineralId.Obsidian2, MineralId.HumanSkull, MineralId.BigCrystal },
        };

        /// <summary>
        /// index must lie in 0 to 6, because Minerals and Names each hold seven entries; any other
        /// value throws IndexOutOfRangeException.
        /// </summary>
        public static ZoneConfig GetZone(int index)
        {
            var minerals = Minerals[index];
            // This one dictionary is shared by all three soil layers of a call, so changing one
            // layer's MineralConfig changes the other two as well.
            var common = Weights(minerals, 500, 300, 150, 50);
            var rare = Weights(minerals, 100, 200, 300, 400);
            // Each zone adds two rows to each of the first three layers: zone 0 gives 10, 12 and
            // 14 rows and zone 3 gives 16, 18 and 20. The boss layer stays at 6 rows and Rock at
            // 10.
            var grow = 2 * index;

            // The mineral chance rises from 0.15 to 0.2 to 0.25 over the soil layers. The boss
            // layer reuses the third layer's soil type with no empty rows, the rare weights and a
            // 0.4 chance.
            var layers = new List<GroundLayer>
            {
                Soil(SoilType(index, 0), 10 + grow, 1, common, 0.15f,
                    new Dictionary<Vector2Int, string> { [new Vector2Int(1, 2)] = "Hole1", [new Vector2Int(8, 5)] = "Hole4" }),
                Soil(SoilType(index, 1), 12 + grow, 1, common, 0.2f,
                    new Dictionary<Vector2Int, string> { [new Vector2Int(2, 3)] = "Hole2", [new Vector2Int(7, 6)] = "Hole7" }),
                Soil(SoilType(index, 2), 14 + grow, 2, common, 0.25f,
                    new Dictionary<Vector2Int, string> { [new Vector2Int(1, 4)] = "Hole3", [new Vector2Int(8, 8)] = "Hole5", [new Vector2Int(2, 10)] = "Hole6" }),
                Soil(SoilType(index, 2), 6, 0, rare, 0.4f, new Dictionary<Vector2Int, string>()),
                new GroundLayer
                {
                    Type = LayerType.Rock,
                    Size = 10,
                    CellsConfig = new Dictionary<CellType, int> { { CellType.Soil, 1000 } },
                    MineralConfig = new Dictionary<MineralId, int>(),
                    Holes = new Dictionary<Vector2Int, string>()
                }
            };

            return new ZoneConfig(layers, Names[index]);
        }

        private static LayerType SoilType(int zoneIndex, int layer)
        {
            // Cycles through Layer1 to Layer6 and never yields None or Rock. Zone 5 gets Layer6,
            // Layer1 and Layer2, since (5 + 1) % 6 + 1 is 1.
            return (LayerType)((zoneIndex + layer) % 6 + 1);
        }

        private static Dictionary<MineralId, int> Weights(MineralId[] ids, params int[] weights)
        {
            var config = new Dictionary<MineralId, int>();
            // Pairs ids and weights by position: weights needs at least as many entries as ids or
            // the loop throws, extra weights are ignored, and a repeated id keeps the later
            // weight.
            for (var i = 0; i < ids.Length; i++)
            {
                config[ids[i]] = weights[i];
            }

            return config;
        }

        private static GroundLayer Soil(LayerType type, int size, int emptyRows, Dictionary<MineralId, int> minerals,
            float mineralChance, Dictionary<Vector2Int, string> holes)
        {
            // Every soil layer is all Soil cells with a 0.1 shining-mineral chance and a 0.03 TNT
            // chance.
            return new GroundLayer
            {
                Type = type,
                Size = size,
                EmptyLayersCount = emptyRows,
                CellsConfig = new Dictionary<CellType, int> { { CellType.Soil, 1000 } },
                MineralConfig = minerals,
                MineralChanceConfig = mineralChance,
                ShiningMineralChanceConfig = 0.1f,
                TntChanceConfig = 0.03f,
                Holes = holes
            };
        }
    }
}
