/*
 * Opens a goal when its switch condition holds, and marks the stage cleared on the RuleManager
 * found on the ResetArea object. Clearing happens when a Player-tagged collider is inside the goal
 * box while the animator is in OpenIdle. Update runs Clear, Animator and Hit in that order. Clear
 * hides the in-camera effect once cleared, Animator feeds switch and fade state into the animator,
 * and Hit samples the animator state and the overlap. With screenGoalOn set, the overlap and state
 * test is skipped and the stage clears at once.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// ターゲットが範囲内に触れていたらゴール
/// アニメーション有り
/// </summary>
[RequireComponent(typeof(Animator))]
public class Goal : MonoBehaviour
{
    [SerializeField]
    private PushSwitch  switchs = null;

    [SerializeField]
    private bool invert = false;

    public Vector2 offset = new Vector2(0, 0);
    public Vector2 size;
    public bool screenGoalOn=false;

    private RuleManager         ruleManager     = null;//ルール管轄

    private bool                playAnim;

    private LayerMask           hitMask;

    private Animator            animator        = null;
    AnimatorStateInfo           stateInfo;

    [HideInInspector]
    public InCameraEffect       inCameraEffect = null;

    GameObject goalEffect;
    public bool IsSwitchOn()
    {
        // With no linked switch, the goal counts as always open; invert flips the switch reading.
        if (switchs == null) return true;
        return invert ? !switchs.switchOn : switchs.switchOn;
    }

    void Awake()
    {
        animator = GetComponent<Animator>();
        hitMask = LayerMask.GetMask("Player");
        goalEffect = transform.Find("InCameraEffect").gameObject;
        // If ruleManager is already assigned, both it and the inCameraEffect lookup are skipped.
        if (ruleManager) return;
        ruleManager = GameObject.Find("ResetArea").GetComponent<RuleManager>();
        inCameraEffect = GetComponentInChildren<InCameraEffect>();
    }

    void Start()
    {
        animator.SetBool("isUseSwitch", switchs != null);
    }

    void Update()
    {
        Clear();
        Animator();
        Hit();
    }

    private void HitCheck(Collider2D hit)
    {
        if (hit == null) return;
        // stateInfo is the value Hit stored just before this call, so a touch only counts once the
        // opening animation has reached OpenIdle.
        if (!stateInfo.IsName("OpenIdle")) return;

        ruleManager.clear = true;
    }

    private void Clear()
    {
        if (ruleManager == null) return;
        if (ruleManager.clear)
        {
            goalEffect.SetActive(false);
        }

    }
    private void Animator()
    {
        animator.SetBool("isOpen", IsSwitchOn());
        animator.SetBool("isEnd", GameObject.Find("FadeOut").GetComponent<WipeFade>().fadeStart);

        if(GameObject.Find("Pause") != null)
        {
            // While a Pause object exists, isEnd stays true only if the stage is already cleared.
            animator.SetBool("isEnd", animator.GetBool("isEnd") && ruleManager.clear);
            return;
        }
    }

    private void Hit()
    {
        //最上位のレイヤーを取得
        stateInfo = animator.GetCurrentAnimatorStateInfo(0);
        //あたり判定
        Collider2D hit =
        Physics2D.OverlapBoxAll(
            transform.GetPos2D() + offset,
            size,
            0,
            hitMask)                            //playerレイヤーのみ
        .Where(col => col.tag == "Player")      //プレイヤーのみ
        .FirstOrDefault();

        if (screenGoalOn)
        {
            ruleManager.clear = true;
        }
        else
        {
            HitCheck(hit);
        }
    }
    public PushSwitch GetSwitch()
    {
        return switchs;
    }
}
