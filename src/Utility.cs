/*
 * Geometry helpers: the intersection of two lines or segments by the cross-product method, and
 * ordering points by distance.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//====================================================
//[共通]便利関数(Utility)
//概要:線分の交差判定と距離での並び替え
//====================================================

public static class Utility
{
    /// <summary>
    /// p1-p2とp3-p4が交わるかどうかと交点
    /// (isSegmentがfalseなら直線として判定する)
    /// </summary>
    public static bool LineIntersects(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, out Vector2 intersection, bool isSegment)
    {
        intersection = Vector2.zero;

        Vector2 a = p2 - p1;
        Vector2 b = p4 - p3;
        // Zero when the lines are parallel or one has no length; overlapping collinear segments
        // also return false.
        float d = Vector2Ex.Cross(a, b);
        //平行
        if (d == 0)
        {
            return false;
        }

        Vector2 c = p3 - p1;
        float u = Vector2Ex.Cross(c, b) / d;
        float v = Vector2Ex.Cross(c, a) / d;
        if (isSegment && (u < 0 || u > 1 || v < 0 || v > 1))
        {
            return false;
        }

        // u is the fraction along p1 to p2: for (0,0)-(2,2) and (0,2)-(2,0), d is 8, u and v are
        // 0.5, and the result is (1,1).
        intersection = p1 + a * u;
        return true;
    }

    /// <summary>
    /// originに近い順
    /// </summary>
    public static List<Vector2> SortDistance(Vector2 origin, List<Vector2> points)
    {
        // OrderBy is stable, so equal distances keep their input order, and a new list is
        // returned.
        return points.OrderBy(p => Vector2.Distance(origin, p)).ToList();
    }
}
