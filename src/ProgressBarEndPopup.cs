/// <summary>
/// The end popup's depth bar: the hero's depth out of the zone's depth.
/// </summary>
public class ProgressBarEndPopup : ProgressBar
{
}
