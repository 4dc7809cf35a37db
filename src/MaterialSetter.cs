/*
 * Gives the cell's renderer the shared material that Layers holds for its layer type.
 */
using UnityEngine;

public class MaterialSetter : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    public void UpdateMaterial(Config.CellType cellType, Config.LayerType layerType)
    {
        GetComponent<MeshRenderer>().sharedMaterial = Gameplay.Layers.Instance.GetMaterial(layerType);
    }
}
