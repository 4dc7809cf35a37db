/*
 * Finds the eight cells around a cell on the ground grid. Vertical neighbours lie two rows away
 * and diagonals one row away, with the diagonal column depending on row parity. Init computes the
 * "col_row" keys from the cell's position. FillNeighboursMap must then resolve them through
 * GroundManager before GetNeighbour is used.
 */
using System.Collections.Generic;
using Gameplay;
using UnityEngine;

public class Neighbours : MonoBehaviour
{
    private Cell _cell;

    private Dictionary<NeighbourNames, string> _neighbourCoordinatesMap;
    private Dictionary<NeighbourNames, Transform> _neighbourMap;
    private GroundManager _groundManager;

    public void Init()
    {
        _cell = GetComponent<Cell>();
        _groundManager = GameManager.Instance.Ground;
        FillNeighbourCoordinatesMap();
    }

    public void FillNeighboursMap()
    {
        // A null result from GetCellAt is stored, and GetNeighbour then returns null for that
        // side.
        _neighbourMap[NeighbourNames.Top] =
            _groundManager.GetCellAt(_neighbourCoordinatesMap[NeighbourNames.Top]);
        _neighbourMap[NeighbourNames.TopRight] =
            _groundManager.GetCellAt(_neighbourCoordinatesMap[NeighbourNames.TopRight]);
        _neighbourMap[NeighbourNames.Right] =
            _groundManager.GetCellAt(_neighbourCoordinatesMap[NeighbourNames.Right]);
        _neighbourMap[NeighbourNames.BottomRight] =
            _groundManager.GetCellAt(_neighbourCoordinatesMap[NeighbourNames.BottomRight]);
        _neighbourMap[NeighbourNames.Bottom] =
            _groundManager.GetCellAt(_neighbourCoordinatesMap[NeighbourNames.Bottom]);
        _neighbourMap[NeighbourNames.BottomLeft] =
            _groundManager.GetCellAt(_neighbourCoordinatesMap[NeighbourNames.BottomLeft]);
        _neighbourMap[NeighbourNames.Left] =
            _groundManager.GetCellAt(_neighbourCoordinatesMap[NeighbourNames.Left]);
        _neighbourMap[NeighbourNames.TopLeft] =
            _groundManager.GetCellAt(_neighbourCoordinatesMap[NeighbourNames.TopLeft]);
    }

    private void FillNeighbourCoordinatesMap()
    {
        var col = _cell.Col;
        var row = _cell.Row;
        // Example: column 3 on even row 4 gives TopRight "3_3" and TopLeft "2_3"; on odd row 5 it
        // gives "4_4" and "3_4".
        var isEvenRow = row % 2 == 0;
        _neighbourCoordinatesMap = new Dictionary<NeighbourNames, string>
        {
            [NeighbourNames.Top] = col + "_" + (row - 2),
            [NeighbourNames.TopRight] = isEvenRow ? col + "_" + (row - 1) : (col + 1) + "_" + (row - 1),
            [NeighbourNames.Right] = (col + 1) + "_" + row,
            [NeighbourNames.BottomRight] = isEvenRow ? col + "_" + (row + 1) : (col + 1) + "_" + (row + 1),
            [NeighbourNames.Bottom] = col + "_" + (row + 2),
            [NeighbourNames.BottomLeft] = isEvenRow ? (col - 1) + "_" + (row + 1) : col + "_" + (row + 1),
            [NeighbourNames.Left] = (col - 1) + "_" + row,
            [NeighbourNames.TopLeft] = isEvenRow ? (col - 1) + "_" + (row - 1) : col + "_" + (row - 1),
        };

        // Starts empty, so GetNeighbour throws KeyNotFoundException until FillNeighboursMap has
        // run.
        _neighbourMap = new Dictionary<NeighbourNames, Transform>();
    }

    public T GetNeighbour<T>(NeighbourNames neighbourName) where T : Component
    {
        var neighbour = _neighbourMap[neighbourName];
        // Unity's overloaded != treats destroyed objects as null too. The component lookup may
        // itself return null.
        return neighbour != null ? _neighbourMap[neighbourName].GetComponent<T>() : null;
    }
}
