/*
 * Shows the gauge-hit result by enabling two sprite renderers and giving one the grade's picture
 * sprite and the other its text sprite, both assigned in the Inspector.
 */
using UnityEngine;

public class GaugeHitManager: MonoBehaviour
{
	public SpriteRenderer gaugeHitRenderer;
	public SpriteRenderer gaugeHitTextRenderer;
	public Sprite spriteOk;
	public Sprite spriteGood;
	public Sprite spritePerfect;
	public Sprite spriteInsane;
	public Sprite spriteTextOk;
	public Sprite spriteTextGood;
	public Sprite spriteTextPerfect;
	public Sprite spriteTextInsane;

	public void SetGaugeHitImage(GaugeHit gaugeHitType)
	{
		// Both renderers are enabled on every call, so one hidden elsewhere reappears here.
		gaugeHitRenderer.enabled = true;
		gaugeHitTextRenderer.enabled = true;

		switch (gaugeHitType)
		{
			case GaugeHit.Ok:
				gaugeHitRenderer.sprite = spriteOk;
				gaugeHitTextRenderer.sprite = spriteTextOk;
				break;
			case GaugeHit.Good:
				gaugeHitRenderer.sprite = spriteGood;
				gaugeHitTextRenderer.sprite = spriteTextGood;
				break;
			case GaugeHit.Perfect:
				gaugeHitRenderer.sprite = spritePerfect;
				gaugeHitTextRenderer.sprite = spriteTextPerfect;
				break;
			case GaugeHit.Insane:
				gaugeHitRenderer.sprite = spriteInsane;
				gaugeHitTextRenderer.sprite = spriteTextInsane;
				break;
			// Any value not matched by the four cases above shows the Ok sprites.
			default:
				gaugeHitRenderer.sprite = spriteOk;
				gaugeHitTextRenderer.sprite = spriteTextOk;
				break;
		}
	}
}
