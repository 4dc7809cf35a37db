/*
 * Shows a percentage popup that counts a stored hit value up to a target, pulses the number, then
 * hides itself and starts the game. _currentHit keeps its value between Show calls, so the
 * percentage builds up over runs until it reaches 100, and the next Show starts again from 0.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DoubleEarningUI : MonoBehaviour
{
    private DoubleEarnings _doubleEarnings;
    public ProgressBar progressBar;
    private int _currentHit, _newHit;
    public Text txtPercentage;
    public Animator animator;
    public Transform textContainer;

    private void Awake()
    {
        _doubleEarnings = GameObject.Find("GameController").GetComponent<DoubleEarnings>();
    }

    public void Show()
    {
        if (_currentHit >= 100)
        {
            Reset();
        }
        
        // In double-earnings mode the target is always 100; otherwise it is the HitsPercentage of
        // the DoubleEarnings component found in Awake.
        int maxHits = GameController.Instance.IsDoubleEarningsMode ? 100 : _doubleEarnings.HitsPercentage;
        // The number of steps still to count: at 40 with a target of 70 this is 30.
        _newHit = maxHits - _currentHit;
        
        UpdateText();

        animator.SetTrigger("Show");
        
        progressBar.Init(_currentHit, maxHits, 100);
    }

    private void StartTextCountUpAnimation_ANIMATOR()
    {
        progressBar.StartProgressBarAnim();
        
        int hits = _newHit;
        int stepSize = 1;
        
        Sequence growSequence = DOTween.Sequence();
        // Adds 1 on each loop every 0.035 s, so 30 steps take about 1.05 s and end with
        // _currentHit equal to the target set in Show.
        growSequence.Append(DOVirtual.DelayedCall(0.035f, () =>
        {
            _currentHit += stepSize;
            UpdateText();
        }).SetLoops(hits));
        
        growSequence.Append(textContainer.DOScale(1.3f, 0.15f));
        growSequence.Append(textContainer.DOScale(1f, 0.3f)).OnComplete(OnTextCountUpAnimationEnd);
        growSequence.Play();
    }

    private void OnTextCountUpAnimationEnd()
    {
        animator.SetTrigger("Hide");
        GameController.Instance.StartGame();
    }
    
    private void UpdateText()
    {
        txtPercentage.text = Mathf.CeilToInt(_currentHit) + "%";
    }

    public void Reset()
    {
        _currentHit = 0;
    }
}
