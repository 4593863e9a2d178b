/*
 * Each frame, moves the camera toward a target by a fraction of the remaining offset, optionally
 * holding X or Y still. It clamps the result to the minPos–maxPos box and passes the final
 * position to the ShakeCamera on the same object.
 */
using UnityEngine;

[RequireComponent(typeof(ShakeCamera))]
public class FollowCamera : MonoBehaviour
{
    [SerializeField]
    Transform       target          = null;   //ターゲットの座標

    [SerializeField]
    bool            freezePositionY = false;  //Y軸を常に固定するか

    [SerializeField]
    bool            freezePositionX = false;  //X軸を常に固定するか

    [SerializeField]
    float           smooth          = 0.9f;   //カメラ移動の滑らかさ(0.9f)

    [SerializeField]
    Vector3         maxPos          = new Vector3(0f, 0f, 0f);

    [SerializeField]
    Vector3         minPos          = new Vector3(0f, 0f, 0f);

    ShakeCamera     shakeCamera     = null;

    private void Awake()
    {
        shakeCamera = GetComponent<ShakeCamera>();
    }

    // Update is called once per frame

    void Update ()
    {
        if( target == null )
            return;

        // With smooth 0.9 and an offset of 100, the step is 90 per second, scaled by
        // Time.deltaTime, so the camera eases in instead of snapping.
        Vector3 move = ( target.position - transform.position ) * smooth;

        if (freezePositionX)
        {
            move.x = 0f;
        }

        if (freezePositionY)
        {
            move.y = 0f;
        }

        transform.Translate (  move * Time.deltaTime);
        // Clamping expects minPos ≤ maxPos on each axis; with the default zero box, the camera is
        // pinned at x 0, y 0.
        transform.SetPosX(Mathf.Clamp(transform.position.x, minPos.x, maxPos.x));
        transform.SetPosY(Mathf.Clamp(transform.position.y, minPos.y, maxPos.y));
        shakeCamera.SetTargetPos(transform.position);
    }
}
