/*
 * Blasting a TNT cell instantly clears each neighbouring cell from its TntNeighbours list,
 * skipping missing ones. It relies on the Neighbours map already being filled.
 */
using System.Collections.Generic;
using Gameplay;
using UnityEngine;

public class Tnt : MonoBehaviour
{
    private TntNeighbours _neighbours;
    private List<Transform> neighboursFirstLayer;

    public void ActivateTnt()
    {
        _neighbours = GetComponent<TntNeighbours>();
        _neighbours.FillNeighboursList();
        DestroyNeighboursFirstRadius();
    }

    private void DestroyNeighboursFirstRadius()
    {
        foreach (var neighbour in _neighbours.GetFirstRadiusNeighbours())
        {
            // Unity's bool conversion skips null and destroyed neighbours.
            if (neighbour)
            {
                var cell = neighbour.GetComponent<Cell>();
                cell.InstantlyCleanCell(false, 0f);
            }
        }
    }
}
