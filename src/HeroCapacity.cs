/*
 * Counts dug cells against a capacity, shows the count as "current/total" text with a short pop
 * animation, and raises CapacityFullEvent once the count reaches the total. Init must run first,
 * since it sets the total, resets the count and finds the CanvasGroup that Hide and Show use.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HeroCapacity: MonoBehaviour
{
	public Text txtCapacity;
	public Image imgProgressBarFillArea;

	/// <summary>
	/// Starts with an empty handler, so raising it needs no null check.
	/// </summary>
	public event Action CapacityFullEvent = () => { };

	private float _totalCapacity;
	private float _currentCapacity;

	private CanvasGroup _capacityCanvasGroup;

	public void Init(float heroCapacityAmount)
	{
		_totalCapacity = heroCapacityAmount;
		_capacityCanvasGroup = GetComponent<CanvasGroup>();

		_currentCapacity = 0;
		UpdateCapacityText(_currentCapacity + "/" + _totalCapacity);
	}

	public void IncrementCurrentCapacity()
	{
		transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.05f).SetEase(Ease.InSine).Play().OnComplete(() =>
		{
			transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.05f).SetEase(Ease.OutSine).Play();
		});

		_currentCapacity += 1;
		UpdateCapacityText(_currentCapacity + "/" + _totalCapacity);

		// The check is >=, so with a total of 10 the event fires at 10/10 and again at 11/10 for
		// any handler still subscribed.
		if (IsCapacityFull())
		{
			CapacityFullEvent();
		}
	}

	public void Hide()
	{
		_capacityCanvasGroup.alpha = 0;
	}

	public void Show()
	{
		_capacityCanvasGroup.DOFade(1, 0.2f).Play();

		// Show fades in and pops to 1.3 before settling at 1.1, the same resting scale as the
		// increment pop.
		transform.DOScale(1.3f, 0.18f).SetEase(Ease.InSine).SetDelay(0.05f).Play().OnComplete(() =>
		{
			 transform.DOScale(1.1f, 0.18f).SetEase(Ease.OutSine).Play();
		});
	}

	private bool IsCapacityFull()
	{
		return _currentCapacity >= _totalCapacity;
	}

	private void UpdateCapacityText(string capacityAmount)
	{
		txtCapacity.text = capacityAmount;
	}
}
