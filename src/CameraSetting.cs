using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A preset of the shop camera: how far and from where it looks at its target.
/// </summary>
[Serializable]
public class CameraSetting
{
    public Vector3 PositionOffset;
    public Vector3 RotationOffset;
    public float Offset = 10f;
    public float DurationOffset = 0.5f;
    public Ease Ease = Ease.OutQuad;
}
