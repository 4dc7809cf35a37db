/*
 * Moves a single camera instance with DOTween. While follow is set, each Update starts a
 * 0.1-second move toward the target, raised by YShift and keeping the camera's own z. Awake
 * records the start position. ResetCameraPosition and SetCameraPosition kill running tweens before
 * placing the camera, so an unfinished tween cannot pull it away again.
 */
using DG.Tweening;
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public static CameraController Instance;
    public static float YShift = 1.25f;
    public Transform target;
    private Vector3 _cameraInitilPosition;
    public bool follow = false;

    private void Awake()
    {
        Instance = this;
        _cameraInitilPosition = transform.position;
    }

    private void Update()
    {
        if (follow)
        {
            FollowTarget();
        }
    }

    public void StartFollow(Transform target)
    {
        // FollowTarget reads target.position every frame while following, so the target passed
        // here must stay non-null until StopFollow.
        this.target = target;
        follow = true;
    }

    public void StopFollow()
    {
        follow = false;
    }

    public void MoveYTo(float position, float duration)
    {
        transform.DOMoveY(position, duration).SetEase(Ease.OutQuad).Play();
    }

    private void FollowTarget()
    {
        if (!follow) return;

        // Only x and y track the target. For example, a target at (3, 5) with the camera at z −10
        // gives (3, 6.25, −10).
        var p = new Vector3(target.position.x, target.position.y + YShift, transform.position.z);
        transform.DOMove(p, 0.1f).Play();
    }

    public void ResetCameraPosition()
    {
        transform.DOKill();
        transform.position = _cameraInitilPosition;
    }
    public void SetCameraPosition(Vector3 position)
    {
        StopFollow();
        transform.DOKill();
        transform.position = position;
    }
}
