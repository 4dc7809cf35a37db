/*
 * Re-raises its ElectricAnimation's finished event as its own. The subscription is made in Awake,
 * so electricAnimation must be assigned in the Inspector before then.
 */
using System;
using UnityEngine;

public class ElectricPanel:MonoBehaviour
{
    #region Inspector

    public ElectricAnimation electricAnimation;

    #endregion
    
    public event Action AnimationFinishedEvent = () => { };

    private void Awake()
    {
        electricAnimation.AnimationFinishedEvent += OnElectricAnimationFinished;
    }

    private void OnElectricAnimationFinished()
    {
        AnimationFinishedEvent();
    }
}
