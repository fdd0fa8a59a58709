/*
 * Bit flags for tile flips and 90-degree rotation at bits 24 to 26.
 */
using UnityEngine;

    /// <summary>
    /// 瓦片属性
    /// </summary>
    [System.Flags]
    public enum tk2dTileFlags
    {
        None = 0,
        FlipX = 1 << 24,
        FlipY = 1 << 25,
        Rot90 = 1 << 26,
    }
