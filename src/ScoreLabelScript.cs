/*
 * Keeps a "<depth>m" label level with a world point on every frame. Show sets the text and the
 * target point. Update projects that point through the main camera to viewport space, turns it
 * into an offset from the parent canvas's centre, and sets it as the label's Y; the label's X
 * stays at 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreLabelScript : MonoBehaviour {

    private RectTransform _uiRectTransform;
    private RectTransform _canvasRectTransform;

    public Text scoreText;
    private Vector3 _labelPositionInWC;
    private Vector3 _labelPositionInSC;

    private void Awake()
    {
        _uiRectTransform = GetComponent<RectTransform>();
        // The parent's size is what converts viewport fractions into canvas units.
        _canvasRectTransform = transform.parent.GetComponent<RectTransform>();
        _labelPositionInWC = new Vector3();
        _labelPositionInSC = new Vector3();
    }

    public void Show(Vector3 position, int depth)
    {
        scoreText.text = depth + "m";
        _labelPositionInWC = position;
    }

    private void Update()
    {
        _labelPositionInSC = Camera.main.WorldToViewportPoint(_labelPositionInWC);
        // SetUIElementPosition overwrites this value later in the same frame.
        _uiRectTransform.anchoredPosition = new Vector2(0, _labelPositionInSC.y);
        SetUIElementPosition();
    }

    private void SetUIElementPosition()
    {
        Vector2 worldObjectScreenPosition = Camera.main.WorldToViewportPoint(_labelPositionInWC);

        // Viewport fractions become offsets from the canvas centre. For example, a viewport Y of
        // 0.75 on a canvas 1920 high gives 0.75 * 1920 - 960 = 480.
        Vector2 UIElementOffset = new Vector2(worldObjectScreenPosition.x * _canvasRectTransform.sizeDelta.x - _canvasRectTransform.sizeDelta.x * .5f, worldObjectScreenPosition.y * _canvasRectTransform.sizeDelta.y - _canvasRectTransform.sizeDelta.y * .5f);

        _uiRectTransform.anchoredPosition = new Vector2(0, UIElementOffset.y);
    }

}
