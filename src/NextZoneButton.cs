/*
 * Passes a next-zone request to the static GameController instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class NextZoneButton : MonoBehaviour
{

    public void ToTheNextZone()
    {
        // Throws if GameController.Instance is still unset.
        GameController.Instance.JumpToTheNextZone();
    }
}
