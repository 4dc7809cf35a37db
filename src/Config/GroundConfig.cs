/*
 * Builds ground cells one at a time for a zone. GetNextCellInfo asks the zone which layer holds
 * the row. Rows reported empty become EmptyLayer cells, and the last of them also carries the next
 * layer's type. Other rows are checked against the layer's hole stamps, looked up by name in
 * HoleConfig, where a value of 1 leaves the cell empty. Otherwise the cell gets a weighted random
 * type and then separate rolls for TNT or, failing that, a mineral. The constructor rebuilds
 * HoleConfig's shared table, so it must run before any cell is requested.
 */
using System;
using System.Collections.Generic;
using Welnora.Core.Utils;
using UnityEngine;

namespace Config
{
    public class GroundConfig
    {
        private readonly ZoneConfig _currentZone;

        public GroundConfig(ZoneConfig zone)
        {
            HoleConfig.GetHoles();
            _currentZone = zone;
        }
        
        /// <summary>
        /// Returns the first non-null value across the layer's holes, in dictionary order, so where
        /// stamps overlap the earlier entry wins. Null means no stamp covers the cell. A hole
        /// counts as odd when isLayerOdd and the parity of its y offset differ. For example, with
        /// isLayerOdd true, a hole at y 2 is odd and a hole at y 3 is even.
        /// </summary>
        private int? GetHoleValue(GroundLayer layer, int col, int rowInLayer, bool isLayerOdd)
        {
            foreach (var holePos in layer.Holes.Keys)
            {
                var isHoleOdd = isLayerOdd ? holePos.y % 2 == 0 : holePos.y % 2 == 1;
                // An unknown hole name throws KeyNotFoundException from the dictionary indexer.
                var hole = HoleConfig.AllHoles[layer.Holes[holePos]];
                var holeValue = hole.HoleValue(holePos, col, rowInLayer, isHoleOdd);
                if (holeValue != null)
                {
                    return holeValue;
                }
            }

            return null;
        }

        public CellInfo GetNextCellInfo(int col, int row, bool doubleEarningsMode = false)
        {
            CellInfo cellInfo;
            
            var currentLayer = _currentZone.GetLayerByRow(row, out var shiftToZero, out var isEmpty, out var nextLayer, doubleEarningsMode);
            if(isEmpty )
            {
                // maxEmptyRow is the last in-layer index: Size 10 with 3 empty rows gives 12. Only
                // when shiftToZero equals it is NextRowLayerType filled, with None if the zone
                // returns no next layer.
                var maxEmptyRow = currentLayer.Size + currentLayer.EmptyLayersCount - 1;
                cellInfo = new CellInfo(currentLayer.Type, CellType.EmptyLayer);
                if (shiftToZero == maxEmptyRow)
                {
                    cellInfo.NextRowLayerType = nextLayer?.Type ?? LayerType.None;
                }
                
                return cellInfo;
            }

            // The parity comes from row − shiftToZero, while shiftToZero itself is passed on as
            // the in-layer row that hole stamps are matched against.
            var isOddRow = (row - shiftToZero) % 2 == 1;
            var holeValue = GetHoleValue(currentLayer, col, shiftToZero, isOddRow);
            // A value of 0 or null falls through to normal generation.
            if (holeValue == 1)
            {
                return new CellInfo(currentLayer.Type, CellType.Empty);
            }

            // Row 0 is always grass, never a random type.
            var cellType = row == 0 ? CellType.SoilWithGrass : currentLayer.GetRandomCellType();
            cellInfo = new CellInfo(currentLayer.Type, cellType);
            // TNT is rolled first, and a mineral is rolled only when there is no TNT, so a cell
            // never has both.
            cellInfo.HasTnt = currentLayer.GetRandomTntChance();
            if (!cellInfo.HasTnt)
            {
                cellInfo.HasMineral = currentLayer.GetRandomMineralChance();
                if (cellInfo.HasMineral)
                {
                    cellInfo.MineralId = currentLayer.GetRandomMineralType();
                    cellInfo.IsShiningMineral = currentLayer.GetShiningMineralChance();
                }
            }
            
            return cellInfo;
        }
    }

    /// <summary>
    /// Generation settings for one layer. The weight dictionaries are read as integer shares of a
    /// 0–999 roll, and each chance field is compared with Random.Range(0f, 1f), so a chance of 0
    /// never passes.
    /// </summary>
    public class GroundLayer
    {
        public LayerType Type { get; set; }
        public int Size { get; set; }
        public Dictionary<CellType, int> CellsConfig { get; set; }
        public Dictionary<Gameplay.MineralId, int> MineralConfig { get; set; }
        public float MineralChanceConfig;
        public float ShiningMineralChanceConfig;
        public float TntChanceConfig;
        public int EmptyLayersCount { get; set; }
        public Dictionary <Vector2Int, string> Holes { get; set; }
        
        public CellType GetRandomCellType()
        {
            return RandomTypeFromConfig(CellsConfig);
        }

        public Gameplay.MineralId GetRandomMineralType()
        {
            return RandomTypeFromConfig(MineralConfig);
        }
        
        public bool GetRandomMineralChance()
        {
            return UnityEngine.Random.Range(0f, 1f) < MineralChanceConfig;
        }
        
        public bool GetRandomTntChance()
        {
            return UnityEngine.Random.Range(0f, 1f) < TntChanceConfig;
        }
        
        public bool GetShiningMineralChance()
        {
            return UnityEngine.Random.Range(0f, 1f) < ShiningMineralChanceConfig;
        }

        private T RandomTypeFromConfig<T>(Dictionary<T, int> config)
        {
            var types = new List<T>();
            var values = new List<int>();
            foreach (var typeConfig in config)
            {
                // Running totals in enumeration order. For example, weights 600, 300, 100 give
                // totals 600, 900, 1000, so a roll of 750 stops at the second entry. Weights that
                // sum to at least 1000 keep every roll inside the totals.
                values.Add(values.Count == 0 ? typeConfig.Value : values[values.Count - 1] + typeConfig.Value);
                types.Add(typeConfig.Key);
            }

            var random = UnityEngine.Random.Range(0, 1000);
            int i;
            for (i = 0; i < values.Count; i++)
            {
                if (random < values[i]) break;
            }

            return types[i];
        }
    }

    /// <summary>
    /// Result of one cell roll. NextRowLayerType is set only on a layer's last empty row. MineralId
    /// and IsShiningMineral are filled only when HasMineral is true and otherwise keep their
    /// defaults.
    /// </summary>
    [Serializable]
    public class CellInfo
    {
        public LayerType LayerType; 
        public LayerType? NextRowLayerType; 
        public CellType CellType; 
        public bool HasMineral;
        public bool HasTnt;
        public Gameplay.MineralId MineralId;
        public bool IsShiningMineral;

        public CellInfo(LayerType layerType, CellType cellType)
        {
            LayerType = layerType;
            CellType = cellType;
        }
    }
}
