using UnityEngine;

namespace Welnora.Core
{
    /// <summary>
    /// Empty behaviour that lets plain classes such as ResourceManager run coroutines.
    /// </summary>
    public class MonoScript : MonoBehaviour
    {
    }
}
