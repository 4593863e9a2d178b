/*
 * Plain data holder pairing a point's index and position with a parent Transform and a priority
 * that defaults to zero.
 */
using UnityEngine;

public class ColliderPoint
{
	public int index = 0;
	public float priority = 0;
	public Vector2 pos = Vector2.zero;
	public Transform parentTransform = null;

	public ColliderPoint( int index, Vector2 pos, Transform transform, float priority = 0 )
	{
		this.index = index;
		this.pos = pos;
		this.parentTransform = transform;
		this.priority = priority;
	}
}
