/// <summary>
/// Something a popup switches off while it animates and back on when it is shown.
/// </summary>
public interface IUIInteractionGroup
{
    void EnableInteractables();
    void DisableInteractables();
}
