/*
 * Plays a tutorial prompt and removes it once the player nears the goal. The hold variant starts
 * frozen on animator layer 1 and begins playing once the player's Push reports isUIDisplay. It can
 * finish only after that, within 100 units of the goal. The camera variant uses layer 0 and
 * finishes within 130 units. After Finish is set, the object destroys itself once the finish state
 * on its layer has played through.
 */
using UnityEngine;

public class TutorialUI : MonoBehaviour
{
    [SerializeField]
    bool tutorialhold;
    [SerializeField]
    bool tutorialcamera;
    Transform player;
    Transform goal;

    bool IsFinish;

    float stateTime;
    Animator anim;
    // Start is called before the first frame update
    void Start()
    {
        IsFinish = false;

        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
        goal = GameObject.FindGameObjectWithTag("Goal").GetComponent<Transform>();

        anim = this.GetComponent<Animator>();
        if (tutorialhold == true)
        {
            //ホールドチュートリアルアニメーションを再生する
            anim.SetLayerWeight(1, 1);
            // Speed 0 holds the hold animation still until HoldUI sets it to 1. The finish test
            // also requires speed 1, so the prompt must have been shown before it can end.
            anim.speed = 0;
        }
        if (tutorialcamera == true)
        {
            anim.SetLayerWeight(0, 1);
            anim.SetLayerWeight(1, 0);
        }
    }

    // Update is called once per frame
    void Update()
    {
        HoldUI();
        CameraUI();
    }

    void HoldUI()
    {
        if (tutorialhold == false)
        {
            return;
        }
        if (player.GetComponentInChildren<Push>().isUIDisplay == true)
        {
            anim.speed = 1;
        }

        if (Vector2.Distance(player.GetPos2D(), goal.GetPos2D()) < 100 && IsFinish == false && anim.speed == 1)
        {
            anim.SetBool("Finish", true);
            IsFinish = true;
        }
        if (IsFinish == true)
        {
            AnimatorStateInfo info = this.GetComponent<Animator>().GetCurrentAnimatorStateInfo(1);
            // normalizedTime reaches 1 at the end of one pass of the state, so the prompt stays
            // until HoldFinish has played fully.
            if (info.normalizedTime >= 1.0f && info.IsName("UITutorial@HoldFinish"))
            {
                Destroy(this.gameObject);
            }
        }
    }

    void CameraUI()
    {
        if (tutorialcamera == false)
        {
            return;
        }
        if (Vector2.Distance(player.GetPos2D(), goal.GetPos2D()) < 130 && IsFinish == false)
        {
            anim.SetBool("Finish", true);
            IsFinish = true;
        }
        if (IsFinish == true)
        {
            AnimatorStateInfo info = this.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
            if (info.normalizedTime >= 1.0f && info.IsName("UITutorial@Finish"))
            {
                Destroy(this.gameObject);
            }
        }
    }
}
