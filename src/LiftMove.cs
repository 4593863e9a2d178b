/*
 * Stores a lift's move vector and flag, which other code sets through Move and Flag, and carries
 * objects resting on top of the lift. Collision callbacks rebuild a list of Balls, Blocks and
 * non-climbing Players whose position is not below the lift's. While the flag is false, Update
 * moves each listed object by only the downward part of the move vector.
 */
using System.Collections.Generic;
using UnityEngine;

public class LiftMove : MonoBehaviour
{
    private Vector3 move;
    private bool moveFlag;

    private List<GameObject> list;

    private bool delete;
    private void Start()
    {
        list = new List<GameObject>();
        delete = false;
    }

    private void Update()
    {
        // Resetting delete each frame makes the first OnCollisionStay2D after an Update clear the
        // list. The list therefore holds only objects reported since then.
        delete = false;
        //移動のフラグがtrueなら処理をしない
        if (moveFlag) return;

        //リスト内のゲームオブジェクトを移動ベクトルの分移動
        foreach (GameObject obj in list)
        {
            Vector3 mo = move;
            mo.x = 0.0f;
            // Only downward motion is passed on: a move of (3,-2,0) gives (0,-2,0), while (3,2,0)
            // gives zero.
            if (mo.y > 0)
            {
                mo.y = 0.0f;
            }
            obj.transform.position = obj.transform.position + mo;
        }
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        if (!delete)
        {
            delete = true;
            list.Clear();
        }
        //移動のフラグがtrueなら処理をしない
        if (moveFlag) return;

        if (list.Contains(collision.gameObject))
            list.Remove(collision.gameObject);


        Vector3 p = transform.position;
        // Objects whose position is below the lift's are skipped.
        if (p.y > collision.transform.position.y) return;


        if (!collision.transform.tag.Equals("Player")
            && !collision.transform.tag.Equals("Ball")
            && !collision.transform.tag.Equals("Block")) return;

        if (collision.transform.tag.Equals("Player"))
        {
            PlayerControl plCon = collision.gameObject.GetComponent<PlayerControl>();
            if (plCon.ladScript.isClimbLadder) return;
        }
        list.Add(collision.gameObject);

    }
    //移動開始の関数
    public void Move(bool flag, Vector3 move)
    {
        // A false flag reverses the direction: Move(false, (0,5,0)) stores (0,-5,0).
        this.move = (flag) ? move : -move;
    }
    //フラグ設定
    public void Flag(bool flag)
    {
        moveFlag = flag;
    }

    //移動ベクトルを返す
    public Vector3 Move()
    {
        return move;
    }
    //移動のフラグを返す
    public bool MoveFlag()
    {
        return moveFlag;
    }
}
