/*
 * In Awake, applies a configured sorting layer name and order to each MeshRenderer in the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class SortingLayerSetter : MonoBehaviour {

    public List<SortingLayer> sortingLayersList; 
    void Awake()
    {
        SetSortingLayerOrder();
    }

    private void SetSortingLayerOrder()
    {
        foreach(SortingLayer item in sortingLayersList)
        {
            item.meshRenderer.sortingLayerName = item.sortingLayerName;
            item.meshRenderer.sortingOrder = item.sortingLayerOrder;
        }
           
    }
}

/// <summary>
/// This global class takes precedence over UnityEngine.SortingLayer in the unqualified name used
/// above.
/// </summary>
[System.Serializable]
public class SortingLayer
{
    public MeshRenderer meshRenderer;
    public int sortingLayerOrder;
    public string sortingLayerName;
}
