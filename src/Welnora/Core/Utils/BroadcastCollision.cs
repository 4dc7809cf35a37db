/*
 * Forwards 2D trigger and collision callbacks from this child object to this object and every
 * ancestor through SendMessageUpwards. The message names carry an OnChild prefix, and a
 * CollisionInfo carries the sender and the other collider. A parent can then handle contacts on
 * any of its children in one place.
 */
using UnityEngine;

namespace Welnora.Core.Utils
{
	public class BroadcastCollision : MonoBehaviour
	{
		public BroadcastCollision (){}

		private void OnTriggerEnter2D(Collider2D collider)
		{
			// DontRequireReceiver means nothing is logged when no ancestor has the method. Trigger
			// messages leave Collision null because no Collision2D exists.
			SendMessageUpwards("OnChildTriggerEnter2D", new CollisionInfo(gameObject, collider: collider), SendMessageOptions.DontRequireReceiver);
		}

		private void OnTriggerExit2D(Collider2D collider)
		{
			SendMessageUpwards("OnChildTriggerExit2D", new CollisionInfo(gameObject, collider: collider), SendMessageOptions.DontRequireReceiver);
		}

		private void OnTriggerStay2D(Collider2D collider)
		{
			SendMessageUpwards("OnChildTriggerStay2D", new CollisionInfo(gameObject, collider: collider), SendMessageOptions.DontRequireReceiver);
		}

		private void OnCollisionEnter2D(Collision2D collision)
		{
			// collision.collider is the other object's collider, and the full Collision2D is
			// passed for contact data.
			SendMessageUpwards("OnChildCollisionEnter2D", new CollisionInfo(gameObject, collider: collision.collider, collision: collision), SendMessageOptions.DontRequireReceiver);
		}

		private void OnCollisionExit2D(Collision2D collision)
		{
			SendMessageUpwards("OnChildCollisionExit2D", new CollisionInfo(gameObject, collider: collision.collider, collision: collision), SendMessageOptions.DontRequireReceiver);
		}

		private void OnCollisionStay2D(Collision2D collision)
		{
			SendMessageUpwards("OnChildCollisionStay2D", new CollisionInfo(gameObject, collider: collision.collider, collision: collision), SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Self is the child GameObject that received the physics callback, not the receiver of the
	/// message.
	/// </summary>
	public class CollisionInfo
	{
		public CollisionInfo(GameObject self, Collider2D collider, Collision2D collision = null)
		{
			this.Self = self;
			this.Collider = collider;
			this.Collision = collision;
		}

		public GameObject Self { get; private set; }
		public Collider2D Collider { get; private set; }
		public Collision2D Collision { get; private set; }
	}
}
