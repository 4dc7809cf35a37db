/*
 * Scrolls two cloud layers to the left and moves clouds that leave the view back to the right.
 * Start launches speed-based linear tweens that push the containers toward x = −5000 at 0.5 and
 * 0.45 units per second, so the layers drift apart. It also starts an endless one-second delayed
 * call that sends any listed cloud whose world x is below −10 to x = 10 and z = 14, keeping its y.
 * Hide stops only that repositioning loop.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class CloudsParalax : MonoBehaviour
{
    public Transform topContainer;
    public Transform bottomContainer;
    public List<Transform> topClouds;
    public List<Transform> bottomClouds;
    
    private Tween _checkerTween;
    public static CloudsParalax Instance { get; set; }
  
    private void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        topContainer.DOMoveX(-5000f, 0.5f).SetSpeedBased().SetEase(Ease.Linear).Play();
        bottomContainer.DOMoveX(-5000f, 0.45f).SetSpeedBased().SetEase(Ease.Linear).Play();
        // The third argument makes the delay ignore Time.timeScale, and SetLoops(−1) repeats the
        // check without end.
        _checkerTween = DOVirtual.DelayedCall(1, CheckCloudsPositions, true).SetLoops(-1).Play();
    }

    private void CheckCloudsPositions()
    {
        foreach (var cloud in topClouds)
        {
            if (cloud.position.x < -10)
            {
                cloud.position = new Vector3(10, cloud.position.y, 14);
            }
        }

        foreach (var cloud in bottomClouds)
        {
            if (cloud.position.x < -10)
            {
                cloud.position = new Vector3(10, cloud.position.y, 14);
            }
        }
    }

    public void Hide()
    {
        _checkerTween.Kill();
    }

    public void MoveToGameplayPosition()
    {
        // Only the local y changes between 0 here and 37 in MoveToGameEndPosition, so the x and z
        // set by the scroll are kept.
        transform.localPosition = new Vector3(transform.localPosition.x, 0, transform.localPosition.z);
    }
    
    public void MoveToGameEndPosition()
    {
        transform.localPosition = new Vector3(transform.localPosition.x, 37, transform.localPosition.z);
    }
}
