/*
 * Shows a hint near the player for one mode, checked in the order move, hold, camera. Each frame
 * it runs that mode's animations, then moves to the player's position plus (20, 40) unless already
 * exactly on the player. It resets and hides itself when the player is inactive. A fade-in counts
 * Update calls until the count exceeds the clip's frame rate. ResetUI clears that count and stops
 * every playing animation, so the next time the hint shows it fades in again.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

public class UIAnimation : MonoBehaviour
{
    [SerializeField]
    bool uiMove;
    [SerializeField]
    bool uiHold;
    [SerializeField]
    bool uiCamera;

    [SerializeField]
    GameObject uiAction;
    [SerializeField]
    GameObject uiAction2;
    float radius;
    float framerate;
    float currentFrame;
    GameObject player;
    Transform goal;
    PlayerControl playercontrol;
    SimpleAnimation uiFadeAnim;
    bool fadeinFinish;
    bool fadeoutFinish;
    private void Awake()
    {
        if(GameObject.FindGameObjectWithTag("Player") != null)
        {
            player = GameObject.FindGameObjectWithTag("Player");
        }
        playercontrol = player.GetComponent<PlayerControl>();
        if (GameObject.FindGameObjectWithTag("Goal") != null)
        {
            goal = GameObject.FindGameObjectWithTag("Goal").GetComponent<Transform>();
        }
    }
    void Start()
    {
        playercontrol = player.GetComponent<PlayerControl>();

        uiFadeAnim = this.GetComponent<SimpleAnimation>();

        framerate = uiFadeAnim.clip.frameRate;

        ResetUI();

        fadeinFinish = false;
        fadeoutFinish = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (uiCamera == false && uiHold == false && uiMove == false)
        {
            return;
        }

        Action();

        if (this.transform.GetPos2D() == player.transform.GetPos2D())
        {
            return;
        }
        this.transform.SetPos2D(player.transform.GetPos2D() + new Vector2(20, 40));

        // This check comes after the early return, so it is skipped on frames where the hint
        // already sits exactly on the player.
        if (player.activeSelf == false)
        {
            ResetUI();
            this.gameObject.SetActive(false);
        }
    }

    void Fade(string name, ref bool finish, ref bool resetbool)
    {
        uiFadeAnim.Play(name);
        // The clip's frame rate is used as a count of Update calls. A 60 fps clip is marked faded
        // in on the 61st call, when the count reaches 61 and is then zeroed.
        currentFrame++;
        if(currentFrame > framerate)
        {
            finish = true;
        }
        if(finish == true)
        {
            currentFrame = 0;
        }
    }

    /// <summary>
    /// ユニティちゃんの挙動によって使うもの
    /// </summary>
    void Action()
    {
        if(uiMove == true)
        {
            Move();
        }
        else if(uiHold == true)
        {
            Hold();
        }
        else if(uiCamera == true)
        {
            Camera();
        }
    }

    void Move()
    {
        if(fadeinFinish == false)
        {
            Fade("fadein",ref fadeinFinish,ref fadeoutFinish);
        }

        // uiAction plays MOVE while the player stands still and another clip while moving.
        if(playercontrol.velocity.x == 0)
        {
            uiAction.GetComponent<SimpleAnimation>().Play("MOVE");
        }
        else
        {
            uiAction.GetComponent<SimpleAnimation>().Play("a");
        }
    }

    void Hold()
    {
        // The hold hint follows Push.isUIDisplay, so it resets as soon as the player leaves the
        // grabbable object.
        if(player.GetComponentInChildren<Push>().isUIDisplay == true)
        {
            if (fadeinFinish == false)
            {
                Fade("fadein", ref fadeinFinish, ref fadeoutFinish);
            }

            uiAction.GetComponent<SimpleAnimation>().Play("b");
        }
        else
        {
            ResetUI();
        }
    }

    void Camera()
    {
        // The camera hint resets within 80 units of the goal, or while a direction is pressed
        // together with the Camera key. The && binds first.
        if(Vector2.Distance(player.transform.GetPos2D(), goal.GetPos2D()) <= 80 ||
            InputManager.instance.GetVectorAxisRaw() != Vector2.zero && InputManager.instance.GetKey(Code.Camera))
        {
            ResetUI();
        }
        else
        {
            if (fadeinFinish == false)
            {
                Fade("fadein", ref fadeinFinish, ref fadeoutFinish);
            }
            uiAction.GetComponent<SimpleAnimation>().Play("x");
            uiAction2.GetComponent<SimpleAnimation>().Play("camera");
        }
    }

    void ResetUI()
    {
        // Clearing both flags and the count makes the next show start a fresh fade-in.
        fadeoutFinish = false;
        fadeinFinish = false;
        currentFrame = 0;
        if (uiFadeAnim.isPlaying == true)
        {
            uiFadeAnim.Stop();
        }
        if(uiAction.GetComponent<SimpleAnimation>().isPlaying == true)
        {
            uiAction.GetComponent<SimpleAnimation>().Stop();
        }
        if (uiAction2 != null && uiAction2.GetComponent<SimpleAnimation>().isPlaying == true)
        {
            uiAction2.GetComponent<SimpleAnimation>().Stop();
        }
    }
}
