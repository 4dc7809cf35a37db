/*
 * Restores the scale captured in Awake whenever OnSpawned is called, so earlier scale changes
 * don't carry over.
 */
using UnityEngine;

namespace Gameplay
{
    public class ScaleSetter : MonoBehaviour
    {
        private Vector3 _initialScale;
        
        private void Awake()
        {
            _initialScale = transform.localScale;
        }

        private void OnSpawned()
        {
            transform.localScale = _initialScale;
        }
    }    
}
