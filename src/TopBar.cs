/*
 * Moves two markers along a vertical depth bar. One marks the best recorded depth and is placed
 * once in Init. The other marks the hero's current depth and is moved every frame once Init has
 * set a positive maximum depth. Both positions are that depth as a fraction of the level's
 * maximum, times scoreMaxPosition.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TopBar : MonoBehaviour
{
    public CanvasGroup progressBarCanvasGroup, bestScoreCanvasGroup;
    public RectTransform currentScoreTransform, bestScoreTransform;
    public Text txtCurrentScore, txtBestScore, levelMaxSxore;
    public Image imgDoubleEarnings;
    public Animator animator;
    private Tween progressTween;
    private float _maxLevelDepth;
    private int scoreMinPosition = 0;
    /// <summary>
    /// The anchored Y of a marker at full depth, so a fraction of 0.25 puts the marker at -373.75.
    /// </summary>
    private int scoreMaxPosition = -1495;

    private void Update()
    {
        // Stays zero until Init runs, so nothing moves before the level's depth is known.
        if (_maxLevelDepth > 0)
        {
            SetProgressBar();
        }
    }
    
    public void Init(float levelMaxDepth)
    {
        _maxLevelDepth = levelMaxDepth;

        bestScoreTransform.DOAnchorPosY(CalculateBestProgressBarValue() * scoreMaxPosition, 0.1f).Play();
        txtBestScore.text = Profile.GameState.Instance.CommonStates.GetBestScoreDepth().ToString();
        // The best-score marker is hidden while the best depth is 0.
        bestScoreCanvasGroup.alpha = CalculateBestProgressBarValue() == 0 ? 0 : 1;
        
        txtCurrentScore.text = "0m";
        levelMaxSxore.text = _maxLevelDepth + "m";
    }

    private void SetProgressBar()
    {
        // Each frame kills the previous 0.1 s move before starting a new one toward the latest
        // depth, so the marker eases after the hero and tweens do not pile up.
        if (progressTween != null)
        {
            progressTween.Kill();
        }

        txtCurrentScore.text = GameManager.Instance.Hero.Depth + "m";
        
        float targetValue = CalculateCurrentProgressBarValue() * scoreMaxPosition;
        progressTween = currentScoreTransform.DOAnchorPosY(targetValue, 0.1f).Play();
    }

    private float CalculateCurrentProgressBarValue()
    {
        return (1f / _maxLevelDepth) * GameManager.Instance.Hero.Depth;
    }
    
    private float CalculateBestProgressBarValue()
    {
        float bestScore = Profile.GameState.Instance.CommonStates.GetBestScoreDepth();
        return (1f / _maxLevelDepth) * bestScore;
    }
    

    public void Hide()
    {
        progressTween.Kill();
        progressBarCanvasGroup.alpha = 0;
    }

    public void Show()
    {
        progressBarCanvasGroup.alpha = 1;
    }

    public void ShowDoubleEarningsLabel()
    {
        if (GameController.Instance.IsDoubleEarningsMode)
        {
            imgDoubleEarnings.gameObject.SetActive(true);
        }
    }
    
    public void HideDoubleEarningsLabel()
    {
        imgDoubleEarnings.gameObject.SetActive(false);
    }
}
