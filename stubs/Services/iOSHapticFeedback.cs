// Plain stand-in for the iOS haptics device plugin (iOSHapticFeedback): there is no device here, so
// Trigger does nothing.
public class iOSHapticFeedback
{
    public enum iOSFeedbackType
    {
        SelectionChange, ImpactLight, ImpactMedium, ImpactHeavy, Success, Warning, Failure, None
    }

    static iOSHapticFeedback instance;
    public static iOSHapticFeedback Instance => instance ??= new iOSHapticFeedback();

    public void Trigger(iOSFeedbackType feedbackType) { }
}
