/*
 * Runs the gauge and laser sequence. StartGaugeAnimation swings the pointer back and forth across
 * the gauge. UpdatePerfectHit grades the pointer's distance from the centre into GaugeHitType and
 * shows the matching image. StartAnimation shows the electric panel; when that panel finishes, the
 * laser mask is sized from the hero's LaserEnergy, looping haptics start and an animator trigger
 * is chosen from GaugeHitType. GaugeHitType must therefore be set, for example through
 * GetGaugeHitPercentage, before the panel finishes. HideLaserAnimation stops the animator and the
 * haptics.
 */
using DG.Tweening;
using UnityEngine;

public class Laser : MonoBehaviour {

    public static Laser Instance { get; set; }

    /// <summary>
    /// The pointer's local X runs from -2.3 to +2.3, so this is also the half-length used to turn a
    /// position into a percentage.
    /// </summary>
    private const float GaugeLenght = 2.3f;
    private Animator _animator;

    public ElectricPanel electricAnimationPanel;
    public Transform groundParticlesParent;
    public Transform lift;
    public Transform laserContainer;
    public Transform emiter;
    public Transform laserPartToHide;
    public Transform maskingSprite;
    public GaugeHit GaugeHitType { get; set; }
    private Sequence _gaugeSequence;
    public Transform _gaugePointer;
    public Transform elevatorBarier;
    public Transform elevatorFloor;
    public Transform bottomPanel;
    private Tween _haptics;
    public GaugeHitManager _gaugeHitManager;

    public event System.Action AnimationStartedEvent = () => { };

    void Awake()
    {
        Instance = this;
        _animator = GetComponent<Animator>();
    }

    private void InitLaserMask()
    {
        double heightPerRow = 41.77777099609375;
        double baseHeight = 143.62010192871094;
        // Height grows linearly with rows. For example, LaserEnergy 2 gives rowCount 3, so the
        // height is 41.78 * 3 + 143.62 ≈ 268.95, while the width stays at 168.
        double rowCount = GameManager.Instance.Hero.LaserEnergy + 1;
        maskingSprite.transform.localScale = new Vector3(168, (float)(heightPerRow * rowCount + baseHeight), 0);
    }

    public void DisableLaserPart()
    {
        laserPartToHide.gameObject.SetActive(false);
    }

    public void StartAnimation()
    {
        electricAnimationPanel.gameObject.SetActive(true);
        // The finish handler removes this subscription, so it runs once per call.
        electricAnimationPanel.AnimationFinishedEvent += OnElectricAnimationFinished;
    }

    public void SendAnimationStartedEvent_ANIMATOR()
    {
        // The empty default handler lets this fire even when nothing has subscribed.
        AnimationStartedEvent();
    }

    private void OnElectricAnimationFinished()
    {
        electricAnimationPanel.AnimationFinishedEvent -= OnElectricAnimationFinished;
        InitLaserMask();
        // If GaugeHitType matches none of the four cases, no haptics start and no trigger is set.
        if (GaugeHitType.Equals(GaugeHit.Insane))
        {
            StartHaptics(iOSHapticFeedback.iOSFeedbackType.ImpactHeavy);
            _animator.SetTrigger("StartInsane");
        }
        else if (GaugeHitType.Equals(GaugeHit.Perfect))
        {
            StartHaptics(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
            _animator.SetTrigger("StartPerfect");
        }
        else if (GaugeHitType.Equals(GaugeHit.Good))
        {
            StartHaptics(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
            _animator.SetTrigger("StartGood");
        }
        else if (GaugeHitType.Equals(GaugeHit.Ok))
        {
            StartHaptics(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
            _animator.SetTrigger("StartOk");
        }
    }

    private void StartHaptics(iOSHapticFeedback.iOSFeedbackType type)
    {
        // The delayed call ignores time scale and loops without end, so the feedback repeats about
        // every 0.05 s until StopHaptics kills the tween held in _haptics.
        _haptics = DOVirtual.DelayedCall(0.05f, () =>
        {
            iOSHapticFeedback.Instance.Trigger(type);
        }, true).SetLoops(-1).Play();
    }

    public void StartGaugeAnimation()
    {
        _gaugeSequence = DOTween.Sequence();
        // Each pass takes 0.95 s, first toward +2.3 and then toward -2.3, so one full swing lasts
        // 1.9 s and repeats until StopGauge.
        _gaugeSequence.Append(_gaugePointer.DOLocalMoveX(GaugeLenght, 0.95f).SetEase(Ease.Linear));
        _gaugeSequence.Append(_gaugePointer.DOLocalMoveX(-GaugeLenght, 0.95f).SetEase(Ease.Linear));
        _gaugeSequence.SetLoops(-1);
        _gaugeSequence.Play();
    }

    public void UpdatePerfectHit()
    {
        // Only the distance from the centre counts, so -0.2 and 0.2 both give 0.2, which grades as
        // Perfect.
        float hit = Mathf.Abs(_gaugePointer.transform.localPosition.x);

        if (hit < 0.1f)
        {
            GaugeHitType = GaugeHit.Insane;
            _gaugeHitManager.SetGaugeHitImage(GaugeHit.Insane);
        }
        else if (hit < 0.34f)
        {
            GaugeHitType = GaugeHit.Perfect;
            _gaugeHitManager.SetGaugeHitImage(GaugeHit.Perfect);
        }
        else if (hit < 0.67f)
        {
            GaugeHitType = GaugeHit.Good;
            _gaugeHitManager.SetGaugeHitImage(GaugeHit.Good);
        }
        else if (hit > 0.67f)
        {
            GaugeHitType = GaugeHit.Ok;
            _gaugeHitManager.SetGaugeHitImage(GaugeHit.Ok);
        }
    }
    public float GetGaugeHitPercentage()
    {
        UpdatePerfectHit();
        // Gives 0 at the centre and 100 at either end. For example, an X of -1.15 gives 100 * 1.15
        // / 2.3 = 50.
        return 100 * Mathf.Abs(_gaugePointer.transform.localPosition.x) / GaugeLenght;
    }

    public void StopGauge()
    {
        _gaugeSequence.Kill();
    }

    public void HideElevator()
    {
        // The barrier flattens in 0.1 s and is then deactivated, while the floor moves to world Z
        // 1.5 over 0.3 s at the same time.
        elevatorBarier.DOScaleY(0, 0.1f).Play().OnComplete(() =>
        {
            elevatorBarier.gameObject.SetActive(false);
        });

        elevatorFloor.DOMoveZ(1.5f, 0.3f).Play();
    }

    private void StopHaptics()
    {
        _haptics.Kill();
    }

    public void HideLaserAnimation()
    {
        GetComponent<Animator>().enabled = false;
        StopHaptics();
    }
}
