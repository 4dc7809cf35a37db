/*
 * Places the dust effect at a given height, starts its particle system, and fades the Glow child
 * to half alpha in 0.2 s. The glow then holds for 1 s and fades out over 0.23 s.
 */
using UnityEngine;
using DG.Tweening;

public class LaserDustAnimation : MonoBehaviour {

    public const float DustShift = -0.5f;

    private SpriteRenderer _glow;

    public void Play(float positionY)
    {
        _glow = transform.Find("Glow").GetComponent<SpriteRenderer>();
        // The Y coordinate is shifted by DustShift; X is always 0.
        transform.position = new Vector3(0, positionY + DustShift, transform.position.z);
        transform.GetComponent<ParticleSystem>().Play();
        Sequence seq = DOTween.Sequence();
        seq.Append(_glow.DOFade(0.5f, 0.2f));
        // The empty delayed call ignores time scale and acts only as the 1 s hold between the two
        // fades.
        seq.Append(DOVirtual.DelayedCall(1f, () => { }, true));
        seq.Append(_glow.DOFade(0f, 0.23f));
        seq.Play();
    }
}
