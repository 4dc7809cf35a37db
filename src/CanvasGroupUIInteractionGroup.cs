/*
 * Switches the attached CanvasGroup's raycast blocking and interactability off or on together.
 * Popup calls it through IUIInteractionGroup so that nothing under the group reacts while a show
 * or hide animation runs.
 */
using UnityEngine;

public class CanvasGroupUIInteractionGroup : MonoBehaviour, IUIInteractionGroup
{
    public CanvasGroup _canvasGroup;
    public CanvasGroupUIInteractionGroup() {}

    #region IUIInteractionGroup implementation

    public void DisableInteractables()
    {
        _canvasGroup.blocksRaycasts = false;
        _canvasGroup.interactable = false;
    }

    public void EnableInteractables()
    {
        _canvasGroup.blocksRaycasts = true;
        _canvasGroup.interactable = true;
    }
    #endregion
}
