/*
 * Keeps a zone's ground layers and derives two things from them: a total Depth, and a second layer
 * list used in double-earnings mode. The constructor stores the layers, sums Depth, then builds
 * the second list. Depth must be computed first because the generation uses it. The generated list
 * cuts the normal rows into 3-row chunks that alternate between soil only and mineral-bearing. It
 * then appends the original last two layers, boss1 and boss2, unchanged. GetLayerByRow maps a row
 * to its layer in either list. Layers needs at least three entries, because generation reads index
 * Count - 3.
 */
using System.Collections.Generic;
using System.Linq;

namespace Config
{
    public class ZoneConfig
    {
        public List<GroundLayer> Layers { get; private set; }
        public List<GroundLayer> DoubleEarningsModeLayers { get; private set; }
        public int Depth { get; private set; }
        public string Name { get; private set; }

        public ZoneConfig(List<GroundLayer> layers, string name)
        {
            Layers = layers;
            Name = name;
            CalculateDepth();
            GenerateDoubleEarningsModeLayers();
        }

        private void CalculateDepth()
        {
            // Sums Size plus trailing EmptyLayersCount for every layer except the last two. For
            // example, layers (size 5, empty 2) and (size 4, empty 1) followed by two more give
            // Depth 12. Depth starts at zero and is only added to, so this runs once, from the
            // constructor.
            for (var i = 0; i < Layers.Count - 2; i++)
                Depth += Layers[i].Size + Layers[i].EmptyLayersCount;
        }

        private void GenerateDoubleEarningsModeLayers()
        {
            DoubleEarningsModeLayers = new List<GroundLayer>();
            var boss1 = Layers[Layers.Count - 2];
            var boss2 = Layers[Layers.Count - 1];

            var layerSize = 3;
            // Example: with Depth 12 and lastEmpty 1, normalLayersCount is 11, giving partCount 3
            // and lastLayerSize 2. Chunks then cover rows 0-2 without minerals, 3-5 with, 6-8
            // without, and a 2-row remainder at rows 9-10 with minerals.
            var lastEmpty = Layers[Layers.Count - 3].EmptyLayersCount;
            var normalLayersCount = Depth - lastEmpty;
            var partCount = normalLayersCount / layerSize;
            var lastLayerSize = normalLayersCount % layerSize;

            var withMinerals = false;
            // currentRow is the first row of each chunk. The mineral chunks use it to copy
            // settings from whichever normal layer sits at that row.
            var currentRow = 0;
            for (var i = 0; i < partCount; i++)
            {
                DoubleEarningsModeLayers.Add(withMinerals
                    ? CreateDoubleEarningLayerWithMinerals(layerSize, currentRow)
                    : CreateDoubleEarningLayerWithoutMinerals(layerSize));

                withMinerals = !withMinerals;
                currentRow += layerSize;
            }

            if (lastLayerSize > 0)
                DoubleEarningsModeLayers.Add(withMinerals
                    ? CreateDoubleEarningLayerWithMinerals(lastLayerSize, currentRow)
                    : CreateDoubleEarningLayerWithoutMinerals(lastLayerSize));

            // If normalLayersCount is zero or negative, no chunk is added and Last() throws
            // InvalidOperationException.
            var lastDoubleEarningsLayer = DoubleEarningsModeLayers.Last();
            // Moves the trailing empty rows of the last normal layer onto the last generated
            // chunk. This keeps the same gap before boss1 and boss2, so both lists span the same
            // rows.
            lastDoubleEarningsLayer.EmptyLayersCount = lastEmpty;

            DoubleEarningsModeLayers.Add(boss1);
            DoubleEarningsModeLayers.Add(boss2);
        }

        private GroundLayer CreateDoubleEarningLayerWithMinerals(int size, int row)
        {
            // Looks the row up in the normal Layers (false) and discards the out values. Only that
            // layer's mineral, shining and TNT settings are used.
            var currentLayer = GetLayerByRow(row, out _, out _, out _, false);

            // Cells are soil only (single weight 1000) and MineralChanceConfig is forced to 1.
            // Every other chunk therefore always rolls a mineral, drawn from the source layer's
            // MineralConfig.
            return new GroundLayer
            {
                Type = Layers[0].Type,
                Size = size,
                CellsConfig = new Dictionary<CellType, int> { { CellType.Soil, 1000 } },
                MineralChanceConfig = 1f,
                ShiningMineralChanceConfig = currentLayer.ShiningMineralChanceConfig,
                MineralConfig = currentLayer.MineralConfig,
                TntChanceConfig = currentLayer.TntChanceConfig,
                EmptyLayersCount = 0,
                Holes = new Dictionary<UnityEngine.Vector2Int, string>()
            };
        }

        private GroundLayer CreateDoubleEarningLayerWithoutMinerals(int size)
        {
            return new GroundLayer
            {
                Type = Layers[0].Type,
                Size = size,
                CellsConfig = new Dictionary<CellType, int> { { CellType.Soil, 1000 } },
                MineralChanceConfig = 0f,
                ShiningMineralChanceConfig = 0f,
                MineralConfig = new Dictionary<Gameplay.MineralId, int>(),
                EmptyLayersCount = 0,
                Holes = new Dictionary<UnityEngine.Vector2Int, string>()
            };
        }

        /// <summary>
        /// Each layer occupies Size rows followed by EmptyLayersCount empty rows. The method
        /// returns the first layer whose span contains row, and rowInLayer is the offset from that
        /// layer's start. Example: layer A (size 3, empty 2), then B (size 4). Row 4 gives A with
        /// rowInLayer 4 and isEmpty true. Row 5 gives B with rowInLayer 0 and isEmpty false. A
        /// negative row returns the first layer with a negative rowInLayer.
        /// </summary>
        public GroundLayer GetLayerByRow(int row, out int rowInLayer, out bool isEmpty, out GroundLayer nextLayer,
            bool isDoubleEarningsMode)
        {
            var currentLayers = isDoubleEarningsMode ? DoubleEarningsModeLayers : Layers;
            var start = 0;

            foreach (var groundLayer in currentLayers)
            {
                rowInLayer = row - start;
                start += groundLayer.Size;
                var emptyLayersCount = groundLayer.EmptyLayersCount;
                if (row < start + emptyLayersCount)
                {
                    isEmpty = row >= start;
                    // nextLayer is null when the match is the final element. IndexOf returns the
                    // first equal element's position.
                    nextLayer = currentLayers.IndexOf(groundLayer) == currentLayers.Count - 1
                        ? null
                        : currentLayers[currentLayers.IndexOf(groundLayer) + 1];
                    return groundLayer;
                }

                start += emptyLayersCount;
            }

            // Rows past the end of every span fall back to the last layer, with rowInLayer 0 and
            // isEmpty false.
            isEmpty = false;
            rowInLayer = 0;
            var last = currentLayers.Last();
            nextLayer = currentLayers.IndexOf(last) == currentLayers.Count - 1
                ? null
                : currentLayers[currentLayers.IndexOf(last) + 1];
            return last;
        }
    }
}
