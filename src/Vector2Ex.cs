/*
 * Small vector helpers: conversions between angles in degrees and directions, a 2D cross product,
 * and a per-axis approximate equality.
 */
using UnityEngine;

//====================================================
//[共通]Vector2の計算(Vector2Ex)
//概要:角度とベクトルの変換、外積、誤差付きの比較
//====================================================

public static class Vector2Ex
{
    /// <summary>
    /// 角度(度)から向き(cos, sin)
    /// </summary>
    public static Vector2 AngleToVector(float angle)
    {
        float rad = angle * Mathf.PI / 180f;
        return new Vector2(Mathf.Cos(rad), Mathf.Sin(rad));
    }

    /// <summary>
    /// fromからtoへの向きの角度(度)
    /// </summary>
    public static float ToAngle(Vector2 from, Vector2 to)
    {
        Vector2 dir = to - from;
        // Atan2 gives -180 to 180; equal points give 0.
        return Mathf.Atan2(dir.y, dir.x) * 180f / Mathf.PI;
    }

    /// <summary>
    /// 外積(符号で回りの向きがわかる)
    /// ProjectCameraは反時計回りのポリゴンで負になる向きを使う(b×a)
    /// </summary>
    public static float Cross(Vector2 a, Vector2 b)
    {
        // The sign is reversed from the usual x·y − y·x form: a=(1,0) and b=(0,1) give -1.
        return a.y * b.x - a.x * b.y;
    }

    /// <summary>
    /// xとyのそれぞれの差がtolerance以内なら同じ
    /// </summary>
    public static bool ToleranceEquals(Vector2 a, Vector2 b, float tolerance)
    {
        // A square tolerance per axis, not a distance, with the bounds included.
        return Mathf.Abs(a.x - b.x) <= tolerance && Mathf.Abs(a.y - b.y) <= tolerance;
    }
}
