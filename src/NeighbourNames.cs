/// <summary>
/// The eight neighbours, clockwise from Top, valued 0 to 7.
/// </summary>
public enum NeighbourNames
{
    Top,
    TopRight,
    Right,
    BottomRight,
    Bottom,
    BottomLeft,
    Left,
    TopLeft
}
