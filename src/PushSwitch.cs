/*
 * A floor switch that turns on while a Player, Block or Ball collider on the Player or
 * ProjectedObject layer lies in its box, and off when none does. A button sound plays on each
 * off-to-on change. While screenSwitchOn is true and the child InCameraEffect reports being in a
 * camera, the switch is forced on and the box check is skipped. Leaving every camera clears
 * screenSwitchOn. Start picks the animator layer and sprite by whether the Goal's switch is this
 * one.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// スクリーンに写った時に動く
/// </summary>
public class PushSwitch : MonoBehaviour
{
    [HideInInspector]
    public PushSwitch realPushSwitch;    
    /// <summary>
    /// Switchが押されているかどうか
    /// </summary>
    public bool switchOn { set; get; }
    Animator animator;
    public Vector2 size;
    public Vector2 offset;
    LayerMask hitMask;
    /// <summary>
    /// ミラーリングのスイッチの影響を受けて動くScriptに
    /// スイッチの影響を受けていることを渡すためのフラグ
    /// </summary>
    [HideInInspector]
    public bool screenSwitchOn;
    [HideInInspector]
    public InCameraEffect inCameraEffect;
    public bool isDrawGizmos;

    void Awake()
    {
        // The overlap check in Update considers only colliders on these two layers.
        hitMask = LayerMask.GetMask("Player","ProjectedObject");
        switchOn = false;
        // Update reads isInCamera from this child every frame, so an InCameraEffect must exist
        // under the switch.
        inCameraEffect = this.GetComponentInChildren<InCameraEffect>();
    }
    // Start is called before the first frame update
    void Start()
    {
        SpriteSet();
    }

    // Update is called once per frame
    void Update()
    {
        // The animator gets switchOn from before this frame's checks, so it shows a change one
        // frame after it happens.
        animator.SetBool("switch", switchOn);

        #region プレイヤーがカメラに写っているかどうか
        //どのカメラからも写っていないとき
        if (inCameraEffect.isInCamera.Value == false)
        {
            screenSwitchOn = false;
        }
        #endregion

        //1回プレイヤーがカメラにうつったあとから
        //プレイヤーが乗トリガーから離れても
        //プレイヤーがリフレクションに写っていなかったとしても
        //カメラに写っている場合のみ起動する 
        if (screenSwitchOn == true && inCameraEffect.isInCamera.Value == true)
        {
            // Both branches return, so while the camera condition holds, the box check can never
            // turn the switch off.
            if (switchOn == false)
            {
                AudioManager.instance.PlayOnShot(AudioKey.OBJECT_button);
                On();
                return;
            }
            else
            {
                return;
            }
        }

        #region プレイヤーと荷物が入っているか
        // The box is centred at the position plus offset with no rotation. The first collider with
        // a matching tag is taken, or null if none matches.
        Collider2D hit = Physics2D.OverlapBoxAll(transform.position + new Vector3(offset.x,offset.y,0), size, 0, hitMask)
                                        .Where((col) => { return col.tag == "Player" || col.tag == "Block" || col.tag == "Ball"; })
                                        .FirstOrDefault();
        HitCheck(hit);                                
        #endregion
    }

    /// <summary>
    /// このスイッチになにかのTransformがあったらonにする
    /// </summary>
    /// <param name="hit"></param>
    void HitCheck(Collider2D hit)
    {
        // Turning off plays no sound, and turning on plays it only when the switch was off, so
        // staying on is silent.
        if (hit == null)
        {
            Off();
        }
        else
        {
            if (switchOn == false)
            {
                AudioManager.instance.PlayOnShot(AudioKey.OBJECT_button);
                On();
            }
        }
    }

    private void On()
    {
        switchOn = true;

    }

    private void Off()
    {
        switchOn = false;
    }

    private void OnDrawGizmos()
    {
        if(isDrawGizmos == false)
        {
            return;
        }
        Gizmos.DrawCube(transform.position + new Vector3(offset.x, offset.y, 0), size);
    }
    #region シーンによって色が違うスプライト貼り
    /// <summary>
    /// スプライトを貼る
    /// </summary>
    public void SpriteSet()
    {
        animator = GetComponent<Animator>();
        // animator is fetched before the Goal lookup because Update needs it even when no
        // Goal-tagged object with a Goal component exists. In that case the sprite and layer are
        // left unchanged.
        GameObject goalObject = GameObject.FindWithTag("Goal");
        Goal goal = goalObject != null ? goalObject.GetComponent<Goal>() : null;
        if (goal == null)
        {
            return;
        }
        // Index 0 goes to the goal's own switch and index 2 to every other switch, so the folder
        // must yield at least three sprites.
        Sprite[] sprites = Resources.LoadAll<Sprite>("PixelSprite/Switch");
        SpriteRenderer spr = GetComponent<SpriteRenderer>();
        //ゴールの動き出す条件になっていたら
        if (goal.GetSwitch() == this)
        {
            animator.SetLayerWeight(0, 1f);
            spr.sprite = sprites[0];
        }
        else
        {
            animator.SetLayerWeight(1, 1f);
            spr.sprite = sprites[2];
        }
    }
    #endregion
}
