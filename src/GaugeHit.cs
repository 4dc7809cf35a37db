/// <summary>
/// Four hit results, Ok = 0 through Insane = 3.
/// </summary>
public enum GaugeHit
{
    Ok,
    Good,
    Perfect,
    Insane
}
