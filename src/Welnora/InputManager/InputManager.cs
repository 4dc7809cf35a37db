/*
 * Lazily created singleton that survives scene loads and turns touches into left or right input.
 * Each frame it takes the first touch that began that frame and classifies it by which half of the
 * screen it is on. It then raises InputEvent, unless IsRectAreaNeed is set and the touch falls in
 * a small central band near the bottom. Setting IsInputAllowed to false deactivates the object,
 * which stops Update, so no events are raised.
 */
using UnityEngine;

namespace Welnora.InputManager
{
    public class InputManager : MonoBehaviour
    {
        private static InputManager _instance;

        public event System.Action<InputType> InputEvent = (InputType inputType) => { };
        public event System.Action<KeyCode> CustomInputEvent = (KeyCode keyCode) => { };

        public bool IsInputAllowed
        {
            get
            {
                return gameObject.activeSelf;
            }

            set
            {
                _instance.gameObject.SetActive(value);
            }
        }

        public bool IsRectAreaNeed { get; set; }

        public static InputManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameObject("InputManager").AddComponent<InputManager>();
                    DontDestroyOnLoad(_instance.gameObject);
                }
                return _instance;
            }
        }

        private void Update()
        {
            bool isTouch = Input.touchCount > 0;
            if (isTouch)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    Touch touch = Input.touches[i];
                    if (touch.phase == TouchPhase.Began)
                    {
                        // A touch exactly on the centre line is not below zero and counts as
                        // Right.
                        InputType type = touch.position.x - Camera.main.pixelWidth / 2 < 0 ? InputType.Left : InputType.Right;

                        // The excluded band covers heights from 13.54% to 23.96% of the screen and
                        // lies within 100 pixels either side of the centre. On a screen 1920
                        // pixels high, that is Y from about 260 to 460. A touch there is dropped,
                        // and the return also skips any later touches in the same frame.
                        if(IsRectAreaNeed && touch.position.y <= (Camera.main.pixelHeight * 0.23958333f) && touch.position.y >= (Camera.main.pixelHeight * 0.13541667f) && touch.position.x > Camera.main.pixelWidth / 2 - 100 && touch.position.x < Camera.main.pixelWidth / 2 + 100)
                        {
                            return;
                        }
                        
                        InputEvent(type);
                        // Returning here means at most one event is raised per frame.
                        return;
                    }
                }
            }
        }
    }
}
