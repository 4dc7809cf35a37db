/*
 * Shows a background with a status text and a "+coins" text, then hides itself again. Awake finds
 * the three children and hides the object. Show then sets the coin text, activates the object and
 * plays a DOTween sequence: everything fades in while the background scales up, then the
 * background fades out and scales back. When the sequence ends, both texts fade out after a
 * half-second wait, and the status fade calls Hide.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HeroGaugeHitAnimation : MonoBehaviour
{
	private Transform _bg;
	private CanvasGroup _bgCanvasGroup;
	private Transform _status;
	private Text _statusText;
	private Transform _coin;
	private Text _coinText;

	private void Awake()
	{
		InitElements();
		Hide();
	}

	private void Hide()
	{
		gameObject.SetActive(false);
		// Zero-duration fades reset every alpha to 0, so the next Play starts from transparent.
		_coinText.DOFade(0, 0);
		_statusText.DOFade(0, 0);
		_bgCanvasGroup.DOFade(0, 0);
	}

	public void Show(float coins = 0)
	{
		_coinText.text = "+" + coins;
		gameObject.SetActive(true);
		Play();
	}

	public void HideCoin()
	{
		_coin.gameObject.SetActive(false);
	}

	private void InitElements()
	{
		_bg = transform.Find("BG");
		_bgCanvasGroup = _bg.GetComponent<CanvasGroup>();
		_status = transform.Find("StatusText");
		_statusText = _status.GetComponent<Text>();
		_coin = transform.Find("CoinText");
		_coinText = _coin.GetComponent<Text>();
	}

	private void Play()
	{
		Sequence sequence = DOTween.Sequence();
		sequence.Append(_bgCanvasGroup.DOFade(1, 0.2f));
		sequence.Insert(0, _bg.DOScale(1.1f, 0.2f));
		sequence.Insert(0, _statusText.DOFade(1, 0.2f));
		sequence.Insert(0, _coinText.DOFade(1, 0.2f));

		sequence.Append(_bgCanvasGroup.DOFade(0, 0.2f).SetDelay(0.4f));
		sequence.Insert(0.4f, _bg.DOScale(1, 0.2f));

		sequence.OnComplete(() =>
		{
			_statusText.DOFade(0, 0.1f).SetDelay(0.5f).OnComplete(Hide).Play();
			_coinText.DOFade(0, 0.1f).SetDelay(0.5f).Play();
		});
		sequence.Play();
	}
}
