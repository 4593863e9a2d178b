/*
 * Drives a 2D player character each frame by reading input through InputManager, building a
 * velocity vector, applying its own gravity and writing the result to the Rigidbody2D. Update runs
 * the entrance and exit handling first (StartProduction, then InOut, then ClearMotion). In normal
 * play it then runs the control path (ActionControl, then ControlCamera, Animation and Control,
 * which calls Move, Jump, Hit and Ladders); in production mode it runs only gravity and animation.
 * State is shared with other components: JumpScript holds the ground and jump flags, LaddersScript
 * holds ladder flags that this class changes through two reactive name properties, and
 * EmbeddedReset's isEmbedded triggers Dead. A RuleManager and a PauseScene are optional and are
 * looked up by object name in Awake. In result mode a separate mask Animator and SpriteRenderer
 * mirror the animation, so SetMaskSprite and SetMaskAnim must be called before isResult is used.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;
using UnityEngine.SceneManagement;

/// <summary>
/// Awake fetches the Rigidbody2D and every frame writes velocity back to it, so the body has to
/// exist.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class PlayerControl : MonoBehaviour
{
    //ジャンプスクリプトの取得
    private JumpScript jumpScript;
    //リジットボディの取得
    private Rigidbody2D rigid;
    //移動速度
    [SerializeField, Header("移動速度")] public float moveSpeed = 200f;
    // 持ち運び時の移動速度
    [SerializeField, Header("持ち移動速度")] public float holdSpeed = 60f;
    //速度
    [HideInInspector] public Vector2 velocity;
    //ジャンプパワー
    [HideInInspector, Header("ジャンプパワー")]
    public float jumppower = 450;
    //重力
    [HideInInspector, Header("重力")] private float gravity = 10f;
    //ジャンプの頂点の高さ
    [SerializeField, Header("ジャンプの高さ(px)")] private float jumpHeight = 40f;
    //ジャンプの頂点に到達するまで時間
    [SerializeField, Header("ジャンプの頂点到達時間")] float timeToJumpApex = 0.4f;
    //持つ時の投げる威力
    [HideInInspector, Header("持つ時の投げる威力")] public float throwPower = 100f;
    //投げる角度
    [HideInInspector, Header("投げる角度"), Range(0f, 90f)] public float throwAngle = 45f;
    //プレイヤーの移行かどうか
    [HideInInspector] public bool isPlayerControl;
    //アニメーターの取得
    private Animator anm;
    /// <summary>プレイヤーの状態</summary>
    public enum PlayerState
    {
        ControlPlayer,      //自身を操作している
        ControlCamera,      //カメラを操作している
    };
    /// <summary>
    /// The Start subscription copies this value into isPlayerControl. ControlCamera is the only
    /// method shown that changes it.
    /// </summary>
    public ReactiveProperty<PlayerState> state = new ReactiveProperty<PlayerState>(PlayerState.ControlPlayer);
    [SerializeField] private float blockMoveSpeed = 1000f;
    //リセットの取得
    private RuleManager reset;
    private PauseScene pause;

    //梯子スクリプトの取得
    [HideInInspector] public LaddersScript ladScript;

    /// <summary>衝突処理のステート</summary>
    private enum HitState
    {
        Normal,         //通常処理
        ExitHit,        //障害物から離れた
    };
    //衝突した障害物の名前
    private StringReactiveProperty hitName = new StringReactiveProperty(string.Empty);
    /// <summary>
    /// Receives the previous hitName when the ladder overlap ends. A non-empty value runs the
    /// ladder reset in ExitHitName. ReactiveProperty only notifies when the value changes, so the
    /// reset runs once per departure and not every frame.
    /// </summary>
    private StringReactiveProperty exitHitName = new StringReactiveProperty(string.Empty);
    //リザルトに行くゴールスクリプト
    private Vector3 goalPos;
    //スプライト
    private SpriteRenderer spr;
    //押し出しスクリプト
    private EmbeddedReset embed;
    //引き延び処理
    private DynamicScaler dynamicScaler;
    //死ぬパーティクル
    public GameObject deadParticle;

    //制作風にするかどうか
    public bool isProduction;
    public bool isResult;
    public GameObject maskPlayer;
    private Animator maskAnimator;
    private SpriteRenderer maskSprite;

    /// <summary>
    /// Must be set before isResult is true, because ResultAnimChange writes to this sprite.
    /// </summary>
    public void SetMaskSprite(SpriteRenderer sprite)
    {
        this.maskSprite = sprite;
    }

    /// <summary>
    /// Must be set before isResult is true, because AnimIsin, ResultAnimFall and ResultAnimChange
    /// read and write this animator.
    /// </summary>
    public void SetMaskAnim(Animator anim)
    {
        this.maskAnimator = anim;
    }


    private void Awake()
    {
        //アタッチしているスクリプトの取得
        this.jumpScript = GetComponentInChildren<JumpScript>();
        this.rigid = GetComponent<Rigidbody2D>();
        isPlayerControl = true;

        //ジャンプのはじきパワーと重力を計算
        this.gravity = (2 * jumpHeight) / Mathf.Pow(timeToJumpApex, 2);
        this.jumppower = Mathf.Abs(this.gravity) * timeToJumpApex;
        //Embeded取得
        embed = GetComponentInChildren<EmbeddedReset>();

        dynamicScaler = GetComponent<DynamicScaler>();

        anm = GetComponentInChildren<Animator>();
        spr = GetComponentInChildren<SpriteRenderer>();

        // The sprite starts fully transparent; StartProduction makes it opaque once the entrance
        // clip is 30% through.
        spr.color = new Color(0, 0, 0, 0);     

        //リセットが存在するなら取得
        if(GameObject.Find("ResetArea") != null)
        {
            GameObject ruleManager = GameObject.Find("ResetArea");
            this.reset = ruleManager.GetComponent<RuleManager>();
        }

        //ポーズ
        if(GameObject.Find("Pause") != null)
        {
            pause = GameObject.Find("Pause").GetComponent<PauseScene>();
        }

        isResult = false;
    } // void Awake

    private void Start()
    {
        velocity = Vector2.zero;
        goalPos = Vector3.zero;

        //梯子スクリプトの取得
        ladScript = GetComponent<LaddersScript>();

        //プレイヤーの状態が変わると処理
        state.Subscribe(s =>
        {
            switch (s)
            {
                case PlayerState.ControlCamera:
                    isPlayerControl = false;
                    break;
                case PlayerState.ControlPlayer:
                    isPlayerControl = true;
                    break;
            }
        //自身のオブジェクトが無くなったら消滅
        }).AddTo(gameObject);

        // Becoming embedded kills the player at once through Dead.
        embed.isEmbedded.Subscribe(b =>
        {
            if(b)
            {
                Dead();
            }
        //自身のオブジェクトが無くなったら消滅
        }).AddTo(gameObject);

        // Sets up the reactive handlers that Hit feeds through hitName and exitHitName.
        HitName();
        ExitHitName();

        // In the Title scene the animator layer weights are left untouched.
        if (SceneManager.GetActiveScene().name == "Title")
        {
            return;
        }

        // Production uses animator layer 1 only, and normal play uses layer 0 only. If isResult is
        // set and isProduction is not, neither branch runs and the weights stay as they are.
        if (isProduction)
        {
            GetComponentInChildren<Animator>().SetLayerWeight(1, 1);
            GetComponentInChildren<Animator>().SetLayerWeight(0, 0);
        }
        else if (!isProduction && !isResult)
        {
            GetComponentInChildren<Animator>().SetLayerWeight(0, 1);
            GetComponentInChildren<Animator>().SetLayerWeight(1, 0);
        }
    } // void Start

    private void Update()
    {

        // Production branch: ignores input, keeps the rigidbody's vertical velocity, zeroes the
        // horizontal one and applies only gravity and animation.
        if (isProduction)
        {
            velocity = rigid.velocity;
            velocity.x = 0;


            StartProduction();
            Gravity();
            Animation();
            rigid.velocity = velocity;
            return;
        }
        StartProduction();

        //リセットを取得していてクリア判定が必要かどうか
        if (reset != null && !reset.clear)
        {
            //操作
            ActionControl();
        }
        else if (reset == null)
        {
            ActionControl();
        }
        else if (reset != null)
        {
            //クリア時は横移動しない
            velocity.x = 0;
        }
        
        //押し出された時用に操作
        if (AnimIsin())
            return;

        Rigid();

        Gravity();

        rigid.velocity = velocity;
    }

    //カメラの操作に移る処理
    private void ControlCamera()
    {
        // Holding the camera key enters camera mode, and releasing it returns to player mode. The
        // check is skipped while the pause screen is moving.
        if (pause != null && pause.IsMove())
        {
            return;
        }

        if (state.Value == PlayerState.ControlPlayer && InputManager.instance.GetKey(Code.Camera))
        {
            state.Value = PlayerState.ControlCamera;
        }
        else if (state.Value == PlayerState.ControlCamera && InputManager.instance.GetKeyUp(Code.Camera))
        {
            state.Value = PlayerState.ControlPlayer;
        }
    }
    //操作中の処理
    private void ActionControl()
    {
        //カメラ操作を移る
        ControlCamera();

        Animation();

        // Animation runs before this check, so AnimFall can set isIn and end the frozen state.
        if (AnimIsin())
            return;

        //最後の操作が終わったら操作一覧を終了
        if (!isProduction)
        {
            Control();
        }
    }

    //アニメーションが終了して入っているかどうか
    private bool AnimIsin()
    {
        //リザルト画面だったら確認項目を変える
        if (isResult)
        {
            // In result mode, the mask animator's isIn decides whether the entrance has finished.
            if (!maskAnimator.GetBool("isIn"))
                return true;
            else
                return false;
        }

        // After a clear this returns false, so Update keeps applying Rigid and Gravity.
        if (reset != null && reset.clear)
        {
            //枠前じゃない時は処理しない
            return false;
        }

        if (!anm.GetBool("isIn"))
            return true;
        else return false;
    }

    //操作
    private void Control()
    {
        // x is zeroed first, so every early return below leaves the player standing still
        // horizontally.
        velocity.x = 0;
        if (pause != null)
        {
            if (pause.IsMove() || pause.PauseEnd())
            {
                return;
            }
        }
        //操作不可能な間はすべて処理しない
        if (embed.isEmbedded.Value)
        {
            return;
        }

        // In camera mode the vertical velocity comes straight from the rigidbody and the ladder
        // logic only stops and positions the climb.
        if (isPlayerControl)
        {
            //移動
            Move();
            //ジャンプ
            Jump();
            //障害物にぶつかっているかどうか
            Hit();
            //はしご
            Ladders();
        }
        else
        {
            velocity = rigid.velocity;
            velocity.x = 0;
            //はしご
            ladScript.LaddersStop(ref velocity);
            ladScript.LaddersCameraSetPosition();
            ladScript.LaddersCameraAnim();
        }

        //もし持ってたら処理しない
        if (this.GetComponentInChildren<Push>().isHold)
        {
            return;
        }

        AnimChange();

        if (isResult)
            ResultAnimChange();
    }
    //移動処理
    private void Move()
    {
        //はしごを動いてないかどうか
        if (ladScript.isClimbLadder)
        {
            return;
        }

        // Keeps the rigidbody's y so physics responses survive, and replaces only x. An axis of -1
        // gives x = -200 with the default speed.
        velocity = rigid.velocity;
        float x = InputManager.instance.GetAxisRaw(Code.Horizontal);
        velocity.x = moveSpeed * x;
    }
    //ジャンプ
    private void Jump()
    {
        if (pause != null)
        {
            if (pause.IsMove())
            {
                return;
            }
        }
        //はしごを動いてないかどうか
        if (ladScript.isClimbLadder)
        {
            return;
        }

        // Guard order: pause, climbing, already jumping, key pressed this frame, then grounded.
        // All of them must pass before velocity.y is set.
        if (jumpScript.IsJump())
        {
            return;
        }

        if (!InputManager.instance.GetKeyDown(Code.Jump))
        {
            //何もしない
            return;
        }

        if (!jumpScript.isGround.Value)
        {
            //何もしない
            return;
        }
        // Sets the launch speed (200 with the defaults), which Gravity then reduces each frame.
        velocity.y = this.jumppower;

        // The OneWayWallCollision flags are switched only when ispiled is false. ExitHitName sets
        // SetCollision back to false.
        if (!GetComponent<OneWayWallCollision>().ispiled && !ladScript.isClimbLadder)
        {
            GetComponent<OneWayWallCollision>().jumpeCollision(true);
            GetComponent<OneWayWallCollision>().SetCollision(true);
        }

        jumpScript.SetIsJump(true); 

        AudioManager.instance.PlayOnShot(AudioKey.Jump);

        // Requests a narrow, tall scale from DynamicScaler when the jump starts.
        dynamicScaler.ChangeScaleX(0.6f);
        dynamicScaler.ChangeScaleY(1.4f);
    }
    //重力
    private void Gravity()
    {
        if (pause != null)
        {
            if (pause.IsMove())
            {
                return;
            }
        }

        //はしごの上にいてジャンプしていないなら処理しない
        if (ladScript.isLadder && ladScript.isTop && !jumpScript.IsJump() && jumpScript.isGround.Value)
        {
            return;
        }

        //坂発動中も処理しない
        if (jumpScript.isSlope)
        {
            return;
        }

        //はしごを登っている間も処理しない
        if (ladScript.isClimbLadder)
        {
            return;
        }

        // With gravity 500 and a deltaTime of 0.02, y drops by 10 per frame.
        velocity.y -= gravity * Time.deltaTime;
    }
    private void Rigid()
    {
        // Runs only when a PauseScene exists. While the pause screen is moving it freezes all
        // motion and the animator, and otherwise restores rotation-only freezing.
        if (pause == null)
        {
            return;
        }

        if (pause.IsMove())
        {
            rigid.constraints = RigidbodyConstraints2D.FreezeAll;
            anm.speed = 0;
        }
        else
        {
            rigid.constraints = RigidbodyConstraints2D.FreezeRotation;
            anm.speed = 1;
        }
    }

    //障害物のあたり判定に触れっている間
    private void OnCollisionEnter2D(Collision2D col)
    {
        // There is no return after Dead here, so a needle that is also a Block or Ball continues
        // to the checks below.
        if (col.transform.CompareTag("Needle"))
        {
            Dead();
        }
        if (!col.transform.CompareTag("Block") && !col.transform.CompareTag("Ball"))
        {
            return;
        }

        if(col.rigidbody == null)
        {
            return;
        }

        //体勢より上だったら
        if (col.transform.localPosition.y - 12.0f > this.transform.localPosition.y + 20.0f)
        {
            if (col.rigidbody.velocity.y < -10.0f && !ladScript.isClimbLadder)
            {
                Dead();
            }
        }
    }

    private void OnCollisionStay2D(Collision2D col)
    {
        if (!col.transform.CompareTag("Block") && !col.transform.CompareTag("Ball"))
        {
            return;
        }

        // While climbing, a touching block is pushed 100 units per second away from the player's
        // side.
        if (ladScript.isClimbLadder)
        {
            if (col.transform.localPosition.x >= this.transform.localPosition.x)
            {
                col.transform.SetLocalPosX(col.transform.GetPos2D().x + Time.deltaTime * 100);
            }
            else
            {
                col.transform.SetLocalPosX(col.transform.GetPos2D().x - Time.deltaTime * 100);
            }
        }
        else
        {
            if (SceneManager.GetActiveScene().name == "Opening")
            {
                return;
            }

            // Mass is 500 while holding and 1 otherwise. OnCollisionExit2D puts it back to 500.
            bool hold = this.GetComponentInChildren<Push>().isHold;
            GetComponent<Rigidbody2D>().mass = hold ? 500 : 1;
        }
    }

    private void OnCollisionExit2D(Collision2D col)
    {
        if (SceneManager.GetActiveScene().name == "Opening")
        {
            return;
        }

        if (!col.transform.CompareTag("Block") && !col.transform.CompareTag("Ball"))
        {
            return;
        }

        GetComponent<Rigidbody2D>().mass = 500.0f;
    }

    //対象のトリガーに触れっている間
    private void OnTriggerStay2D(Collider2D col)
    {
        // The target is stored only after a clear, offset by (-2, -20) from the goal; ClearMotion
        // walks toward it.
        if (col.transform.CompareTag("Goal") && reset != null && reset.clear)
        {
            goalPos = col.transform.position;
            goalPos.x -= 2.0f;
            goalPos.y -= 20.0f;
        }
    }

    //障害物の判定の名前が変わった場合
    private void HitName()
    {
        // Only the "Ladders" tag sets isLadder; empty values are filtered out.
        hitName.Where(name => name != string.Empty).Subscribe(name =>
        {
            if (name == "Ladders")
            {
                ladScript.isLadder = true;
            }
        }).AddTo(this.gameObject);
    }

    //障害物から離れた時
    private void ExitHitName()
    {
        exitHitName.Where(name => name != string.Empty).Subscribe(name =>
        {
            ladScript.isLadder = false;
            ladScript.isClimbLadder = false;

            // isTop is true when the ladder center is at least 40 below the player. For example, a
            // center of 100 and a player at 150 gives 100 <= 110, which is true.
            ladScript.isTop = ladScript.ladCenterPos.y <= this.transform.localPosition.y - 40;
            ladScript.ladCenterPos = Vector2.zero;

            this.GetComponent<OneWayWallCollision>().SetCollision(false);
        }).AddTo(this.gameObject);
    }
    //障害物に衝突していないかどうか
    private void Hit()
    {
        Vector3 pos = this.transform.position;
        pos.y -= 10;
        // Checks a 40 by 60 box centred 10 units below the player and keeps only colliders tagged
        // "Ladders".
        List<Collider2D> results = Physics2D.OverlapBoxAll(pos, new Vector2(40, 60), 0).
            Where(h => !(h.tag.Equals("Player") && h.GetComponent<ProjectedObject>())).Where(h => h.tag.Equals("Ladders")).ToList();

        Collider2D result = results.FirstOrDefault();

        if (result != null)
        {
            //障害物の名前を取得
            hitName.Value = result.tag;
            ladScript.ladCenterPos = result.transform.GetPos2D();
        }
        else
        {
            //梯子から離れた時の処理
            exitHitName.Value = hitName.Value;

            hitName.Value = string.Empty;
        }

    }

    private void Ladders()
    {
        ladScript.Ladders(ref velocity);
    }

    //アニメーション
    private void Animation()
    {
        if (pause != null)
        {
            if (pause.IsMove())
            {
                return;
            }
        }

        if (isProduction)
        {
            anm.SetBool("isIn", true);
            if(SceneManager.GetActiveScene().name != "Opening")
            {
                anm.SetBool("isWalk", isResult);
            }
            anm.SetBool("isJump", false);
            // Production shows falling only when the player is off the ground, not jumping and not
            // climbing.
            anm.SetBool("isFall", false == jumpScript.isGround.Value && false == jumpScript.isJump && false == ladScript.isClimbLadder);
            return;
        }
        AnimFall();

        if (isResult)
            ResultAnimFall();
    }

    private void AnimFall()
    {
        AnimationClip enterAnim = null;

        // Reaching an Idle or Fall clip marks the entrance as finished through isIn. isFall can
        // only become true after that.
        if (anm.GetCurrentAnimatorClipInfo(0) != null && anm.GetCurrentAnimatorClipInfo(0).Length > 0)
        {
            enterAnim = anm.GetCurrentAnimatorClipInfo(0)[0].clip;
        }

        if (enterAnim != null)
        {
            if (enterAnim.name.Contains("Idle") || enterAnim.name.Contains("Fall"))
            {
                anm.SetBool("isIn", true);
            }
        }

        anm.SetBool("isFall", false == jumpScript.isGround.Value && false == jumpScript.isJump &&
            false == ladScript.isClimbLadder && anm.GetBool("isIn"));
    }

    //アニメーションが入っているかどうか
    public bool IsIn
    {
        get
        {
            return anm.GetBool("isIn");
        }
    }

    //アニメーションの動きの変更
    void AnimChange()
    {
        // A velocity of zero keeps the previous facing.
        if (this.velocity.x > 0)
        {
            this.spr.flipX = false;
        }
        else if (this.velocity.x < 0)
        {
            this.spr.flipX = true;
        }
        // The speed parameter follows the vertical velocity except while climbing.
        if (!ladScript.isClimbLadder)
        {
            anm.SetFloat("speed", velocity.y);
        }

        if (false == jumpScript.isGround.Value)
        {
            anm.SetBool("isWalk", false);
            anm.SetBool("isJump", true);
        }
        else
        {
            if (velocity.x != 0)
            {
                anm.SetBool("isWalk", true);
            }
            else
            {
                anm.SetBool("isWalk", false);
            }
            anm.SetBool("isJump", jumpScript.isJump);
        }
    }

    /// <summary>
    /// Mirrors AnimFall onto the mask animator in result mode.
    /// </summary>
    void ResultAnimFall()
    {
        AnimationClip enterAnim = null;

        if (maskAnimator.GetCurrentAnimatorClipInfo(0) != null && maskAnimator.GetCurrentAnimatorClipInfo(0).Length > 0)
        {
            enterAnim = maskAnimator.GetCurrentAnimatorClipInfo(0)[0].clip;
        }

        if (enterAnim != null)
        {
            if (enterAnim.name.Contains("Idle") || enterAnim.name.Contains("Fall"))
            {
                maskAnimator.SetBool("isIn", true);
            }
        }

        maskAnimator.SetBool("isFall", false == jumpScript.isGround.Value && false == jumpScript.isJump &&
            false == ladScript.isClimbLadder && maskAnimator.GetBool("isIn"));
    }

    //アニメーションの動きの変更
    void ResultAnimChange()
    {
        if (this.velocity.x > 0)
        {
            maskSprite.flipX = false;
        }
        else if (this.velocity.x < 0)
        {
            maskSprite.flipX = true;
        }
        // Unlike AnimChange, the mask's speed is also updated while climbing.
        maskAnimator.SetFloat("speed", velocity.y);

        if (false == jumpScript.isGround.Value)
        {
            maskAnimator.SetBool("isWalk", false);
            maskAnimator.SetBool("isJump", true);
        }
        else
        {
            if (velocity.x != 0)
            {
                maskAnimator.SetBool("isWalk", true);
            }
            else
            {
                maskAnimator.SetBool("isWalk", false);
            }
            maskAnimator.SetBool("isJump", jumpScript.isJump);
        }
    }

    //プレイヤー登場時
    private void StartProduction()
    {
        AnimationClip enterAnim = null;

        if (anm.GetCurrentAnimatorClipInfo(0) != null && anm.GetCurrentAnimatorClipInfo(0).Length > 0)
        {
            enterAnim = anm.GetCurrentAnimatorClipInfo(0)[0].clip;
        }

        //一定時間経つと
        if (enterAnim != null)
        {
            // Reveals the sprite once the current state is 30% through, except in result mode.
            if(anm.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.3f)
            {
                if(!isResult)
                    spr.color = new Color(1, 1, 1, 1);
            }
        }

        //ドアに入ったときは動かない
        if (enterAnim != null && enterAnim.name.Contains("Door"))
        {
            rigid.velocity = Vector3.zero;
        }

        //プレイヤーの入退場処理
        InOut();

    }

    //プレイヤーの入退場処理
    private void InOut()
    {
        //最後のアニメーションになったら非アクティブ
        if (spr.sprite.name == "Player_13" || spr.sprite.name == "Player_14" || spr.sprite.name == "Player_15")
        {
            //WipeFadeを入れてアニメーションの開始
            GameObject.Find("FadeOut").GetComponent<WipeFade>().fadeStart = true;
            this.gameObject.SetActive(false);
        }

        //ウィプが入っている間は動かない
        if (GameObject.Find("FadeIn").GetComponent<WipeFade>().Playing() || GameObject.Find("FadeOut").GetComponent<WipeFade>().Playing())
        {
            rigid.velocity = Vector3.zero;
            //タイトルだったら退場処理はスキップ
            if(SceneManager.GetActiveScene().buildIndex > 0)
                anm.SetBool("isClear", GameObject.Find("FadeOut").GetComponent<WipeFade>().Playing());
            if (pause != null)
            {
                anm.SetBool("isClear", anm.GetBool("isClear") && false == pause.GetIsNotClear());
            }
        }

        //プレイヤークリアしている時モーション 最後にもう一度クリアしているかどうかを確認してクリアしていたら退場する
        ClearMotion();
    }

    //クリア時のモーション
    private void ClearMotion()
    {
        if (reset != null && reset.clear)
        {
            //移動できる一番上の座標
            Vector2 posMaxTop = new Vector2(Mathf.Max(this.transform.position.x, goalPos.x), Mathf.Max(this.transform.position.y, goalPos.y));
            Vector2 posMaxDown = new Vector2(Mathf.Min(this.transform.position.x, goalPos.x), Mathf.Min(this.transform.position.y, goalPos.y));

            // A goalPos of zero means OnTriggerStay2D has not set it yet; in that case only the
            // animator flags are set.
            if (this.transform != null && goalPos != Vector3.zero)
            {
                Vector3 dir = goalPos - this.transform.position;
                // Moves 100 units per second toward the goal.
                dir = dir.normalized * Time.deltaTime * 100;
                this.transform.position = this.transform.position + dir;

                if (dir.x > 0)
                {
                    spr.flipX = false;
                }
                if (dir.x < 0)
                {
                    spr.flipX = true;
                }
                this.transform.position = new Vector2(Mathf.Clamp(this.transform.position.x, posMaxDown.x, posMaxTop.x),
                                                      Mathf.Clamp(this.transform.position.y, posMaxDown.y, posMaxTop.y));
            }
            anm.SetBool("isClear", true);
            anm.SetBool("isLadders", false);
            anm.SetBool("isIn", false);
        }
    }

    //リセットのGameOverを呼ぶ
    public void Dead()
    {
        // GameOver is called only when a RuleManager exists. The player is then deactivated, a
        // particle is spawned at its position, the camera shakes and the dead sound plays with a
        // value between 1.2 and 1.5.
        if (reset != null)
        {

            reset.GameOver();
        }
        this.gameObject.SetActive(false);
        Instantiate(deadParticle, transform.position, Quaternion.identity);

        Camera.main.GetComponent<ShakeCamera>().Shake(50.0f);

        InputManager.instance.SetValumTime();
        AudioManager.instance.PlayOnShot(AudioKey.Dead, 1 + Random.Range(0.2f, 0.5f));
    }

    //モーション確認用
    public bool IsDead()
    {
        // Reports the embedded flag, not whether Dead has run.
        return this.embed.isEmbedded.Value;
    }

    //クリア確認用
    public bool isClear
    {
        get
        {
            // Reads the animator's isClear parameter, which InOut and ClearMotion set.
            return this.anm.GetBool("isClear");
        }
    }

    // アニメーター取得
    public Animator GetAnimator
    {
        get
        {
            return this.anm;
        }
    }

    //プレイヤーのジャンプスクリプト
    public JumpScript GetJumpScript
    {
        get
        {
            return jumpScript;
        }
    }
}
