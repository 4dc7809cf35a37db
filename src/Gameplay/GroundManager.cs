/*
 * Builds and scrolls a window of pooled cells, colCount columns wide and rowCount rows tall, kept
 * in _cellsMap under "col_row" keys. Generate fills the first window. AddLineToBottom,
 * AddColumnToRight and AddColumnToLeft slide the window by generating one new edge and dropping
 * the opposite one. The index fields track the window's bounds, with the right and bottom bounds
 * exclusive. Dropped cells are parked out of the way at once and then despawned one every 0.1 s by
 * a coroutine. Each new cell takes its data from GroundConfig, is placed in a staggered layout,
 * forwards its destroy event to CellCleanedEvent, and has its CellBuilder initialised and enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Config;
using PathologicalGames;
using UnityEngine;

namespace Gameplay
{
    public class GroundManager : MonoBehaviour
    {
        /// <summary>
        /// A no-op default, so Invoke never runs on a null delegate even with no subscribers.
        /// </summary>
        public Action<Cell> CellCleanedEvent = cell => { };
        
        /// <summary>
        /// Cells queued for despawn are moved here at once, while their actual despawn waits for
        /// the coroutine.
        /// </summary>
        private static readonly Vector3 hidPosition = new Vector3(100, 0, 100);

        /// <summary>
        /// Keys are "col_row". For example, column 3, row 12 is "3_12".
        /// </summary>
        private Dictionary<string, Transform> _cellsMap;
        
        public int colCount;
        public int rowCount;

        public int leftColIndex;
        public int rightColIndex;
        
        public int topRowIndex;
        public int bottomRowIndex;
        
        private Transform _baseCell;
        
        public SpriteRenderer backgroundRenderer;

        private GroundConfig _groundConfig;

        private List<Transform> _destroyCandidates;

        /// <summary>
        /// True while the destroy coroutine is running. It stops ScheduleForDestroy from starting a
        /// second one.
        /// </summary>
        private bool _destroyCandidateExists;
        
        private bool _isBestScoreLabelGenerated;

        private SpawnPool _pool;
        
        private Coroutine _destroyRoutine;

        private void Awake()
        {
            _pool = PoolManager.Pools["Cells"];
            _destroyCandidates = new List<Transform>();
            _groundConfig = new GroundConfig(GameController.Instance.CurrentZone);
        }

        public bool DoubleEarningsMode { get; set; }

        /// <summary>
        /// Starts a new map and fills rows 0 to rowCount-1 across columns 0 to colCount-1, with the
        /// column filter in GenerateCell switched on. bottomRowIndex rises by one per row.
        /// </summary>
        public void Generate()
        {
            _isBestScoreLabelGenerated = false;

            _cellsMap = new Dictionary<string, Transform>();
                
            for (int i = 0; i < rowCount; i++)
            {
                for (int j = 0; j < colCount; j++)
                {
                    GenerateCell(j, i, true);
                }

                bottomRowIndex++;
            }
        }

        /// <summary>
        /// Example: y = 2.4 gives (3.8 - 2.4) / 0.7 = 2, which is row 2. Any y above 3.8 clamps to
        /// row 0.
        /// </summary>
        private float GetCellRowByPosition(float yPosition)
        {
            float yFromOrigin = 3.8f - yPosition;
            var row = Mathf.Clamp(Mathf.RoundToInt(yFromOrigin / 0.7f), 0, int.MaxValue);

            return row;
        }

        /// <summary>
        /// Drops count rows from the top and shrinks rowCount by the same amount. The background
        /// size is left unchanged.
        /// </summary>
        public void RemoveAdditionalRows(int count)
        {
            for(int i = 0; i < count; i++)
            {
                RemoveTopRow();
            }
            
            UpdateTotalRowCount(-count);
        }
        
        /// <summary>
        /// Appends count rows starting at bottomRowIndex. Example: bottomRowIndex 20 and count 5
        /// generate rows 20 to 24, size the background to a height of 35, and grow rowCount by 5.
        /// </summary>
        public void GenerateAdditionalRows(int count)
        {
            int oldRowCount = bottomRowIndex;
            int newRowCount = bottomRowIndex + count;
            
            UpdateBackgroundImageSize(newRowCount);

            for (int i = oldRowCount; i < newRowCount; i++)
            {
                for (int j = 0; j < colCount; j++)
                {
                    GenerateCell(j, i, true);
                }

                bottomRowIndex++;
            }
           
            
            UpdateTotalRowCount(count);
        }
         
        private void UpdateTotalRowCount(int count)
        {
            rowCount += count;
        }
        
        /// <summary>
        /// Reads the cell info for the row below (row + 1), with double earnings off, and spawns
        /// nothing when that cell is Empty. The position uses the same formula as GenerateCell,
        /// shifted 0.51 lower.
        /// </summary>
        public void GenerateBaseCell(int col, int row)
        {
            CellInfo cellInfo = _groundConfig.GetNextCellInfo(col, row + 1, false);

            if (cellInfo.CellType.Equals(CellType.Empty))
            {
                return;
            }
            
            _baseCell = _pool.Spawn("Base", Vector3.zero, Quaternion.Euler(0, 0, -135), transform); 
            _baseCell.GetComponent<MaterialSetter>().UpdateMaterial(cellInfo.CellType, cellInfo.LayerType);
            // Example: col 2, row 3 gives x = -5 + 2.84 + 0.71 = -1.45 and y = -2.13 - 0.51 =
            // -2.64.
            _baseCell.localPosition = new Vector3(
                -5f + col * 1.42f + (row % 2 == 0 ? 0 : 0.71f),
                (row == 0 ? -0.14f : -row * 0.71f) - 0.51f,
                0);
        }
        
        public void RemoveBaseCell()
        {
            // Despawns the base only when one exists and then clears the reference, so calling
            // this twice is harmless.
            if (_baseCell != null)
            {
                _pool.Despawn(_baseCell, _pool.group);
                _baseCell = null;
            }
        }

        /// <summary>
        /// The cell is spawned from the pool, its CellInfo is adjusted, then it is positioned,
        /// indexed, subscribed and has its builder started.
        /// </summary>
        private void GenerateCell(int col, int row, bool skipMineralsAndHolesOnLaserRightColumn = false)
        {
            CellInfo cellInfo = _groundConfig.GetNextCellInfo(col, row, DoubleEarningsMode);

            // Row 0 is given a small negative z offset. Every other row stays at z 0.
            float zOffset = row == 0 ? -0.01f : 0;

            Cell cell = _pool.Spawn("Cell").GetComponent<Cell>();

            // For rows after 0, column 6 on even rows and column 5 on odd rows loses its mineral,
            // TNT and shine. Its type is forced to Soil unless it is EmptyLayer. Example: row 4,
            // col 6 is forced to Soil, while row 4, col 5 is untouched.
            if (skipMineralsAndHolesOnLaserRightColumn && row != 0)
            {
                int laserColumn = row % 2 == 0 ? 6 : 5;

                if (col == laserColumn)
                {
                    cellInfo.HasMineral = false;
                    cellInfo.HasTnt = false;
                    cellInfo.IsShiningMineral = false;

                    if (!cellInfo.CellType.Equals(CellType.EmptyLayer))
                    {
                        cellInfo.CellType = CellType.Soil;
                    }
                }
            }
            
            // The EmptyLayer to Empty conversion comes after the filter above, so the filter can
            // still leave EmptyLayer cells empty.
            if (cellInfo.CellType.Equals(CellType.EmptyLayer)) 
            {
                cellInfo.CellType = CellType.Empty;
            }

            cell.cellInfo = cellInfo;

            cell.transform.parent = transform;
            // Columns are 1.42 apart and odd rows shift right by 0.71, giving the staggered
            // layout. Rows drop 0.71 each, except row 0, which sits at -0.14. Example: col 1, row
            // 1 gives (-2.87, -0.71).
            cell.transform.localPosition = new Vector3(
                -5f + col * 1.42f + (row % 2 == 0 ? 0 : 0.71f),
                row == 0 ? -0.14f : -row * 0.71f,
                zOffset
            );

            cell.Col = col;
            cell.Row = row;
            Position cellPosition = cell.GetComponent<Position>();
            cellPosition.row = row;
            cellPosition.col = col;

            // Removed again in OnCellCleaned, ScheduleForDestroy and RemoveListenersFromAllCells,
            // so a pooled cell does not carry a stale handler.
            cell.CellDestroyEvent += OnCellCleaned;
            
            CellBuilder builder = cell.GetComponent<CellBuilder>();
            // Init comes before enabling, because CellBuilder.Update uses the components that Init
            // caches.
            builder.Init();
            builder.enabled = true;

            // Dictionary.Add throws when the key already exists, so the same column and row must
            // never be generated twice while still mapped.
            _cellsMap.Add(col + "_" + row, cell.transform);
        }

        private void OnCellCleaned(Cell cell)
        {
            // Unsubscribes first, so each cell raises CellCleanedEvent once per subscription.
            cell.CellDestroyEvent -= OnCellCleaned;
            CellCleanedEvent.Invoke(cell);
        }
        
        /// <summary>
        /// Adds a row at bottomRowIndex across columns leftColIndex to leftColIndex + colCount - 1,
        /// then drops the top row, so rowCount stays the same. The background height follows the
        /// hero's depth.
        /// </summary>
        public void AddLineToBottom()
        {
            for (int j = 0; j < colCount; j++)
            {
                GenerateCell(j + leftColIndex, bottomRowIndex, false);
            }

            bottomRowIndex++;
            RemoveTopRow();

            UpdateBackgroundImageSize(GameManager.Instance.Hero.Depth);
        }
        
        /// <summary>
        /// Generates the column at the current exclusive right bound, then drops the leftmost
        /// column, so the width stays at colCount.
        /// </summary>
        public void AddColumnToRight()
        {
            for (int i = 0; i < rowCount; i++)
            {
                GenerateCell(rightColIndex, i + topRowIndex, false);
            }

            rightColIndex++;
            RemoveColumnFromLeft();
        }
        
        public void AddColumnToLeft()
        {
            // The left bound is decremented before generating, so the new column lands just left
            // of the old window. The rightmost column, rightColIndex - 1, is then dropped.
            leftColIndex--;
            for (int i = 0; i < rowCount; i++)
            {
                GenerateCell(leftColIndex, i + topRowIndex, false);
            }
            
            RemoveColumnFromRight(); 
        }

        private void RemoveColumnFromLeft()
        {
            for (int i = 0; i < rowCount; i++)
            {
                // The indexer throws KeyNotFoundException if any cell of the column is missing
                // from the map.
                Transform thatLine = _cellsMap[leftColIndex + "_" + (i + topRowIndex)];
                _cellsMap.Remove(leftColIndex + "_" + (i + topRowIndex));
                        
                ScheduleForDestroy(thatLine); 
            }

            leftColIndex++;
        }

        private void RemoveColumnFromRight()
        {
            for (int i = 0; i < rowCount; i++)
            {
                Transform thatLine = _cellsMap[(rightColIndex - 1) + "_" + (i + topRowIndex)];
                _cellsMap.Remove((rightColIndex - 1) + "_" + (i + topRowIndex));

                ScheduleForDestroy(thatLine);
            }

            rightColIndex--;
        }

        private void RemoveTopRow()
        {
            for (int i = 0; i < colCount; i++)
            {
                Transform thatLine = _cellsMap[(i + leftColIndex) + "_" + topRowIndex];
                _cellsMap.Remove((i + leftColIndex) + "_" + topRowIndex);
                        
                ScheduleForDestroy(thatLine);
            }

            topRowIndex++;
        }

        /// <summary>
        /// The cell is parked at hidPosition at once, unsubscribed so later destroy events do not
        /// reach CellCleanedEvent, and queued. If no coroutine is running, one is started.
        /// </summary>
        private void ScheduleForDestroy(Transform cell)
        {
            cell.position = hidPosition;
            cell.GetComponent<Cell>().CellDestroyEvent -= OnCellCleaned;
            _destroyCandidates.Add(cell);
            
            if (!_destroyCandidateExists)
            {
                _destroyCandidateExists = true;
                _destroyRoutine = StartCoroutine(DestroyNextCandidate());
            }
        }
        
        /// <summary>
        /// Despawns queued cells oldest first, one every 0.1 s. Example: eight queued cells take
        /// about 0.8 s. When the queue is found empty, the flag is cleared so that a later
        /// ScheduleForDestroy starts a new run.
        /// </summary>
        private IEnumerator DestroyNextCandidate()
        {
            while (_destroyCandidateExists)
            {
                if (_destroyCandidates.Count > 0)
                {
                    var candidate = _destroyCandidates[0];
                    _destroyCandidates.Remove(candidate);
                    _pool.Despawn(candidate, _pool.group);
                }
                else
                {
                    _destroyCandidateExists = false;
                }
                
                yield return new WaitForSeconds(0.1f);
            }

        } 
        
        /// <summary>
        /// Returns null when the id is absent. The other overloads throw instead.
        /// </summary>
        public Transform GetCellAt(string id)
        {
            Transform cell;
            _cellsMap.TryGetValue(id, out cell);
            return cell;
        }

        public Transform GetCellAt(Vector2Int pos)
        {
            return _cellsMap[pos.x + "_" + pos.y];
        }
        
        public Transform GetCellAt(int column, int row)
        {
            return _cellsMap[column + "_" + row];
        }
        
        /// <summary>
        /// Returns the cell two rows down in the same column. Example: column 3, row 4 reads "3_6".
        /// </summary>
        public Transform GetCellUnder(int column, int row)
        {
            return _cellsMap[column + "_" + (row + 2)];
        }
        
        public Transform GetCellUnderLeft(int column, int row)
        {
            // Because odd rows are shifted right, the lower-left neighbour of an even row is one
            // column to the left. Example: column 3 on row 4 gives "2_5", and on row 5 gives
            // "3_6".
            int actualCol = row % 2 == 0 ? column - 1 : column;
            
            return _cellsMap[actualCol + "_" + (row + 1)];
        }
        
        public Transform GetCellUnderRight(int column, int row)
        {
            // The mirror of GetCellUnderLeft. Example: column 3 on row 4 gives "3_5", and on row 5
            // gives "4_6".
            int actualCol = row % 2 == 0 ? column : column + 1;
            
            return _cellsMap[actualCol + "_" + (row + 1)];
        }

        private void UpdateBackgroundImageSize(int depth)
        {
            // Keeps the current width and sets the height to depth + 10.
            backgroundRenderer.size = new Vector2(backgroundRenderer.size.x, depth + 10);
        }       

        /// <summary>
        /// Stops the coroutine, unsubscribes the mapped cells, and despawns every item in the four
        /// pools, not only this manager's cells, before destroying the object.
        /// </summary>
        public void Remove()
        {
            _destroyCandidateExists = false;
            StopCoroutine(_destroyRoutine);
            _destroyRoutine = null;
            RemoveListenersFromAllCells();
            _pool.DespawnAll(_pool.group);
            PoolManager.Pools["CellsContent"].DespawnAll(PoolManager.Pools["CellsContent"].group);
            PoolManager.Pools["Minerals"].DespawnAll(PoolManager.Pools["Minerals"].group);
            PoolManager.Pools["Particles"].DespawnAll(PoolManager.Pools["Particles"].group);
            
            Destroy(transform.gameObject);
        }

        private void RemoveListenersFromAllCells()
        {
            // Covers only cells still in the map. Queued cells were already unsubscribed in
            // ScheduleForDestroy.
            foreach (var item in _cellsMap)
            {
                item.Value.GetComponent<Cell>().CellDestroyEvent -= OnCellCleaned;
            }
        }
    }
}
