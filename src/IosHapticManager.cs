/*
 * Registers itself as Instance in Start and forwards haptic requests to iOSHapticFeedback whenever
 * IsHapticEnable is true, which its getter always returns.
 */
using UnityEngine;

public class IosHapticManager : MonoBehaviour {

    public static IosHapticManager Instance;
    private bool _isHapticEnable;

    private void Start()
    {
        Instance = this;
    }

    public bool IsHapticEnable
    {
        get
        {
            return true;
        }
    }

    public void SetHapticState()
    {
        _isHapticEnable = !IsHapticEnable;
    }

    public void Trigger(iOSHapticFeedback.iOSFeedbackType feedbackType)
    {
        if (IsHapticEnable)
            iOSHapticFeedback.Instance.Trigger(feedbackType);
    }
}
