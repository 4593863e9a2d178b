/*
 * Extension methods that read or change only the x and y parts of a Transform's position and
 * scale, or only its z rotation, keeping the other parts as they are. Each setter copies the
 * vector, edits one part and writes it back, because position, scale and angles come back as
 * struct copies.
 */
using UnityEngine;

//====================================================
//[共通]Transform拡張(TransformEx)
//概要:座標・角度・大きさを2Dで扱うための拡張メソッド
//====================================================

public static class TransformEx
{
    /// <summary>
    /// ワールド座標のxとy
    /// </summary>
    public static Vector2 GetPos2D(this Transform t)
    {
        // The implicit Vector3 to Vector2 conversion drops z.
        return t.position;
    }

    /// <summary>
    /// ワールド座標のxとyを変える(zはそのまま)
    /// </summary>
    public static void SetPos2D(this Transform t, Vector2 pos)
    {
        // z is read from the current position, so the object keeps its depth.
        t.position = new Vector3(pos.x, pos.y, t.position.z);
    }

    public static void SetPos2D(this Transform t, float x, float y)
    {
        t.position = new Vector3(x, y, t.position.z);
    }

    public static void SetPosX(this Transform t, float x)
    {
        Vector3 pos = t.position;
        pos.x = x;
        t.position = pos;
    }

    public static void SetPosY(this Transform t, float y)
    {
        Vector3 pos = t.position;
        pos.y = y;
        t.position = pos;
    }

    public static void SetLocalPosX(this Transform t, float x)
    {
        Vector3 pos = t.localPosition;
        pos.x = x;
        t.localPosition = pos;
    }

    public static void SetLocalPosY(this Transform t, float y)
    {
        Vector3 pos = t.localPosition;
        pos.y = y;
        t.localPosition = pos;
    }

    /// <summary>
    /// Z軸の角度(度)
    /// </summary>
    public static float GetAngleZ(this Transform t)
    {
        // Reads the world angle, in the range 0 to 360, while SetAngleZ writes the local one, so
        // the two can differ under a rotated parent.
        return t.eulerAngles.z;
    }

    /// <summary>
    /// 親から見たZ軸の角度(度)を変える
    /// </summary>
    public static void SetAngleZ(this Transform t, float angle)
    {
        // Only z of the local euler angles is changed, so the x and y rotation stay as they are.
        Vector3 euler = t.localEulerAngles;
        euler.z = angle;
        t.localEulerAngles = euler;
    }

    /// <summary>
    /// localScaleのxとyを同じ大きさにする
    /// </summary>
    public static void SetScale(this Transform t, float scale)
    {
        t.localScale = new Vector3(scale, scale, t.localScale.z);
    }

    public static void SetScale2D(this Transform t, Vector2 scale)
    {
        t.localScale = new Vector3(scale.x, scale.y, t.localScale.z);
    }

    /// <summary>
    /// 直下の子供(非アクティブも含む)を順番通りに
    /// </summary>
    public static GameObject[] GetChildrens(this Transform t)
    {
        // Sized from childCount and filled by sibling index, so inactive children are included and
        // the order matches the hierarchy.
        GameObject[] children = new GameObject[t.childCount];
        for (int i = 0; i < children.Length; i++)
        {
            children[i] = t.GetChild(i).gameObject;
        }
        return children;
    }
}
