/*
 * Tints a UI image by how full it is, with Init refilling it to full first.
 */
using UnityEngine;
using UnityEngine.UI;

public class GaugeProgressBar: MonoBehaviour
{
	public Image mainImage;
	public Color fullEnergyColor;
	public Color halfEnergyColor;
	public Color lowEnergyColor;

	public void SetProgressBarColor()
	{
		// For example, a fill of 0.4 is below 0.55 but at least 0.25, so it gets halfEnergyColor.
		if (mainImage.fillAmount >= 0.55f)
		{
			mainImage.color = fullEnergyColor;
		}
		else if (mainImage.fillAmount >= 0.25f)
		{
			mainImage.color = halfEnergyColor;
		}
		else
		{
			mainImage.color = lowEnergyColor;
		}
	}

	public float GetAmount()
	{
		return mainImage.fillAmount;
	}

	public void Init()
	{
		mainImage.fillAmount = 1;
		SetProgressBarColor();
	}
}
