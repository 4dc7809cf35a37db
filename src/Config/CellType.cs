namespace Config
{
    /// <summary>
    /// Shape of a ground cell. Empty is 0; row 0 of every zone is built as SoilWithGrass, the grass
    /// surface.
    /// </summary>
    public enum CellType
    {
        Empty = 0,
        SoilWithGrass = 1,
        EmptyLayer,
        Soil,
        Soil_VHalf_Left,
        Soil_VHalf_Right,
        Soil_HHalf_Bottom,
        Soil_3Quarter_Left,
        Soil_3Quarter_Right
    }
}
