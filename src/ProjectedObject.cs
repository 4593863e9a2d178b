/*
 * Copies the polygon collider's local points once in Start into ColliderPoint entries numbered by
 * position at priority 0, then hands out that same list and a point-in-collider test for
 * ProjectCamera to clip against.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(PolygonCollider2D))]
public class ProjectedObject : MonoBehaviour
{

    PolygonCollider2D polygonCollider2D;

    List<ColliderPoint> colliderPoints = new List<ColliderPoint>();

    //オブジェクトの頂点をColliderPointで取得
    public List<ColliderPoint> GetColliderPoints()
    {
        return colliderPoints;
    }

    void Start()
    {
        polygonCollider2D = GetComponent<PolygonCollider2D>();

        for (int i = 0; i < polygonCollider2D.points.Length; i++)
        {
            var point = new ColliderPoint(i, polygonCollider2D.points[i], polygonCollider2D.transform, 0);

            colliderPoints.Add(point);
        }
    }

    //1点と当たっているか
    public bool OverlapPoint(Vector2 point)
    {
        return polygonCollider2D.OverlapPoint(point);
    }

}
