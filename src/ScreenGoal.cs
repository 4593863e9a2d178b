/*
 * Checks each frame whether the player overlaps this projected goal copy while the real goal is
 * open, and if so raises the real goal's flag.
 */
using System.Linq;
using UnityEngine;

//====================================================
//[ステージ]スクリーンに写ったゴール(ScreenGoal)
//概要:写ったゴールにプレイヤーが触れたら本物のゴールに知らせる
//====================================================

public class ScreenGoal : MonoBehaviour
{
    /// <summary>
    /// このコピーの元のゴール(ProjectCameraが毎フレーム入れる)
    /// </summary>
    public Goal realGoal;

    LayerMask hitMask;

    void Awake()
    {
        hitMask = LayerMask.GetMask("Player");
    }

    void Update()
    {
        //ゴールが開いていないときは何もしない
        if (!realGoal.IsSwitchOn())
        {
            return;
        }

        //本物と同じ判定の箱を、コピーの大きさに合わせて
        Vector3 scale = transform.localScale;
        // The real goal's box is scaled by this copy's scale, so an offset of (0,1) at scale (2,2)
        // becomes (0,2).
        Vector2 offset = new Vector2(realGoal.offset.x * scale.x, realGoal.offset.y * scale.y);
        Vector2 size = new Vector2(realGoal.size.x * scale.x, realGoal.size.y * scale.y);

        bool hit = Physics2D.OverlapBoxAll(transform.GetPos2D() + offset, size, 0, hitMask)
                            .Any(col => col.tag == "Player");
        if (hit)
        {
            // This only ever sets the flag to true.
            realGoal.screenGoalOn = true;
        }
    }
}
