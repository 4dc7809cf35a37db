/*
 * Resets all saved game state, then quits the application.
 */
using UnityEngine;

namespace UINamespace
{
    public class ResetButton : MonoBehaviour
    {
        public void ResetProgress()
        {
            Profile.GameState.Instance.Reset();
            
            Application.Quit();
        }
    }
}
