/*
 * Once at start, paints this object's mesh with the material of the current zone's first layer.
 */
using Config;
using Gameplay;
using UnityEngine;

public class EndGameSoilMaterialSetter : MonoBehaviour
{
    private void Start()
    {
        LayerType layerType = GameController.Instance.CurrentZone.Layers[0].Type;

        GetComponent<MeshRenderer>().material = Layers.Instance.GetMaterial(layerType);
    }
}
