namespace Welnora.Core.Utils
{
	using System;
	using UnityEngine;

	/// <summary>
	/// This class manages the Screen.
	/// </summary>
	public class ScreenManager : MonoBehaviour
	{
		// **************************************************
		// Type Decls
		// **************************************************
		
		/// <summary>
		/// Screen size changed argument.
		/// </summary>
		public class ScreenSizeChangedArgument
		{
			// **************************************************
			// Properties
			// **************************************************

			/// <summary>
			/// Gets or sets the previous size.
			/// </summary>
			/// <value>
			/// The previous size.
			/// </value>
			public Vector2 PreviousSize { get; set; }

			/// <summary>
			/// Gets or sets the size of the current.
			/// </summary>
			/// <value>
			/// The size of the current.
			/// </value>
			public Vector2 CurrentSize { get; set; }
			
			/// <summary>
			/// Gets or sets the size of the orthographic.
			/// </summary>
			/// <value>
			/// The size of the orthographic.
			/// </value>
			public float OrthographicSize { get; set; }
		}
	
		// **************************************************
		// Properties
		// **************************************************

		/// <summary>
		/// Gets or sets the screen sizes.
		/// </summary>
		/// <value>
		/// The screen sizes.
		/// </value>
		private ScreenSizeChangedArgument ScreenSizes { get; set; }

		// **************************************************
		// Events
		// **************************************************

		/// <summary>
		/// Occurs when Screen Size is Changed.
		/// </summary>
		public event Action<ScreenSizeChangedArgument> ScreenSizeChange = delegate {};
		
		// **************************************************
		// Methods
		// **************************************************
		
		/// <summary>
		/// Awake this instance.
		/// </summary>
		private void Awake()
		{
			// The object is renamed on wake, so anything looking it up by name must use this name.
			gameObject.name = "ScreenEvent";
			// Both sizes start equal, so the first event reports a real previous size rather than
			// zero.
			ScreenSizes = new ScreenSizeChangedArgument();
			ScreenSizes.CurrentSize =
			ScreenSizes.PreviousSize = new Vector2(Camera.main.pixelWidth, Camera.main.pixelHeight);
			// Tracking the orthographic size too means a zoom change raises the event even when
			// the pixel size stays the same.
			ScreenSizes.OrthographicSize = Camera.main.orthographicSize;
		}
		
		/// <summary>
		/// Fixeds the update.
		/// </summary>
		private void FixedUpdate()
		{
			// The main camera can be gone during scene changes; the check is skipped then instead
			// of throwing.
			if (Camera.main != null)
			{
				if (Camera.main.orthographicSize != ScreenSizes.OrthographicSize ||
					(Camera.main.pixelWidth != ScreenSizes.CurrentSize.x ||
					Camera.main.pixelHeight != ScreenSizes.CurrentSize.y))
				{
					ScreenSizes.OrthographicSize = Camera.main.orthographicSize;
					// Previous must be taken before Current is overwritten, or both would hold the
					// new size.
					ScreenSizes.PreviousSize = ScreenSizes.CurrentSize;
					ScreenSizes.CurrentSize = new Vector2(Camera.main.pixelWidth, Camera.main.pixelHeight);
					// The same argument object is reused and mutated on every change, so handlers
					// should copy values they keep.
					ScreenSizeChange(ScreenSizes);
				}
			}
		}
	}
}
