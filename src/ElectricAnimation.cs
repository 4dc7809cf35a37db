/*
 * Raises AnimationFinishedEvent when the animator calls SendAnimationFinishedEvent_ANIMATOR; the
 * empty default handler removes the need for a null check.
 */
using System;
using UnityEngine;

public class ElectricAnimation:MonoBehaviour
{
    public event Action AnimationFinishedEvent = () => { };

    public void SendAnimationFinishedEvent_ANIMATOR()
    {
        AnimationFinishedEvent();
    }
}
