/*
 * Small static helpers: an enum name check followed by parsing, a comparer that orders GameObjects
 * by world x, and prefab instantiation through ResourceManager that also names the new object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Welnora.Core.Utils
{
	public static class Util
	{
		public static bool TryParseEnum<T>(string enumStringValue, out T t)
		{
			var enumType = typeof(T);
			// IsDefined matches member names with case sensitivity, so the ignoreCase flag on
			// Parse never accepts a wider set of names. T must be an enum type, or IsDefined
			// throws ArgumentException.
			var isDefined = System.Enum.IsDefined(enumType, enumStringValue);
			if(!isDefined)
			{
				t = default(T);
				return false;
			}
			t = (T) System.Enum.Parse(typeof(T), enumStringValue, true);
			return true;
		}

		public class CompareX : IComparer<GameObject>
		{
			public int Compare(GameObject one, GameObject two)
			{
				// Sorts in ascending world x. For example, x 2 against x 5 returns −1.
				if(one.transform.position.x > two.transform.position.x)
				{
					return 1;
				}

				if(one.transform.position.x == two.transform.position.x)
				{
					return 0;
				}

				if(one.transform.position.x < two.transform.position.x)
				{
					return -1;
				}

				return 0;
			}
		}

		public static Element Create<Element>(string prefabName, string name = null)
			where Element : Component
		{
			// Returns null when the instantiated prefab has no component of type Element.
			return Create(prefabName, name).GetComponent<Element>();
		}

		public static GameObject Create(string prefabName, string name = null)
		{
			// The "as" cast gives null for a loaded asset that is not a GameObject, which is
			// reported as a UnityException naming the prefab. A null name falls back to
			// prefabName.
			var go = Object.Instantiate(ResourceManager.instance.LoadResource(prefabName)) as GameObject;
			if(go == null)
			{
				throw new UnityException("The resource '" + prefabName + "' is not a GameObject");
			}
			go.name = name != null ? name : prefabName;

			return go;
		}
	}
}
