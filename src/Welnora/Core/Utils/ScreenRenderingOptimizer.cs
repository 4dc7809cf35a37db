/*
 * Turns 2D colliders on or off according to visibility. An object counts as visible when its own
 * Renderer, or any descendant's, reports isVisible. Every Collider2D in that object's hierarchy is
 * then enabled, or disabled when the object is not visible.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Welnora.Core.Utils
{
	public static class ScreenRenderingOptimizer
	{
		static bool Visible(GameObject item)
		{
			var renderer = item.GetComponent<Renderer>();
			if(renderer && renderer.isVisible)
			{
				return true;
			}
			foreach(var subitem in item.transform)
			{
				if(Visible((subitem as Transform).gameObject))
				{
					return true;
				}
			}
			return false;
		}

		static void EnableColliders(GameObject item, bool enable = true)
		{
			var collider = item.GetComponent<Collider2D>();
			if(collider)
			{
				collider.enabled = enable;
			}
			foreach(var subitem in item.transform)
			{
				EnableColliders((subitem as Transform).gameObject, enable);
			}
		}

		/// <summary>
		/// Updates Gameobject Colliders and Renderers
		/// </summary>
		/// <remarks>
		/// Checks which GameObjects are off-screen and disables their Colliders and Renderers.
		/// </remarks>
		public static void UpdateColliders(List<GameObject> gameobjects)
		{
			var index = gameobjects.Count;
			// Walking backward lets RemoveAt drop destroyed entries, which compare equal to null
			// in Unity, without shifting indices still to visit. The caller's list is pruned in
			// place.
			while(index-- > 0)
			{
				var item = gameobjects[index];
				if (item == null)
				{
					gameobjects.RemoveAt(index);
				}
				else
				{
					EnableColliders(item, Visible(item));
				}
			}
		}
	}
}
