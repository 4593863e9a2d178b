/*
 * Decides whether the parent player is standing on ground by testing a box below the parent each
 * frame, and publishes the result through reactive properties. Update writes the first overlapping
 * collider's tag into hitName; when nothing overlaps, it moves the last tag into exitHitName
 * instead. The hitName handler sets isGround to true for floor-like tags, and the exitHitName
 * handler sets it to false. When isGround turns true, the sprite is squashed through
 * dynamicScaler, landing smoke is spawned and ladder climbing ends. The parent is expected to
 * carry LaddersScript, PlayerControl and OneWayWallCollision.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class JumpScript : MonoBehaviour
{
    public bool                         isJump = false;

    public float                        set = 0.1f;//判定の横幅

    private Rigidbody2D                 rigid;                          // 物理コンポーネント

    public BoolReactiveProperty         isGround = new BoolReactiveProperty();    // 接地フラグ

    private float                       count = 0;                      // テスト制作用、地面にいるカウントを計測する変数

    public DynamicScaler                dynamicScaler = null;
    
    //当たった時の値を通知
    private StringReactiveProperty      hitName = new StringReactiveProperty(string.Empty);
    private StringReactiveProperty      exitHitName = new StringReactiveProperty(string.Empty);

    public bool                         isOneWayWall = false;
    public GameObject                   groundSmokeParticle = null;

    public float hitCount=0;

    ScreenObjectMove scrObjMov = null;
    // Use this for initialization
    void Start()
    {
        // 初期化
        isJump = false; // ジャンプ中ではない
        
        rigid = GetComponentInParent<Rigidbody2D>();

        isSlope = false;                            // 坂にいない
        SetFriction(0.0f);
        
        count = 0.0f;

        scrObjMov = GetComponent<ScreenObjectMove>();

        // Skip(2) drops the false emitted on subscribe and the first change after it, so the first
        // landing at stage start gives no squash or smoke. After that, ReactiveProperty only fires
        // on a real change of value.
        isGround.Skip(2).Subscribe( b => {
            if (scrObjMov == null || !scrObjMov.IsCarry())
            {
                if (b)
                {
                    dynamicScaler.ChangeScaleX(1.4f);
                    dynamicScaler.ChangeScaleY(0.6f);
                    Vector3 pos = transform.parent.position;
                    pos.y -= 40;
                    Instantiate(groundSmokeParticle, pos, Quaternion.identity);
                    // Landing ends any ladder climb and turns the parent's one-way wall collision
                    // off.
                    transform.parent.GetComponent<LaddersScript>().isClimbLadder = false;
                    if (!transform.parent.GetComponent<LaddersScript>().isClimbLadder)
                    {
                        transform.parent.GetComponent<OneWayWallCollision>().SetCollision(false);
                    }

                }
            }
        }).AddTo(gameObject);

        hitName.Where(name => name != string.Empty).Subscribe(name =>
        {
            if(name=="Floor" || name=="Ball" || name=="Slope" || name=="Block" || name=="OneWayWall")
            {
                // A floor tag grounds the player only while it is not rising or is on a ladder.
                // Passing upward through a floor leaves isGround unchanged.
                if (transform.parent.GetComponent<PlayerControl>().velocity.y <= 0 && !transform.parent.GetComponent<LaddersScript>().isClimbLadder)
                {
                    isJump = false;
                    if (name == "OneWayWall")
                        isOneWayWall = true;
                    isGround.Value = true;
                }
                else if (transform.parent.GetComponent<LaddersScript>().isClimbLadder)
                {
                    isJump = false;
                    if (name == "OneWayWall")
                        isOneWayWall = true;
                    isGround.Value = true;
                }
            }
        }).AddTo(gameObject);

        //当たり終わった時に呼ばれる
        exitHitName.Where(name => name != string.Empty).Subscribe(name => {
            if (name == "OneWayWall")
                isOneWayWall = false;
            isGround.Value = false;
        }).AddTo(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 pos = Vector3.zero;
        Vector2 size = Vector2.zero;
        // Off the ladder, the probe is 32×10 centered 36 below the parent; on the ladder, it is a
        // thinner 32×2 strip centered 40 below.
        if (!transform.parent.GetComponent<LaddersScript>().isClimbLadder)
        {
            pos = transform.parent.position;
            pos.y -= 36;
            size = new Vector2(32, 10);
        }
        else
        {
            pos = transform.parent.position;
            pos.y -= 40;
            size = new Vector2(32, 2);
        }
	     //地面にいる判定
        List<Collider2D> cols =
        (Physics2D.OverlapBoxAll(pos, size, 0.0f)
             .Where(h => !(h.tag == "Player" && h.GetComponent<ProjectedObject>() != null))
             .Where(h => h.name != "check" && h.tag!="Camera" && h.tag!="Ladders" && h.tag!="Switch"&&h.tag!="Goal")).ToList();

        // hitCount is the number of colliders left after the tag and name filters.
        hitCount = cols.Count;
        //あたったタグを格納
        var col = cols.FirstOrDefault();
        // 　地面が設定されていたら、接地判定をおこなう(当たったタグが設定するレイヤーかどうか確認する)
        if (col != null)
        {
            hitName.Value = col.tag;
            // Clearing exitHitName here lets the same tag fire the leave handler again the next
            // time contact is lost, because the properties only notify on change.
            exitHitName.Value = string.Empty;
        }
        else
        {
            // The leave handler fires once: on the next empty frame, hitName is already empty, so
            // exitHitName becomes empty and is filtered out.
            exitHitName.Value = hitName.Value;
            hitName.Value = string.Empty;
            
        }
        
    }

    // ジャンプ中かを返す
    public bool IsJump()
    {
        return isJump;
    }

    // ジャンプしているかセットする
    public void SetIsJump(bool isJump)
    {
        this.isJump = isJump;
    }

    // Rigidbody2Dの摩擦を設定する
    void SetFriction(float friction)
    {
        // This edits the shared material asset, so the friction change applies to every body using
        // it.
        var material = rigid.sharedMaterial;
        material.friction = friction;
        rigid.sharedMaterial = material;
    }

    public bool isSlope { get; private set; }
}
