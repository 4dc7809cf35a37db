/*
 * At Awake, moves this RectTransform's anchored Y to the inspector value when DeviceUtils reports
 * a notch. X is kept, and other devices are left untouched.
 */
using Libs.UnityCore.Utils;
using UnityEngine;

namespace UINamespace
{
	public class IPhoneXPositionSetter : MonoBehaviour
	{
		public float positionY;
		public IPhoneXPositionSetter() { }

		private void Awake()
		{
			RectTransform rectTransform = GetComponent<RectTransform>();

			if( DeviceUtils.HasNotch() )
			{
				rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, positionY);
			}
		}

	}
}
