/*
 * Builds a circular PolygonCollider2D from the component's context menu, placing pointNum evenly
 * spaced points at radius around the local origin.
 */
using UnityEngine;

/// <summary>
/// ボールのコライダー作りたかったからかいた
/// </summary>
[ RequireComponent( typeof( PolygonCollider2D ) ) ]
public class BallColliderSet : MonoBehaviour {
	public float radius; //半径
	public int pointNum; //コライダーとなる点の数

	[ ContextMenu( "polygoncolliderを作成" ) ]
	void CreateCollider()
	{
		// With pointNum 8 the step is 45, so point i uses angle 45 * i.
		float angle = 360f / pointNum;

		var polygonCollider = GetComponent<PolygonCollider2D>();
		Vector2[] pointArray = new Vector2[pointNum];

		for ( int i = 0; i < pointNum; i++ )
		{
			pointArray[ i ] = Vector2Ex.AngleToVector( angle * i ) * radius; //角度計算
		}

		polygonCollider.points = pointArray; //コライダーに代入
	}
}
