/*
 * Tracks screen orientation. First use of ScreenObserver creates a persistent GameObject whose
 * Update compares height with width each frame and raises OrientationChanged only when the result
 * changes. Orientation starts as Portrait, so a landscape or square screen raises the event on the
 * first frame.
 */
using System;
using UnityEngine;

namespace Welnora.Core.Utils
{
	public enum Orientation
	{
		Portrait,
		Landscape
	}

	public static class ScreenObserver
	{
		public static Orientation Orientation { get; private set; }

		public static event Action<Orientation> OrientationChanged;

		static ScreenObserver()
		{
			OrientationChanged = delegate {};
			var go = new GameObject("[ScreenObserver]");
			MonoBehaviour.DontDestroyOnLoad(go);
			go.AddComponent<ScreenObserverImpl>();
		}

		class ScreenObserverImpl : MonoBehaviour
		{
			private void Update()
			{
				var orientation = Screen.height > Screen.width ?Orientation.Portrait :Orientation.Landscape;
				if (orientation != ScreenObserver.Orientation)
				{
					ScreenObserver.Orientation = orientation;
					ScreenObserver.OrientationChanged(ScreenObserver.Orientation);
				}
			}
		}
	}
}
