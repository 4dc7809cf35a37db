using UnityEngine;

namespace Welnora.Core.Utils
{
    /// <summary>
    /// A flat element of a known size in world units; CameraFit scales it to the screen width.
    /// </summary>
    public class Primitive2D : MonoBehaviour
    {
        public Vector2 size;
    }
}
