/*
 * Plain holder pairing a DOTween Tween with a GameObject; it has no behavior.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class DamageInfo
{
    public Tween Tween;
    public GameObject Object;
}
