/*
 * Pushes a body along with the camera while it touches an object named ScreenObject and the
 * camera's ObjectMove reports upward motion. Trigger callbacks fill carryList, Update checks it
 * each frame, and ScreenMove turns the camera vector into a force. When this object is a child of
 * a PlayerControl, the player's body is pushed and its jump state is kept grounded.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;
public class ScreenObjectMove : MonoBehaviour {

    //キャラクターや一応動かしたいもの…引数に使う
    private List<Collider2D> carryList;//判定キープ
    //私と同じカメラ動作を持つカメラ
    private CameraMove cameraMove;
    //キャラクターの参照
    private Transform player;
    private JumpScript js;
    private Rigidbody2D rigid;
    //カメラの動きのベクトル
    private Vector3 velocity;
    private bool isDelete;
    private void Start(){
        carryList=new List<Collider2D>();
        cameraMove=GameObject.Find("VirtualCamera").GetComponent<CameraMove>();
        velocity=Vector3.zero;
        isDelete=false;
        rigid=this.GetComponent<Rigidbody2D>();
        // Without a PlayerControl parent, player stays null and only this object's own Rigidbody2D
        // is moved.
        if(transform.parent.GetComponent<PlayerControl>()==null){return;}
        player=this.transform.parent;
        rigid=player.GetComponent<Rigidbody2D>();
        js=player.GetComponent<PlayerControl>().GetJumpScript;
    }
    private void Update(){
        isDelete=false;
        if(!IsCarry()){
            velocity=Vector3.zero;
            return;
        }
        ScreenMove();
    }
    private void ScreenMove(){
        float rate=1.0f;//初めなんでやっけ
        // velocity builds up over carried frames. If CameraVector returns (0,-2,0) three frames
        // running, the applied force goes (0,2,0), (0,4,0), (0,6,0), until Update zeroes it once
        // carrying stops.
        velocity-=cameraMove.CameraVector()*rate;
        rigid.AddForce(velocity);
        if(this.player==null){return;}
        js.isGround.Value=true;
        js.SetIsJump(false);
    }
    public bool IsCarry(){
        return this.carryList.Count>0 && cameraMove.ObjectMove().y>0;
    }
    private void Add(Collider2D col){//一応引数はできる気がする
        if(carryList==null){return;}
        if(!carryList.Contains(col)){
            carryList.Add(col);
        }
    }
    private void Remove(Collider2D col){
        if(carryList==null){return;}
        if(carryList.Contains(col)){
            carryList.Remove(col);
        }
    }
    private void Clear(){
        // Update clears isDelete, so only the first stay callback after each Update empties the
        // list, and the later ones only add to it.
        if(isDelete){return;}//一応二回使わないように
        carryList.Clear();//一個前の奴が邪魔
        isDelete=true;
    }
    private void OnTriggerStay2D(Collider2D col){
        Clear();
        if(!col.transform.name.Contains("ScreenObject")){return;}
        Add(col);
    }
    // No stay callback comes once nothing touches it any more, so each contact that ends leaves the list.
    private void OnTriggerExit2D(Collider2D col){
        Remove(col);
    }
}
