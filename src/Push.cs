/*
 * Lets the player grab and move objects tagged Ball or Block. While this trigger overlaps such an
 * object and the Hold key is down, the object's Rigidbody2D gets mass 100, no gravity and the
 * player's horizontal velocity. Otherwise its cached mass and gravity are put back. Update keeps
 * the trigger box on the sprite's facing side, drives the animator's hold, push, pull and walk
 * flags from the last velocity given to the object, and emits a ground particle.
 * GetRigidParameters must cache a body before SetRigid or OnTriggerExit2D use ballridi.
 */
using UnityEngine;

public class Push : MonoBehaviour
{
    public bool isHold { get; private set; }       //trueで Holdする trigger にplayerlayer 
    public Animator anim;
    public SpriteRenderer spr;
    Rigidbody2D ballridi;

    Transform GridTransform;
    public ParticleSystem carryObjectGroundParticle;
    float particleCount;

    Vector2 velocity;
    float speed;
    float holdspeed;
    float holdMass;
    float mass;
    float holdGrav;
    float grav;
    bool isResert;

    public bool isUIDisplay;

    private void Awake()
    {
        if (GameObject.Find("Grid") != null)
        {
            GridTransform = GameObject.Find("Grid").GetComponent<Transform>();
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Both speeds are read once from the parent PlayerControl. The trigger callbacks then
        // write one or the other back into its moveSpeed.
        speed = transform.parent.GetComponent<PlayerControl>().moveSpeed;
        holdspeed = transform.parent.GetComponent<PlayerControl>().holdSpeed;
        ballridi = null;
        isHold = false;
        isResert = false;
        isUIDisplay = false;
    }

    void Update()
    {
        // The box is offset 30 units left while the sprite is flipped and sits at 0 otherwise.
        transform.GetComponent<BoxCollider2D>().offset = new Vector2(spr.flipX == false ? 0 : -30, 0);
        Animation();
        CreateParticle();
    }

    #region アニメーション
    /// <summary>
    /// アニメーションを操作するときに使う
    /// </summary>
    void Animation()
    {
        //テスト用カメラフラグ
        bool cameraflag = !InputManager.instance.GetKey(Code.Camera);

        // While the Camera key is held, the hold, push and pull flags are all forced false.
        anim.SetBool("isHold", isHold ? cameraflag : false);

        Vector2 veloc = velocity;
        // Push means the object's velocity points the same way as a right-facing sprite when
        // unflipped, or a left-facing one when flipped. Pull is the reverse. With flipX false, x
        // velocity 3 sets isPush and -3 sets isPull, while 0 sets neither.
        if (spr.flipX == true && veloc.x < 0 ||
            spr.flipX == false && veloc.x > 0)
        {
            anim.SetBool("isPush", cameraflag);
        }
        else
        {
            anim.SetBool("isPush", false);
        }

        if (spr.flipX == true && veloc.x > 0 ||
            spr.flipX == false && veloc.x < 0)
        {
            anim.SetBool("isPull", cameraflag);
        }
        else
        {
            anim.SetBool("isPull", false);
        }

        // While holding, walking follows whether the object moves sideways, and jump and speed are
        // cleared so the hold animation wins.
        if (anim.GetBool("isHold") == true)
        {
            anim.SetBool("isWalk", veloc.x != 0);
        }
        if (anim.GetBool("isHold") == true)
        {
            anim.SetBool("isJump", false);
            anim.SetFloat("speed", 0);
        }
    }

    //疾走エフェクト
    void CreateParticle()
    {
        // A particle is emitted every frame whenever the system is assigned, whether or not
        // anything is held.
        if (carryObjectGroundParticle != null)
        {
            carryObjectGroundParticle.Emit(1);
        }
    }
    #endregion

    #region 押し続ける
    void OnTriggerStay2D(Collider2D col)
    {
        // Objects on layer 0 are ignored, as is everything while the parent is climbing a ladder.
        if (col.gameObject.layer == 0 || transform.parent.GetComponent<LaddersScript>().isClimbLadder == true)
        {
            return;
        }
        if (col.transform.tag == "Ball" || col.transform.tag == "Block")
        {
            // Objects with no children or more than five are skipped, both here and on exit.
            if (col.transform.childCount == 0 || col.transform.childCount > 5)
            {
                return;
            }

            GetRigidParameters(col.transform.GetComponent<Rigidbody2D>());

            // isHold is worked out again each frame. It ends up true only while Jump is not held
            // and Hold is held.
            isHold = false;
            if (InputManager.instance.GetKey(Code.Jump) == false)
            {
                if (InputManager.instance.GetKey(Code.Hold))
                {
                    isHold = true;
                }
                else if (InputManager.instance.GetKeyUp(Code.Hold))
                {
                    if (isHold)
                    {
                        isHold = false;
                    }
                }
            }

            transform.parent.GetComponent<PlayerControl>().moveSpeed = isHold == true ? holdspeed : speed;

            // isUIDisplay stays true while a qualifying object overlaps and is cleared only on
            // exit. TutorialUI and UIAnimation read it to show their hold hints.
            isUIDisplay = true;

            //床に乗っているとき
            if (!isHold || col.transform.GetComponentInChildren<FloorCheck>().isFloat)
            {
                // In this branch the cached mass and gravity are restored. The velocity keeps only
                // its y part unless the FloorCheck reports isFloat, in which case the body's full
                // velocity is kept. In the hold branch, the object is first placed 35 units to the
                // player's side and then given the hold values.
                isResert = false;
                //床に乗っているときは床の動きに影響を受ける　乗っていないときはプレイヤーの動きに影響を受ける
                SetRigid(mass, grav, col.transform.GetComponentInChildren<FloorCheck>().isFloat == false ? new Vector2(0, ballridi.velocity.y) : ballridi.velocity, 0);
            }
            else
            {
                //ギミックをHoldした時の一つ前の状態にしておく
                setGimmickPos(col.transform);
                //ギミックをHold
                SetRigid(holdMass, holdGrav, new Vector2(transform.parent.GetComponent<PlayerControl>().velocity.x, 0), (-transform.parent.GetComponent<PlayerControl>().velocity.x * 5) / 2);
            }
        }
    }
    #endregion

    #region 押し続けたものから離れる
    void OnTriggerExit2D(Collider2D col)
    {
        // Exit uses the same filter as entry, a Ball or Block off layer 0 with one to five
        // children. It resets speed, hold state, UI flag and animator flags.
        if ((col.transform.tag == "Ball" && col.gameObject.layer != 0) || (col.transform.tag == "Block" && col.gameObject.layer != 0))
        {
            if (col.transform.childCount == 0 || col.transform.childCount > 5)
            {
                return;
            }
            transform.parent.GetComponent<PlayerControl>().moveSpeed = speed;
            // Only the body last grabbed has its stored mass and gravity to get back.
            if (col.GetComponent<Rigidbody2D>() == ballridi)
            {
                SetRigid(mass, grav, new Vector2(0, ballridi.velocity.y), 0);
            }
            isHold = false;
            isResert = false;
            isUIDisplay = false;
            anim.SetBool("isPull", false);
            anim.SetBool("isPush", false);
            anim.SetBool("isHold", false);
        }
    }
    #endregion
    #region 動く物体にあるパラメータを設定
    /// <summary>
    /// 当たったオブジェクトにあるパラメータを取得する
    /// </summary>
    /// <param name="col"></param>
    void GetRigidParameters(Rigidbody2D col)
    {
        // Returning early for the cached body matters. While it is held its mass is 100, and
        // re-reading it would overwrite the stored original mass and gravity with the hold values.
        if (col == ballridi)
        {
            return;
        }
        ballridi = col.transform.GetComponent<Rigidbody2D>();
        mass = ballridi.mass;
        // The hold values are fixed whatever the body: mass 100 and gravity scale 0.
        holdMass = 100;
        grav = ballridi.gravityScale;
        holdGrav = 0;
    }
    /// <summary>
    /// ボールのパラメータを設定
    /// </summary>
    /// <param name="setmass">重さを変化させる</param>
    /// <param name="setgrivate">重力の影響を受けるかどうか</param>
    /// <param name="vel">速度を変更させる</param>
    void SetRigid(float setmass, float setgrivate, Vector2 vel, float angular)
    {
        //0の時はPlayerをHoldしていないとき　0以外はPlayerをHoldしている時なので
        //子供機能にしておく おしていない時はグリッドの子にしておく
        if (setmass == 0)
        {
            // Only a mass of exactly 0 puts the object under the player; any other mass puts it
            // under the Grid object, or at the root in a scene without one.
            ballridi.transform.parent = transform.parent;
        }
        else
        {
            ballridi.transform.parent = GridTransform;
        }
        //ホールドしている時は最も大きくしておく

        ballridi.mass = setmass;

        ballridi.gravityScale = setgrivate;

        // The velocity field keeps the last velocity set here, and Animation reads it for the
        // push, pull and walk flags.
        velocity = vel;
        ballridi.velocity = velocity;

        // Only Ball bodies take the angular value. In the hold branch it is -vx*5/2, so a player
        // moving at x velocity 4 spins the ball at -10.
        if (ballridi.tag == "Ball")
        {
            ballridi.angularVelocity = angular;
        }
    }

    /// <summary>
    /// ギミックのポジションを一つ前に戻す
    /// </summary>
    void setGimmickPos(Transform tran)
    {
        if (isResert)
        {
            return;
        }
        Vector2 pos = tran.position;
        // The object's local x is set to the parent's x plus 35 if it lies to the right, or minus
        // 35 otherwise. This happens once per grab, since isResert is cleared whenever hold is
        // released or the object leaves.
        if (pos.x - transform.parent.position.x > 0)
        {
            tran.SetLocalPosX(transform.parent.position.x + 35);
        }
        else
        {
            tran.SetLocalPosX(transform.parent.position.x - 35);
        }
        isResert = true;
    }
    #endregion
}
