/*
 * Sets the sibling CanvasScaler's matchWidthOrHeight at Awake from the main camera's aspect. At
 * 5/9 or wider it matches height (1), otherwise width (0). For example 720/1280 = 0.5625 is wide,
 * while 1080/2340 ≈ 0.46 is tall.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UINamespace
{
	public class CanvasScaleSetter : MonoBehaviour
	{
		public const float MatchWidthOrHeightForWideDevices = 1f;
		public const float MatchWidthOrHeightForTallDevices = 0f;

		public const float Threshold = 5f/9f;

		public CanvasScaleSetter () {}

		private void Awake()
		{
			GetComponent<CanvasScaler>().matchWidthOrHeight = IsConsideredWideDevice() ? MatchWidthOrHeightForWideDevices : MatchWidthOrHeightForTallDevices;
		}

		private bool IsConsideredWideDevice()
		{
			return Camera.main.aspect >= Threshold;
		}

	}
}
