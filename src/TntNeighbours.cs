/*
 * Lists the first ring of neighbours from the sibling Neighbours component: eight entries,
 * clockwise from Top, with null where no cell exists. FillNeighboursList must run first, because
 * it sets the Neighbours reference.
 */
using System.Collections.Generic;
using Gameplay;
using UnityEngine;

public class TntNeighbours : MonoBehaviour
{
    private Neighbours _neighbours;

    public void FillNeighboursList()
    {
        _neighbours = GetComponent<Neighbours>();
        GetFirstRadiusNeighbours();
    }

    public List<Transform> GetFirstRadiusNeighbours()
    {
        // A new list is built on each call, so callers may change it freely.
        return new List<Transform>
        {
            _neighbours.GetNeighbour<Transform>(NeighbourNames.Top),
            _neighbours.GetNeighbour<Transform>(NeighbourNames.TopRight),
            _neighbours.GetNeighbour<Transform>(NeighbourNames.Right),
            _neighbours.GetNeighbour<Transform>(NeighbourNames.BottomRight),
            _neighbours.GetNeighbour<Transform>(NeighbourNames.Bottom),
            _neighbours.GetNeighbour<Transform>(NeighbourNames.BottomLeft),
            _neighbours.GetNeighbour<Transform>(NeighbourNames.Left),
            _neighbours.GetNeighbour<Transform>(NeighbourNames.TopLeft),
        };
    }
}
