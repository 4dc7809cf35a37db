/*
 * Every _interval seconds, activates each direct child that has at least one world corner inside a
 * screen rectangle enlarged by _screenMargin on each side, and deactivates the others. The
 * rectangle is rebuilt whenever ScreenObserver reports an orientation change.
 */
using System.Collections;
using UnityEngine;

namespace Welnora.Core.Utils
{
	public class UIChildClipper : MonoBehaviour
	{
		[SerializeField] Vector2 _screenMargin;
		[SerializeField] float _interval = 0.1f;

		Rect _screenRect;

		/// <summary>
		/// The handler is removed in OnDestroy, so the static event does not keep this component.
		/// </summary>
		void Awake()
		{
			SetScreenRect();
			ScreenObserver.OrientationChanged += OnOrientationChanged;
			StartCoroutine(Clip());
		}

		void OnDestroy()
		{
			ScreenObserver.OrientationChanged -= OnOrientationChanged;
		}

		void OnOrientationChanged(Orientation obj)
		{
			SetScreenRect();
		}
		
		void SetScreenRect()
		{
			// For example, a margin of (50, 20) on a 1080×1920 screen gives a rectangle starting
			// at (−50, −20) with size 1180×1960.
			_screenRect = new Rect(-_screenMargin.x, -_screenMargin.y,
				Screen.width + _screenMargin.x * 2.0f, Screen.height + _screenMargin.y * 2.0f);
		}

		IEnumerator Clip()
		{
			Vector3[] corners = new Vector3[4];

			while(true)
			{
				yield return new WaitForSeconds(_interval);

				foreach(Transform child in transform)
				{
					// Every direct child needs a RectTransform. Deactivated children are still
					// checked on later passes, so they come back once a corner re-enters the
					// rectangle.
					child.GetComponent<RectTransform>().GetWorldCorners(corners);
					var visible = false;
					foreach(var c in corners)
					{
						visible |= _screenRect.Contains(c);
					}

					child.gameObject.SetActive(visible);
				}
			}
		}
	}
}
