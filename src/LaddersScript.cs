/*
 * Runs ladder climbing for the player. LadderClampCheck starts a climb when the player touches a
 * ladder and presses down from above or up from below. While climbing, Ladders pulls the player to
 * the ladder column, lets the jump button drop off, updates the climb animation and sets vertical
 * speed from input. isLadder and ladCenterPos are written elsewhere, and isClimbLadder is shared
 * with JumpScript, which ends the climb on landing. The caller's velocity is copied into a field,
 * edited by the helpers and written back only when the player is not jumping.
 */
using System.Linq;
using UnityEngine;
using UniRx;

public class LaddersScript : MonoBehaviour
{

    [SerializeField,Header("はしご移動速度")]
    public float climbSpeed = 200;

    private PlayerControl player;  // プレイヤーを入れる
    private Animator anm;                          // アニメーションのコンポーネントを入れる変数
    private JumpScript jumpScript;                 // ジャンプのスクリプトを入れる変数

    public bool isLadder;         // はしごに触れているか
    public bool isClimbLadder;    // はしごを登っているか
    public bool isTop;            // はしごの上手か下手か

    public Vector2 ladCenterPos;   // ラダーの中心座標     

    private Vector2 velocity;

	// Use this for initialization
	void Start ()
    {
        if (GameObject.FindWithTag("Player") == null)
            return;

        // プレイヤーを入れる
        player = GameObject.FindWithTag("Player").GetComponent<PlayerControl>();
        // アニメーターのコンポーネントをゲットして入れる
        anm = player.GetAnimator;
        jumpScript = player.GetJumpScript; // スクリプトを入れる
        // 初期化
        isLadder = false;
        isClimbLadder = false;
        isTop = false;
        ladCenterPos = Vector2.zero;
    }

    public void Ladders(ref Vector2 velocity)
    {
        this.velocity = velocity;

        LadderClampCheck();

        anm.SetBool("isLadders", isClimbLadder);

        if (!isClimbLadder)
        {
            anm.SetFloat("laddersSpeed", 1.0f);
            return;
        }

        anm.SetFloat("speed", 0.0f);
        LaddersSetPosition();

        //ジャンプしていない場合
        LaddersJump();

        //はしごを掴み移動モーション
        LaddersMotion();

        // プレイヤーがジャンプしていないとき
        if (jumpScript.IsJump())
        {
            // While jumping, LaddersMove is skipped and the caller's velocity is left as passed
            // in.
            return;
        }

        LaddersMove();

        velocity = this.velocity;
        return;
    }

    // ジャンプしていない場合
    private void LaddersJump()
    {
        // 上に登ってる状態の時
        if (velocity.y>0)
            return;

        // プレイヤーがジャンプボタンを押した場合
        if(InputManager.instance.GetKeyDown(Code.Jump))
        {
            isClimbLadder = false;                                //梯子を上ってる判定をfalse
            isTop = false;
            return;
        }
    }


    private void LaddersMove()
    {


        float ladderY = ladCenterPos.y;

        Vector2 p = this.transform.GetPos2D();
        //はしごのY座標よりプレイヤーが上にいったら
        if (ladderY > p.y +20)
        {
            if (!isTop && jumpScript.isGround.Value)
            {
                isClimbLadder = false;
            }
            GetComponent<OneWayWallCollision>().SetCollision(false);
        }

        //vertical        +-50くらい
        float ver = InputManager.instance.GetAxisRaw(Code.Vertical);

        
        if (InputManager.instance.GetKey(Code.Camera))
        {
            //移動なし
            velocity.y = 0;
        }
        else
        {
            //移動量
            velocity.y = climbSpeed * ver;
        }
        
        //horizontal
        float hol = InputManager.instance.GetAxisRaw(Code.Horizontal);
        // A sideways push of at least 0.3 with vertical input of at most 0.1 releases the ladder,
        // unless the Camera key is held.
        if (Mathf.Abs(hol) >= 0.3f && Mathf.Abs(ver) <= 0.1f)
        {
            if (!InputManager.instance.GetKey(Code.Camera))
            {
                isClimbLadder = false;
                isTop = false;
            }
            anm.SetBool("isLadders", isClimbLadder);
        }
    }

