/*
 * Rounds a value to the nearest multiple of a step, so 7.3 with step 2 gives 8.
 */
using UnityEngine;

//====================================================
//[共通]float拡張(FloatEx)
//概要:一番近い刻みの値に合わせる
//====================================================

public static class FloatEx
{
    /// <summary>
    /// stepの倍数のうち一番近いもの
    /// </summary>
    public static float Snap(this float value, float step)
    {
        return Mathf.Round(value / step) * step;
    }
}
