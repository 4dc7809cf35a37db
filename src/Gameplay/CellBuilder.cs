/*
 * Works out which corners of a cell are rounded, from the cell's own type and its eight
 * neighbours, and stores the result as a flag set in roundedCorners. On each frame, Update
 * compares the cell's type with the type last built. On a change, or on the first frame, it
 * rebuilds and then asks every neighbouring CellBuilder to rebuild through Check, because their
 * corners depend on this cell. Rebuild clears the flags, applies either the empty-cell rules or
 * the filled-cell rules, and then calls CellContentBuilder.UpdateContent, which reads
 * roundedCorners. Init must run before the component updates, because Update relies on the
 * Neighbours, Cell and CellContentBuilder it caches.
 */
using Config;
using UnityEngine;

namespace Gameplay
{
    public class CellBuilder : MonoBehaviour
    {
        /// <summary>
        /// Corner flags from the last Rebuild, read by CellContentBuilder. Rebuild resets them to
        /// None first, so after the first build they always hold a value.
        /// </summary>
        public RoundedCorners? roundedCorners;

        private Cell _cell;

        /// <summary>
        /// Type the cell was last built for. It is null before the first Update and after despawn,
        /// and either case forces a rebuild.
        /// </summary>
        private CellType? _currentType;

        private Transform _content;
        private Neighbours _neighbours;

        private CellContentBuilder _cellContentBuilder;

        /// <summary>
        /// GroundManager calls this before enabling the component. Neighbours.Init runs here so
        /// that FillNeighboursMap can be used later.
        /// </summary>
        public void Init()
        {
            _neighbours = GetComponent<Neighbours>();
            _neighbours.Init();
            _cellContentBuilder = GetComponent<CellContentBuilder>();
            _cell = GetComponent<Cell>();
        }

        private void Update()
        {
            // The rebuild runs once per type change, not every frame, so a cell whose type stays
            // the same costs only this comparison.
            if (IsTypeChanged())
            {
                _currentType = _cell.cellInfo.CellType;
                Rebuild();
                // Neighbours are told after this cell's own rebuild, so their checks already see
                // the new type.
                NotifyNeighbours();
            }
        }
        
        /// <summary>
        /// Each neighbour that exists is told to rebuild. Check does not notify further, so a
        /// change spreads only to the ring of eight around the cell and cannot bounce back and
        /// forth. The Unity bool test on each neighbour skips missing ones and destroyed objects.
        /// </summary>
        private void NotifyNeighbours()
        {
            // The map is refilled before lookup so that neighbours spawned or despawned since the
            // last build are taken into account.
            _neighbours.FillNeighboursMap();
            
            CellBuilder topCell = _neighbours.GetNeighbour<CellBuilder>(NeighbourNames.Top);
            CellBuilder topRightCell = _neighbours.GetNeighbour<CellBuilder>(NeighbourNames.TopRight);
            CellBuilder rightCell = _neighbours.GetNeighbour<CellBuilder>(NeighbourNames.Right);
            CellBuilder bottomRightCell = _neighbours.GetNeighbour<CellBuilder>(NeighbourNames.BottomRight);
            CellBuilder bottomCell = _neighbours.GetNeighbour<CellBuilder>(NeighbourNames.Bottom);
            CellBuilder bottomLeftCell = _neighbours.GetNeighbour<CellBuilder>(NeighbourNames.BottomLeft);
            CellBuilder leftCell = _neighbours.GetNeighbour<CellBuilder>(NeighbourNames.Left);
            CellBuilder topLeftCell = _neighbours.GetNeighbour<CellBuilder>(NeighbourNames.TopLeft);

            if (topCell)
            {
                topCell.Check();
            }

            if (topRightCell)
            {
                topRightCell.Check();
            }

            if (rightCell)
            {
                rightCell.Check();
            }

            if (bottomRightCell)
            {
                bottomRightCell.Check();
            }

            if (bottomCell)
            {
                bottomCell.Check();
            }

            if (bottomLeftCell)
            {
                bottomLeftCell.Check();
            }

            if (leftCell)
            {
                leftCell.Check();
            }

            if (topLeftCell)
            {
                topLeftCell.Check();
            }
        }

        private bool IsTypeChanged()
        {
            // True when nothing has been built yet, or when the stored type differs from the
            // cell's current one.
            return !_currentType.HasValue || !_currentType.Equals(_cell.cellInfo.CellType);
        }

        /// <summary>
        /// Entry point for neighbours. It rebuilds this cell but does not call NotifyNeighbours,
        /// which keeps the spread to one step.
        /// </summary>
        public void Check()
        {
            Rebuild();
        }

