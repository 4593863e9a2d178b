/*
 * Collects every object tagged Ball or Block when the scene wakes and records where each one
 * starts. Each frame it asks the RuleManager on the same GameObject for the stage's top-left and
 * bottom-right corners. Any collected object that is outside that rectangle, or whose
 * EmbeddedReset reports it is embedded, has that EmbeddedReset's Reset called, unless it is being
 * held. Start positions are captured in Start, after Awake has filled the lists, and are matched
 * to objects by index, so each list and its positions must keep the same length and order.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UniRx;

//====================================================
// [シーン共通]ギミックルールマネージャー :GimmickRuleManager
//概要:ステージのギミック管理
//====================================================

public class GimmickRuleManager : MonoBehaviour
{
    private GameObject player;
	/// <summary>
	/// Stays an empty list, not null, when no Ball exists, so Start and ResetCheck simply loop zero
	/// times.
	/// </summary>
	List<GameObject> balls = new List<GameObject>();
    List<GameObject> blocks = new List<GameObject>();
    List<Vector3> ballStartPos = new List<Vector3>();
    List<Vector3> blockStartPos = new List<Vector3>();

    private void Awake()
    {
        // FindGameObjectWithTag gives null when nothing carries the tag, and in that case the
        // empty list from the field initializer is kept.
        if (GameObject.FindGameObjectWithTag("Ball") != null)
        {
		    balls = GameObject.FindGameObjectsWithTag("Ball").ToList();
        }
        if (GameObject.FindGameObjectWithTag("Block") != null)
        {
            blocks = GameObject.FindGameObjectsWithTag("Block").ToList();
        }
        player = GameObject.FindGameObjectWithTag("Player");
    }

    void Start()
    {
        //要素数分回す
        for (int i = 0; i < balls.Count; i++)
        {
            //ballStartPosにボールの初期位置を入れる
            ballStartPos.Add(balls[i].GetComponent<Transform>().position);
        }
        for (int i = 0; i < blocks.Count; i++)
        {
            //blockStartPosにブロックの初期位置を入れる
            blockStartPos.Add(blocks[i].GetComponent<Transform>().position);
        }
 


    }

    // Update is called once per frame
    void Update()
    {

        //ステージ内にいるか、リセットさせなければならないか
        ResetCheck(balls, ballStartPos);
        ResetCheck(blocks, blockStartPos);




    }

    /// <summary>
    /// Inside means LeftTop.x &lt;= x &lt;= RightBottom.x and RightBottom.y &lt;= y &lt;=
    /// LeftTop.y, with y growing upward. For example, with LeftTop (0, 100) and RightBottom (200,
    /// 0), a ball at (250, 50) or (50, -5) is reset, but one at (50, 50) is reset only if it is
    /// embedded.
    /// </summary>
    void ResetCheck(List<GameObject> list, List<Vector3> startpos)
    {
        //もし配列の要素数が0だったら、リターンする
        if (list.Count == 0)
        {
            return;
        }

       //ステージ左上を格納する
       Vector2 LeftTop = this.GetComponent<RuleManager>().LeftTop();

        //ステージ右下を格納する
        Vector2 RightBottom = this.GetComponent<RuleManager>().RightBottom();

        //要素数分回す
        for (int i = 0; i < list.Count; i++)
        {
            //座標を格納する
            Vector3 pos = list[i].GetComponent<Transform>().position;
            // Each tracked object needs one somewhere in its hierarchy, because its State is read
            // without a null check on the next line.
            EmbeddedReset embeddedReset = list[i].GetComponentInChildren<EmbeddedReset>();

            // A held object is never reset; the rest of the list is still checked.
            if (embeddedReset.State == GimmickState.holding)
            {
                continue;
            }

            //もし、ステージ左上より低く、左に、ステージ右下より　高く、右にいたら、リセットする
            if ( pos.x < LeftTop.x || pos.x > RightBottom.x || pos.y < RightBottom.y || pos.y > LeftTop.y || embeddedReset.isEmbedded.Value)
            {
                // startpos[i] is the position recorded for this same index in Start.
                Reset(list[i], embeddedReset, startpos[i]);
            }

        }


    }

   
    private void Reset(GameObject obj, EmbeddedReset embeddedReset, Vector3 resetPos)
    {
        //gimmickStateをNormalに戻す
        embeddedReset.Reset();
    }

    /// <summary>
    /// When flag is true, the gimmick's PolygonCollider2D and its first child's collider ignore the
    /// player. The gimmick's last child is activated or deactivated by the same flag, with its
    /// colliders and effectors enabled or disabled to match. The loop pairs the i-th Collider2D
    /// with the i-th Effector2D, so that child needs at least as many effectors as colliders.
    /// </summary>
    private void PlayGimmickCollider(GameObject gimmick, bool flag)
	{
		Physics2D.IgnoreCollision(gimmick.GetComponent<PolygonCollider2D>(), player.GetComponent<PolygonCollider2D>(), flag);
		Physics2D.IgnoreCollision(gimmick.transform.GetChild(0).GetComponent<Collider2D>(), player.GetComponent<PolygonCollider2D>(), flag);
		var onBlock = gimmick.transform.GetChild(gimmick.transform.childCount - 1).gameObject;
		onBlock.gameObject.SetActive(flag);
		for (int i = 0; i < onBlock.GetComponents<Collider2D>().Length; i++)
		{
			onBlock.GetComponents<Collider2D>()[i].enabled = flag;
			onBlock.GetComponents<Effector2D>()[i].enabled = flag;
		}
	}
}
