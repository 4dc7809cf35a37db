using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar that fills from one value to another out of a maximum when its animation starts.
/// </summary>
public class ProgressBar : MonoBehaviour
{
    public Image imgFill;
    public float duration = 0.5f;

    private float _fromAmount;
    private float _toAmount;
    private float _elapsed;
    private bool _isAnimating;

    /// <summary>
    /// Shows the bar at from / max; StartProgressBarAnim then fills it to to / max.
    /// </summary>
    public void Init(float from, float to, float max)
    {
        _fromAmount = Mathf.Clamp01(from / max);
        _toAmount = Mathf.Clamp01(to / max);
        _isAnimating = false;
        imgFill.fillAmount = _fromAmount;
    }

    public void StartProgressBarAnim()
    {
        _elapsed = 0;
        _isAnimating = true;
    }

    private void Update()
    {
        if (!_isAnimating)
        {
            return;
        }

        _elapsed += Time.deltaTime;
        float progress = Mathf.Clamp01(_elapsed / duration);
        imgFill.fillAmount = Mathf.Lerp(_fromAmount, _toAmount, progress);
        _isAnimating = progress < 1;
    }
}
