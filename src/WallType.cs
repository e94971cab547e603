/*
 * Serializable kinds of wall piece; None is zero, the default.
 */
using System;

[Serializable]
public enum WallType
{
    None,
    Side,
    Corner,
    FrontConnection,
    RearConnection,
    TurretBase
}
