/*
 * Scales a 2D element down so that its width plus padding on both sides fits the main orthographic
 * camera's view width. It recomputes at Start and whenever the camera's pixel size changes, or
 * every frame while debug is set.
 */
using Welnora.Core.Utils;
using UnityEngine;

namespace Welnora.Core.Utils
{
    [RequireComponent(typeof(Primitive2D))]
    public class CameraFit : MonoBehaviour
    {

        private Primitive2D element;
        public float padding;
        private Vector2 _screenSize = Vector2.zero;
        public bool debug;

        public CameraFit()
        {

        }

        // Use this for initialization
        void Start()
        {
            element = GetComponent<Primitive2D>();

            _screenSize = new Vector2(Camera.main.pixelWidth, Camera.main.pixelHeight);
            setScale();

        }

        // Update is called once per frame
        void Update()
        {

            // The pixel-size comparison catches resolution or orientation changes. debug forces a
            // recompute each frame.
            if(_screenSize.x != Camera.main.pixelWidth || _screenSize.y != Camera.main.pixelHeight || debug)  {
                _screenSize = new Vector2(Camera.main.pixelWidth, Camera.main.pixelHeight);
                setScale();
            }
        }

        void setScale()
        {
            Camera camera = Camera.main;

            // Trace: orthographicSize 5 and aspect 0.5625 give height 10 and width 5.625. size.x 6
            // with padding 0.5 gives 7, so the scale is about 0.80.
            var height = 2f * camera.orthographicSize;
            var width = height * camera.aspect;

            var backgroundWidth = element.size.x + 2 * padding;
            var scale = width / backgroundWidth;
            // The clamp stops the element from ever growing above its authored scale of 1.
            scale = Mathf.Clamp(scale, 0f, 1f);
            // Only x and y are scaled; z keeps its current value.
            element.transform.localScale = new Vector3(scale, scale, element.transform.localScale.z);
        }
    }
}
