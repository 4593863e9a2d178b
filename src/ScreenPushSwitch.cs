/*
 * Every frame, checks whether the player or a projected block or ball overlaps this projected
 * switch copy, and if so presses the real switch through its flag.
 */
using System.Linq;
using UnityEngine;

//====================================================
//[ステージ]スクリーンに写ったスイッチ(ScreenPushSwitch)
//概要:写ったスイッチに乗ったら本物のスイッチに知らせる
//====================================================

public class ScreenPushSwitch : MonoBehaviour
{
    /// <summary>
    /// このコピーの元のスイッチ(ProjectCameraが毎フレーム入れる)
    /// </summary>
    public PushSwitch realSwith;

    LayerMask hitMask;

    void Awake()
    {
        // ProjectedObject is in the mask so projected blocks and balls can press the switch, not
        // just the player.
        hitMask = LayerMask.GetMask("Player", "ProjectedObject");
    }

    void Update()
    {
        //本物と同じ判定の箱を、コピーの大きさに合わせて
        Vector3 scale = transform.localScale;
        Vector2 offset = new Vector2(realSwith.offset.x * scale.x, realSwith.offset.y * scale.y);
        Vector2 size = new Vector2(realSwith.size.x * scale.x, realSwith.size.y * scale.y);

        bool hit = Physics2D.OverlapBoxAll(transform.GetPos2D() + offset, size, 0, hitMask)
                            .Any(col => col.tag == "Player" || col.tag == "Block" || col.tag == "Ball");
        if (hit)
        {
            // Set to true only; unlike ScreenGoal, there is no open-state check first.
            realSwith.screenSwitchOn = true;
        }
    }
}