        private void Rebuild()
        {
            // Flags from a previous type must not survive. For example, a cell that turns from
            // Soil to Empty would otherwise keep its Top flag.
            roundedCorners = RoundedCorners.None;
            
            if (_cell.cellInfo.CellType.Equals(CellType.Empty))
            {
                BuildForEmptyCell();
            }
            else
            {
                BuildForCell();
            }
                        
            // Runs after the flags are set, because content creation and mesh shaping read
            // roundedCorners.
            _cellContentBuilder.UpdateContent();
        }
        
        /// <summary>
        /// A corner of a filled cell is rounded when all three neighbours that touch it are missing
        /// or Empty and the cell's type has material at that corner. Top allows only Soil. Right
        /// allows Soil and VHalf_Right, Bottom allows Soil and HHalf_Bottom, and Left allows Soil
        /// and VHalf_Left. Example: a Soil cell whose Top, TopLeft, TopRight, Left and BottomLeft
        /// neighbours are empty, with the other three filled, ends up with Top | Left.
        /// </summary>
        private void BuildForCell()
        {
            _neighbours.FillNeighboursMap();
            
            CellType type = _cell.cellInfo.CellType;

            Cell topCell = _neighbours.GetNeighbour<Cell>(NeighbourNames.Top);
            Cell topRightCell = _neighbours.GetNeighbour<Cell>(NeighbourNames.TopRight);
            Cell rightCell = _neighbours.GetNeighbour<Cell>(NeighbourNames.Right);
            Cell bottomRightCell = _neighbours.GetNeighbour<Cell>(NeighbourNames.BottomRight);
            Cell bottomCell = _neighbours.GetNeighbour<Cell>(NeighbourNames.Bottom);
            Cell bottomLeftCell = _neighbours.GetNeighbour<Cell>(NeighbourNames.BottomLeft);
            Cell leftCell = _neighbours.GetNeighbour<Cell>(NeighbourNames.Left);
            Cell topLeftCell = _neighbours.GetNeighbour<Cell>(NeighbourNames.TopLeft);

            if (!roundedCorners.HasValue)
            {
                roundedCorners = RoundedCorners.None;
            }
            
            // Each value is true when that neighbour is absent or Empty, so the edge of the
            // generated map counts as open space.
            bool topCollumn = MissingOrEmpty(topCell);
            bool topRightCollumn = MissingOrEmpty(topRightCell);
            bool topLeftCollumn = MissingOrEmpty(topLeftCell);
            bool rightCollumn = MissingOrEmpty(rightCell);
            bool bottomRightCollumn = MissingOrEmpty(bottomRightCell);
            bool bottomCollumn = MissingOrEmpty(bottomCell);
            bool bottomLeftCollumn = MissingOrEmpty(bottomLeftCell);
            bool leftCollumn = MissingOrEmpty(leftCell);
            
            // ---------- top corner
            if (topCollumn && topRightCollumn && topLeftCollumn)
            {
                bool valid = type.Equals(CellType.Soil);
                
                if (valid)
                {
                    roundedCorners |= RoundedCorners.Top;
                }
            }
            
            // ---------- right corner
            if (topRightCollumn && rightCollumn && bottomRightCollumn)
            {
                bool valid = type.Equals(CellType.Soil) ||
                             type.Equals(CellType.Soil_VHalf_Right);
                
                if (valid)
                {
                    roundedCorners |= RoundedCorners.Right;
                }
            }
            
            // ---------- bottom corner
            if (bottomRightCollumn && bottomCollumn && bottomLeftCollumn)
            {
                bool valid = type.Equals(CellType.Soil) ||
                             type.Equals(CellType.Soil_HHalf_Bottom);
                
                if (valid)
                {
                    roundedCorners |= RoundedCorners.Bottom;
                }
            }
            
            // ---------- left corner
            if (topLeftCollumn && leftCollumn && bottomLeftCollumn)
            {
                bool valid = type.Equals(CellType.Soil) ||
                             type.Equals(CellType.Soil_VHalf_Left);
                
                if (valid)
                {
                    roundedCorners |= RoundedCorners.Left;
                }
            }

            // ---------- extra v half corner left
            if (type.Equals(CellType.Soil_VHalf_Left) &&
                bottomRightCell &&
                bottomRightCell.cellInfo.CellType.Equals(CellType.Soil_HHalf_Bottom))
            {
                roundedCorners |= RoundedCorners.V_Left_Extra;
            }      
            
            // ---------- extra v half corner right
            if (type.Equals(CellType.Soil_VHalf_Right) &&
                bottomLeftCell &&
                bottomLeftCell.cellInfo.CellType.Equals(CellType.Soil_HHalf_Bottom))
            {
                roundedCorners |= RoundedCorners.V_Right_Extra;
            }
        }
        
