/*
 * In the editor only, keeps a lift's sprite 40 high with its width passed through Snap(40), fits
 * the polygon collider to a rectangle hanging right and down from the pivot, and, when a parent
 * has SetMove, stretches the sibling "LiftLine" sprite from the lift's center to the sibling
 * "EndPos".
 */
using UnityEngine;

[RequireComponent(typeof(PolygonCollider2D))]
[RequireComponent(typeof(SpriteRenderer))]
[ExecuteInEditMode]
public class LiftSetCollider : MonoBehaviour
{
    void Update()
    {
        if (Application.isPlaying)
        {
            return;
        }

        var sprite = GetComponent<SpriteRenderer>();
        var collider = GetComponent<PolygonCollider2D>();

        sprite.size = new Vector2(sprite.size.x.Snap(40), 40);

        collider.points = new Vector2[]
        {
            Vector2.zero,
            new Vector2(sprite.size.x, 0),
            new Vector2(sprite.size.x, -40),
            new Vector2(0, -40),
        };

        SetLiftLine();
    }

    void SetLiftLine()
    {
        var setMove = GetComponentInParent<SetMove>();

        if (setMove == null)
        {
            return;
        }

        var liftLine = transform.parent.Find(@"LiftLine");

        if (liftLine == null)
        {
            Debug.Log(@"liftLineが見つかりません");
            return;
        }

        var liftLineSprite = liftLine.GetComponent<SpriteRenderer>();

        if (liftLineSprite == null)
        {
            return;
        }

        var endPos = transform.parent.Find(@"EndPos");

        if (endPos == null)
        {
            return;
        }

        var sprite = GetComponent<SpriteRenderer>();

        // Half the width to the right and half the height down gives the rectangle's center, so a
        // width of 120 gives an offset of (60, -20).
        var diff = new Vector2(sprite.size.x, -sprite.size.y) / 2;

        var startPos = transform.GetPos2D() + diff;
        var endPosPosition = (Vector2)endPos.position;

        var distance = endPosPosition - startPos;
        var magnitude = distance.magnitude;

        var angle = Vector2Ex.ToAngle(startPos, endPosPosition);

        liftLine.SetAngleZ(angle);
        // The line sits at the midpoint and is 40 longer than the gap, so it reaches 20 past each
        // end.
        liftLine.SetPos2D(startPos + distance.normalized * magnitude/2);
        liftLineSprite.size = new Vector2(magnitude + 40, 40);
    }
}
