/*
 * Defines fixed hole stamps and answers whether a given cell falls inside one. GetHoles rebuilds
 * the shared AllHoles table from hard-coded grids in which 1 marks a cell to carve out and 0 marks
 * kept ground. Each Hole keeps its grid for even placement and derives a grid one column wider for
 * odd placement, in which odd rows shift right by one and every row is padded with a 0. HoleValue
 * picks the grid by the odd flag and returns the value for a cell inside the stamp's box, or null
 * outside it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Config
{
    /// <summary>
    /// Static registry keyed by name; GroundConfig resolves layer hole names through it.
    /// </summary>
    public static class HoleConfig
    {
        public static Dictionary<string, Hole> AllHoles { get; set; }

        public static void GetHoles()
        {
            // The table is replaced rather than extended, so each call leaves exactly the entries
            // registered below.
            AllHoles = new Dictionary<string, Hole>();
            // Keys are (column, row) inside the stamp. Every cell of the height × width box needs
            // a key, because both SetupOddData and HoleValueForEven index the grid directly.
            var hole1 = new Dictionary<Vector2Int, int>
            {
                [new Vector2Int(0, 0)] = 1,
                [new Vector2Int(1, 0)] = 0,
            };

            var hole2 = new Dictionary<Vector2Int, int>
            {
                [new Vector2Int(0, 0)] = 1,
                [new Vector2Int(1, 0)] = 0,
                [new Vector2Int(0, 1)] = 1,
                [new Vector2Int(1, 1)] = 0,
            };

            var hole3 = new Dictionary<Vector2Int, int>
            {
                [new Vector2Int(0, 0)] = 1,
                [new Vector2Int(1, 0)] = 1,
                [new Vector2Int(0, 1)] = 1,
                [new Vector2Int(1, 1)] = 0,
            };
            
            var hole4 = new Dictionary<Vector2Int, int>
            {
                [new Vector2Int(0, 0)] = 0,
                [new Vector2Int(1, 0)] = 1,
                [new Vector2Int(0, 1)] = 1,
                [new Vector2Int(1, 1)] = 1,
                [new Vector2Int(0, 2)] = 0,
                [new Vector2Int(1, 2)] = 1,
            };
            
            var hole5 = new Dictionary<Vector2Int, int>
            {
                [new Vector2Int(0, 0)] = 0,
                [new Vector2Int(1, 0)] = 1,
                [new Vector2Int(0, 1)] = 1,
                [new Vector2Int(1, 1)] = 0
            };
            
            var hole6 = new Dictionary<Vector2Int, int>
            {
                [new Vector2Int(0, 0)] = 0,
                [new Vector2Int(1, 0)] = 1,
                [new Vector2Int(0, 1)] = 1,
                [new Vector2Int(1, 1)] = 1,
            };
            
            var hole7 = new Dictionary<Vector2Int, int>
            {
                [new Vector2Int(0, 0)] = 1,
                [new Vector2Int(1, 0)] = 1,
                [new Vector2Int(0, 1)] = 0,
                [new Vector2Int(1, 1)] = 0,
                [new Vector2Int(0, 2)] = 1,
                [new Vector2Int(1, 2)] = 1,
            };
            
            var hole8 = new Dictionary<Vector2Int, int>
            {
                [new Vector2Int(0, 0)] = 1,
                [new Vector2Int(1, 0)] = 0,
                [new Vector2Int(0, 1)] = 1,
                [new Vector2Int(1, 1)] = 0,
                [new Vector2Int(0, 2)] = 1,
                [new Vector2Int(1, 2)] = 0,
                [new Vector2Int(0, 3)] = 1,
                [new Vector2Int(1, 3)] = 0,
                [new Vector2Int(0, 4)] = 1,
                [new Vector2Int(1, 4)] = 0,
                [new Vector2Int(0, 5)] = 1,
                [new Vector2Int(1, 5)] = 0,
                [new Vector2Int(0, 6)] = 1,
                [new Vector2Int(1, 6)] = 0,
                [new Vector2Int(0, 7)] = 1,
                [new Vector2Int(1, 7)] = 0,
            };
            
            var hole9 = new Dictionary<Vector2Int, int>
            {
                [new Vector2Int(0, 0)] = 1,
                [new Vector2Int(1, 0)] = 0,
                [new Vector2Int(0, 1)] = 1,
                [new Vector2Int(1, 1)] = 0,
                [new Vector2Int(0, 2)] = 0,
                [new Vector2Int(1, 2)] = 1,
                [new Vector2Int(0, 3)] = 1,
                [new Vector2Int(1, 3)] = 0,
                [new Vector2Int(0, 4)] = 1,
                [new Vector2Int(1, 4)] = 0,
                [new Vector2Int(0, 5)] = 1,
                [new Vector2Int(1, 5)] = 0,
                [new Vector2Int(0, 6)] = 1,
                [new Vector2Int(1, 6)] = 0,
                [new Vector2Int(0, 7)] = 1,
                [new Vector2Int(1, 7)] = 0,
                [new Vector2Int(0, 8)] = 0,
                [new Vector2Int(1, 8)] = 1,
                [new Vector2Int(0, 9)] = 1,
                [new Vector2Int(1, 9)] = 0,
                [new Vector2Int(0, 10)] = 1,
                [new Vector2Int(1, 10)] = 0,
                [new Vector2Int(0, 11)] = 1,
                [new Vector2Int(1, 11)] = 0,
                [new Vector2Int(0, 12)] = 1,
                [new Vector2Int(1, 12)] = 0,
                [new Vector2Int(0, 13)] = 1,
                [new Vector2Int(1, 13)] = 0,
                [new Vector2Int(0, 14)] = 0,
                [new Vector2Int(1, 14)] = 1,
                [new Vector2Int(0, 15)] = 1,
                [new Vector2Int(1, 15)] = 0,
                [new Vector2Int(0, 16)] = 1,
                [new Vector2Int(1, 16)] = 0,
                [new Vector2Int(0, 17)] = 1,
                [new Vector2Int(1, 17)] = 0,

            };
            
            // Constructor arguments are height, then width: Hole1 is one row of two columns, and
            // Hole4 and Hole7 are three rows of two.
            AllHoles["Hole1"] = new Hole(1, 2, hole1);
            AllHoles["Hole2"] = new Hole(2, 2, hole2);
            AllHoles["Hole3"] = new Hole(2, 2, hole3);
            AllHoles["Hole4"] = new Hole(3, 2, hole4);
            AllHoles["Hole5"] = new Hole(2, 2, hole5);
            AllHoles["Hole6"] = new Hole(2, 2, hole6);
            AllHoles["Hole7"] = new Hole(3, 2, hole7);
        }
    }

    public class Hole
    {
        private readonly int _height;
        private readonly int _width;
        /// <summary>
        /// Odd placement needs one extra column to hold the pad cell on each row.
        /// </summary>
        private readonly int _oddWidth;
        private Dictionary<Vector2Int, int> _data;
        private Dictionary<Vector2Int, int> _oddData;

        public Hole(int height, int width, Dictionary<Vector2Int, int> data)
        {
            _height = height;
            _width = width;
            _oddWidth = _width + 1;
            _data = data;
            SetupOddData();
        }

        /// <summary>
        /// Even rows keep their columns and get a 0 at the far right column (_oddWidth − 1). Odd
        /// rows get a 0 at column 0 and move their cells right by one. For Hole2, rows [1,0] and
        /// [1,0] become [1,0,0] and [0,1,0].
        /// </summary>
        private void SetupOddData()
        {
            _oddData = new Dictionary<Vector2Int, int>();
            for(int i = 0; i < _height; i++)
            {
                if (i % 2 == 1)
                {
                    _oddData[new Vector2Int(0, i)] = 0;
                }
                for(int j = 0; j < _width; j++)
                {
                    // A grid missing any (j, i) inside the declared box throws
                    // KeyNotFoundException here, when the Hole is constructed.
                    _oddData[new Vector2Int(j + (i % 2 == 0 ? 0 : 1), i)] = _data[new Vector2Int(j, i)];
                }
                if (i % 2 == 0)
                {
                    _oddData[new Vector2Int(_oddWidth - 1, i)] = 0;
                }
            }

            foreach (var key in _data.Keys)
            {
                if (key.y % 2 == 1)
                {
                    _oddData[new Vector2Int(key.x + 1, key.y)] = _data[key];
                }
                else
                {
                    _oddData[new Vector2Int(key.x, key.y)] = _data[key];
                }
            }
        }


        /// <summary>
        /// leftTop, col and row share one coordinate space. The stamp covers rows leftTop.y to
        /// leftTop.y + height − 1, starting at column leftTop.x.
        /// </summary>
        public int? HoleValue(Vector2Int leftTop, int col, int row, bool isHoleOdd)
        {
            return isHoleOdd ? HoleValueForOdd(leftTop, col, row) : HoleValueForEven(leftTop, col, row);
        }

        private int? HoleValueForEven(Vector2Int leftTop, int col, int row)
        {
            // For example, Hole3 at (4, 6): cell (5, 6) maps to (1, 0) and returns 1, while cell
            // (6, 6) lies outside the two columns and returns null.
            if (col >= leftTop.x && col < leftTop.x + _width &&
                row >= leftTop.y && row < leftTop.y + _height)
            {
                var newCol = col - leftTop.x;
                var newRow = row - leftTop.y;
                return _data[new Vector2Int(newCol, newRow)];
            }
            
            return null;
        }

        private int? HoleValueForOdd(Vector2Int leftTop, int col, int row)
        {
            // The same box test, widened to _oddWidth. For example, Hole2 at (4, 6): cell (5, 7)
            // maps to (1, 1) and returns 1, the carved cell shifted right from column 0.
            if (col >= leftTop.x && col < leftTop.x + _oddWidth &&
                row >= leftTop.y && row < leftTop.y + _height)
            {
                var newCol = col - leftTop.x;
                var newRow = row - leftTop.y;
                
                return _oddData[new Vector2Int(newCol, newRow)];
            }
            
            return null;
        }
    }
}