        /// <summary>
        /// An empty cell rounds a corner when the two diagonal neighbours on either side of that
        /// corner both exist and are not Empty. Top needs nothing more. Right, Bottom and Left also
        /// filter by the neighbours' types. Example: a topRight of Soil_VHalf_Right fails the Right
        /// test, so with Right unset the cornerRight piece stays hidden.
        /// </summary>
        private void BuildForEmptyCell()
        {
            _neighbours.FillNeighboursMap();

            Cell topRightCell = _neighbours.GetNeighbour<Cell>(NeighbourNames.TopRight);
            Cell bottomRightCell = _neighbours.GetNeighbour<Cell>(NeighbourNames.BottomRight);
            Cell bottomLeftCell = _neighbours.GetNeighbour<Cell>(NeighbourNames.BottomLeft);
            Cell topLeftCell = _neighbours.GetNeighbour<Cell>(NeighbourNames.TopLeft);

            if (!roundedCorners.HasValue)
            {
                roundedCorners = RoundedCorners.None;
            }
            
            // ---------- top corner
            if (Exists(topLeftCell) && Exists(topRightCell))
            {
                roundedCorners |= RoundedCorners.Top;
            }
            
            // ---------- right corner
            if (Exists(topRightCell) && Exists(bottomRightCell))
            {
                CellInfo topCellInfo = topRightCell.cellInfo;
                CellInfo bottomCellInfo = bottomRightCell.cellInfo;

                // Right needs the top-right neighbour to be one of the five listed types and the
                // bottom-right neighbour to be Soil, VHalf_Left or 3Quarter_Left.
                bool fullOrNotHalf = topCellInfo.CellType.Equals(CellType.Soil) ||
                               topCellInfo.CellType.Equals(CellType.Soil_VHalf_Left) ||
                               topCellInfo.CellType.Equals(CellType.Soil_3Quarter_Right) ||
                               topCellInfo.CellType.Equals(CellType.Soil_3Quarter_Left) ||
                               topCellInfo.CellType.Equals(CellType.Soil_HHalf_Bottom);

                bool simpleHalf = bottomCellInfo.CellType.Equals(CellType.Soil) ||
                              bottomCellInfo.CellType.Equals(CellType.Soil_VHalf_Left) ||
                              bottomCellInfo.CellType.Equals(CellType.Soil_3Quarter_Left);
                
                if (fullOrNotHalf && simpleHalf)
                {
                    roundedCorners |= RoundedCorners.Right;
                }
            }
            
            // ---------- bottom corner
            if (Exists(bottomRightCell) && Exists(bottomLeftCell))
            {
                CellInfo rightCellInfo = bottomRightCell.cellInfo;
                CellInfo leftCellInfo = bottomLeftCell.cellInfo;

                // Bottom is rounded unless either lower neighbour is Soil_HHalf_Bottom. Any other
                // non-empty pair qualifies.
                bool everyoneButX = !rightCellInfo.CellType.Equals(CellType.Soil_HHalf_Bottom) &&
                                    !leftCellInfo.CellType.Equals(CellType.Soil_HHalf_Bottom);
                
                if (everyoneButX)
                {
                    roundedCorners |= RoundedCorners.Bottom;
                }
            }

            // ---------- left corner
            if (Exists(bottomLeftCell) && Exists(topLeftCell))
            {
                CellInfo bottomCellInfo = bottomLeftCell.cellInfo;
                CellInfo topCellInfo = topLeftCell.cellInfo;

                // This mirrors the right-corner test. The bottom-left neighbour must be one of
                // three types and the top-left neighbour one of five.
                bool fullOrNotHalf = bottomCellInfo.CellType.Equals(CellType.Soil) ||
                                     bottomCellInfo.CellType.Equals(CellType.Soil_VHalf_Right) ||
                                     bottomCellInfo.CellType.Equals(CellType.Soil_3Quarter_Right);

                bool simpleHalf = topCellInfo.CellType.Equals(CellType.Soil) ||
                                  topCellInfo.CellType.Equals(CellType.Soil_VHalf_Right) ||
                                  topCellInfo.CellType.Equals(CellType.Soil_3Quarter_Left) ||
                                  topCellInfo.CellType.Equals(CellType.Soil_3Quarter_Right) ||
                                  topCellInfo.CellType.Equals(CellType.Soil_HHalf_Bottom);
                
                if (fullOrNotHalf && simpleHalf)
                {
                    roundedCorners |= RoundedCorners.Left;
                }
            }
        }

        /// <summary>
        /// A null neighbour counts as empty. With Unity's overloaded ==, a destroyed neighbour also
        /// compares equal to null.
        /// </summary>
        private bool MissingOrEmpty(Cell cell)
        {
            return cell == null || cell.cellInfo.CellType.Equals(CellType.Empty);
        }
        
        private bool Exists(Cell cell)
        {
            return !MissingOrEmpty(cell);
        }

        /// <summary>
        /// A reused pooled cell must rebuild on its first Update even if its new type equals the
        /// old one.
        /// </summary>
        private void OnDespawned()
        {
            _currentType = null;
        }
    }
}
