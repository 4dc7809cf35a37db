/*
 * Sets the attached camera's field of view once at Awake. Aspect ≥ 5/9 counts as wide, for example
 * 1080/1920 = 0.5625, and gets the wide value; narrower screens get the tall value.
 */
using UnityEngine;

namespace UINamespace
{
	public class CameraSizeSetter : MonoBehaviour
	{
		public float fieldOfViewForWide;
		public float fieldOfViewForTall;
		const float Threshold = 5f/9f;

		private Camera _camera;

		public CameraSizeSetter () {}

		private void Awake()
		{
			_camera = GetComponent< Camera >();
			_camera.fieldOfView = IsConsideredWideDevice() ? fieldOfViewForWide : fieldOfViewForTall;
		}

		private bool IsConsideredWideDevice()
		{
			return _camera.aspect >= Threshold;
		}

	}
}
