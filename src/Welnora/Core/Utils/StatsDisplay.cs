/*
 * Counts frames in windows that end just over one second and shows the last finished window's
 * count as an FPS number, updated in LateUpdate. It shows 0 until the first window closes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Welnora.Core.Utils
{
	[RequireComponent(typeof(Text))]
	public class StatsDisplay : MonoBehaviour
	{
		float _lastSecond;
		int _fps;
		int _lastFPS;
		Text _text;

		void Start()
		{
			_text = GetComponent<Text>();
			_lastSecond = Time.time;
		}

		void Update()
		{
			if (Time.time - _lastSecond <= 1)
			{
				++_fps;
			}
			else
			{
				// The frame that closes a window is not counted in either window.
				_lastFPS = _fps;
				_lastSecond = Time.time;
				_fps = 0;
			}
		}

		void LateUpdate()
		{
			_text.text = _lastFPS.ToString();
		}
	}
}
