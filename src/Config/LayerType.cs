namespace Config
{
    /// <summary>
    /// Soil layers start at 1: Layers.GetMaterial reads layerMaterials[value - 1] and cells spawn
    /// "CellDestroyingLayer" + value. Rock has its own material and ends the zone.
    /// </summary>
    public enum LayerType
    {
        None = 0,
        Layer1 = 1,
        Layer2,
        Layer3,
        Layer4,
        Layer5,
        Layer6,
        Rock
    }
}
