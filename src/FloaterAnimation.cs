/*
 * Shows a reward popup with a dollar amount and an icon, moved under GameUIManager and animated
 * with DOTween. The mineral entry point fades in, pops and rises. The Cell entry point scales up,
 * then flies upward. Each entry point calls InitUIElements first, because the fields are never set
 * elsewhere. The prefab therefore needs Container/Text, Container/Icon and a CanvasGroup. When its
 * sequence completes, the GameObject is destroyed.
 */
using DG.Tweening;
using Gameplay;
using UINamespace;
using UnityEngine;
using UnityEngine.UI;

public class FloaterAnimation : MonoBehaviour
{
    private Text _text;
    private Image _imgIcon;
    private RectTransform _rectTransform;

    private void InitUIElements()
    {
        _rectTransform = GetComponent<RectTransform>();
        _text = transform.Find("Container/Text").GetComponent<Text>();
        _imgIcon = transform.Find("Container/Icon").GetComponent<Image>();
    }

    public void ShowAnimation(MineralData mineral)
    {
        InitUIElements();
        
        _text.text = "$" + mineral.Reward;
        _imgIcon.sprite = mineral.icon;
        _imgIcon.SetNativeSize();

        // Passing false keeps local values instead of world placement, which is why position and
        // scale are set explicitly afterwards.
        _rectTransform.SetParent(GameUIManager.Instance.transform, false);
        
        // Index 0 places it first among the UI root's children, so later siblings draw over it.
        _rectTransform.SetSiblingIndex(0);
        _rectTransform.anchoredPosition = new Vector2(0, -150);
        _rectTransform.localScale = Vector3.one;

        var canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0;

        // Insert uses absolute times, giving a 0.4 s sequence. It fades in over 0-0.1 s and out
        // over 0.3-0.4 s. It scales to 1.8 by 0.1 s, then to 1.2 by 0.35 s. Throughout, it rises
        // to y 430.
        var mySequence = DOTween.Sequence();
        mySequence.Insert(0, canvasGroup.DOFade(1, 0.1f));
        mySequence.Insert(0.3f, canvasGroup.DOFade(0, 0.1f));
        mySequence.Insert(0, transform.DOScale(1.8f, 0.1f));
        mySequence.Insert(0.15f, transform.DOScale(1.2f, 0.2f));
        mySequence.Insert(0f, _rectTransform.DOAnchorPosY(430, 0.4f).SetEase(Ease.OutQuint));
        mySequence.OnComplete(Destroy);
        mySequence.Play();
    }

    public void ShowAnimation(Cell cell)
    {
        InitUIElements();

        _text.text = "$" + cell.Reward;
        _imgIcon.sprite = cell.Mineral.icon;
        _imgIcon.SetNativeSize();

        _rectTransform.SetParent(GameUIManager.Instance.transform, false);

        _rectTransform.localScale = Vector3.one;

        // No anchoredPosition is set here, so it starts wherever it lands after reparenting.
        AnimateTextForTnt();
    }

    private void AnimateTextForTnt()
    {
        Sequence sequence = DOTween.Sequence();
        sequence.Append(transform.DOScale(1.4f, 0.3f).SetEase(Ease.OutSine));
        sequence.Append(transform.DOScale(1.1f, 0.1f));
        sequence.Append(_rectTransform.DOAnchorPosY(1500, 0.6f).SetEase(Ease.InQuint));
        // The appended tweens run 0.3 + 0.1 + 0.6 = 1.0 s, so this fade at 0.95 s ends exactly
        // when the rise does.
        sequence.Insert(0.95f, _text.DOFade(0, 0.1f));
        sequence.OnComplete(Destroy);
        sequence.Play();
    }

    /// <summary>
    /// A parameterless overload used as the OnComplete callback; inside it, Destroy(gameObject)
    /// resolves to UnityEngine.Object.Destroy.
    /// </summary>
    private void Destroy()
    {
        Destroy(gameObject);
    }
}