    public void LaddersSetPosition()
    {
        if (!isClimbLadder)
            return;

        Vector2 p = transform.position;
        // ladCenterPos.x + 20 is the column the player is pulled onto.
        if (p.x == ladCenterPos.x + 20)
        {
            return;
        }

        float max = Mathf.Max(p.x, ladCenterPos.x + 20);
        float min = Mathf.Min(p.x, ladCenterPos.x + 20);

        float dif = ladCenterPos.x + 20 - p.x;
        // Each frame closes 10×deltaTime of the gap; a gap of 30 at 60 fps moves 5. The clamp
        // between the old x and the target stops overshoot on long frames.
        p.x = p.x + dif * Time.deltaTime * 10;
        p.x= Mathf.Clamp(p.x, min, max);
        transform.SetPosX(p.x);

    }


    // はしごを登るモーションを入れる
    private void LaddersMotion()
    {

        // Reads the legacy "Vertical" input axis directly, not InputManager, to choose the climb
        // animation direction.
        float up_down = Input.GetAxisRaw("Vertical");

        anm.SetBool("isLadders", (up_down != 0));

        if (up_down > 0)
        {
            anm.SetFloat("laddersSpeed", 1.0f);
        }
        else if(up_down < 0)
        {
            anm.SetFloat("laddersSpeed", -1.0f);
        }
        else
        {
            anm.SetFloat("laddersSpeed", 0.0f);
        }
    }
    // はしごのキーを判定する
    private void LadderClampCheck()
    {
        if (!isLadder || isClimbLadder || anm.GetBool("isHold"))
            return;
        // isTop is true when the ladder center is at least 40 below the player's local y. From
        // there, pressing down starts a descent; otherwise, pressing up starts a climb.
        isTop = ladCenterPos.y <= player.transform.localPosition.y - 40;
        if (isTop)
        {
            isClimbLadder = InputManager.instance.GetDownDown();
            
        }
        else if (!isTop)
        {
            isClimbLadder = InputManager.instance.GetUpDown();
        }
        if (!isClimbLadder)
        {
            return;
        }
        // Once climbing starts, the player's one-way wall collision is enabled, jump and ground
        // state are cleared and the walk and jump animations are turned off.
        isTop = false;
        player.GetComponent<OneWayWallCollision>().SetCollision(true);
        GetComponent<OneWayWallCollision>().isOvelap = false;
        jumpScript.SetIsJump(false);
        jumpScript.isGround.Value=false;
        anm.SetBool("isWalk", false);
        anm.SetBool("isJump", false);
    }

    /// <summary>
    /// はしごを上っているときは重力の影響しないようにvelocityを0にする
    /// </summary>
    /// <param name="velocity">ベクトル</param>
    public void LaddersStop(ref Vector2 velocity)
    {
        if (isClimbLadder)
        {
            velocity.y = 0;
            anm.SetFloat("laddersSpeed", 0.0f);
        }
    }

    public void LaddersCameraAnim()
    {
        // The ladder pose is only cleared while grounded.
        if (!jumpScript.isGround.Value)
            return;
        anm.SetBool("isLadders", false);
    }

    public void LaddersCameraSetPosition()
    {
        if (!isClimbLadder)
            return;

        Vector2 p = transform.GetPos2D();
        if (p.x == ladCenterPos.x + 20)
        {
            return;
        }

        float max = Mathf.Max(p.x, ladCenterPos.x + 20);
        float min = Mathf.Min(p.x, ladCenterPos.x + 20);

        float dif = ladCenterPos.x + 20 - p.x;
        // Same pull as LaddersSetPosition but with a factor of 10000: at 60 fps that is about 166
        // times the gap, so the clamp puts x right on the column.
        p.x = p.x + dif * Time.deltaTime * 10000;
        p.x = Mathf.Clamp(p.x, min, max);
        transform.SetPosX(p.x);

    }
}
