/*
 * Carries objects along with the parent's LiftMove. Objects staying in this trigger are collected:
 * Balls, Blocks, and Players only while they climb a ladder. While the lift's move flag is false,
 * each collected object is shifted every frame by the lift's move vector.
 */
using System.Collections.Generic;
using UnityEngine;

class LiftLadders: MonoBehaviour
{
    private Vector3 move;
    private bool moveFlag;
    private LiftMove lift;

    private List<GameObject> list;

    private void Start()
    {
        
        lift = transform.parent.gameObject.GetComponent<LiftMove>();

        
        
        list = new List<GameObject>();
    }

    private void Update()
    {
        //移動ベクトルの取得と移動のフラグの取得
        move = lift.Move();
        moveFlag = lift.MoveFlag();

        //移動のフラグがtrueなら処理をしない
        if (moveFlag) return;

        //リスト内のゲームオブジェクトを移動ベクトルの分移動
        foreach(GameObject obj in list)
        {
            // The lift's vector is added as-is once per frame, not scaled by Time.deltaTime here.
            obj.transform.position = obj.transform.position + move;
        }

    }

    private void OnTriggerStay2D(Collider2D collider)
    {
        //移動のフラグがtrueなら処理をしない
        if (moveFlag) return;

        // Removing first and re-adding below keeps each object in the list at most once.
        if (list.Contains(collider.gameObject))
            list.Remove(collider.gameObject);
        if (!collider.transform.tag.Equals("Player") 
            && !collider.transform.tag.Equals("Ball")
            && !collider.transform.tag.Equals("Block")) return;

        if (collider.transform.tag.Equals("Player"))
        {
            PlayerControl plCon = collider.gameObject.GetComponent<PlayerControl>();
            // A player is carried here only while climbing, the opposite of LiftMove's rule.
            if (!plCon.ladScript.isClimbLadder) return;
        }
        list.Add(collider.gameObject);
    }

}
