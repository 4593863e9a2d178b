/*
 * Drives a wipe fade centred on the player. Each frame the object goes to the player's position
 * clamped to a screen-sized box around the origin, or to clearPos, or to a fixed point without a
 * player. Once fadeStart is true, the chosen fadeIn or fadeOut clip plays until about one second
 * of game time has passed, after which fadeFinish stays true. Playing and nowTime let other
 * scripts check progress.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

public class WipeFade : MonoBehaviour
{
    [SerializeField]
    Fade fadeState;
    [SerializeField]
    bool PlayOnAwake;
    [HideInInspector]
    public bool fadeStart;
    Material wipeCircle;    
    float radius;
    float framerate;
    float currentFrame;
    SimpleAnimation fadeAnim;
    Vector2 leftTop;
    Vector2 rightBottom;
    Transform player;
    [HideInInspector]
    public bool isReturn;
    [HideInInspector]
    public Vector2 clearPos;
    
    //フェードが改装時に使用したフェードが再生中でないか
    //再生中なら次のシーンに行かない
    public bool fadeFinish { get; private set; }
    void Awake()
    {
        fadeStart = PlayOnAwake;

        if (GameObject.FindGameObjectWithTag("Player") != null)
        {
            player = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        clearPos = Vector2.zero;
        GetPos();
        fadeAnim = this.GetComponent<SimpleAnimation>();
        currentFrame = 0;
        fadeFinish = false;

        // timeScale is forced to 1 here and on every Play call, so the fade advances on deltaTime
        // even if time had been paused.
        Time.timeScale = 1;

        // The sound named main is set back to full volume, and the Find needs such a sound to
        // exist.
        AudioManager.instance.sounds.Find((x) => x.name == "main").source.volume = 1;
    }
    // Update is called once per frame
    void Update()
    {
        GetPos();
        framerate = fadeAnim.clip.frameRate;

        //フェードしない状態だったら帰る
        if(fadeStart == false)
        {
            return;
        }

        if(fadeFinish == true)
        {
            return;
        }
        //inがフェードインのアニメーションを再生する
        if (fadeState == Fade.fadeIn)
        {
            Play("fadeIn");
        }
        else if (fadeState == Fade.fadeOut)
        {
            Play("fadeOut");
        }
    }

    void Play(string name)
    {
        Time.timeScale = 1;
        fadeAnim.Play(name);
        currentFrame += framerate * Time.deltaTime;
        if(currentFrame > framerate)
        {
            fadeFinish = true;
        }
    }

    #region Pos
    /// <summary>
    /// ウイップのポジションを取得する
    /// </summary>
    void GetPos()
    {
        if (isReturn == true)
        {
            return;
        }
        if (player == null)
        {
            transform.SetPos2D(new Vector2(640, 360));
            return;
        }
        // A non-zero clearPos overrides player tracking. Start sets it to zero, so tracking
        // applies until another script assigns it.
        if (clearPos != Vector2.zero)
        {
            transform.SetPos2D(clearPos);
            return;
        }

        if (transform.GetPos2D() == player.GetPos2D())
        {
            return;
        }
        transform.SetPos2D(player.GetPos2D());
        ScreenSet();
        Vector2 pos = player.GetPos2D();
        // x is clamped to the range from -width/2 to width/2, and y to the range from -height/2 to
        // height/2. On a 1280x720 screen, a player at (900, -500) puts the wipe at (640, -360).
        pos.x = (pos.x < leftTop.x) ? leftTop.x :
                (rightBottom.x < pos.x) ? rightBottom.x : pos.x;

        pos.y = (pos.y < rightBottom.y) ? rightBottom.y :
                (leftTop.y < pos.y) ? leftTop.y : pos.y;

        transform.SetPos2D(pos);
    }

    public void SetPos(Vector3 center)
    {
        transform.SetPos2D(center);
    }

    /// <summary>
    /// 座標の最大最小を取得する
    /// </summary>
    void ScreenSet()
    {
        Vector2 screenSize = new Vector2(Screen.width, Screen.height);
        leftTop = screenSize / 2;
        leftTop.x *= -1;
        rightBottom = screenSize / 2;
        rightBottom.y *= -1;
    }
    #endregion

    /// <summary>
    /// フェードしているかどうかをset & get
    /// </summary>
    /// <returns></returns>
    public bool Playing()
    {
        // True from the first Play call until the fade completes. currentFrame is set to 0 only in
        // Start, so after a finished fade this stays false.
        return currentFrame > 0 && fadeFinish == false;
    }

    public float nowTime
    {
        get {
            // currentFrame gains framerate per second of game time, so this is roughly the seconds
            // elapsed in the fade, ending just above 1.
            return currentFrame / framerate;
        }
        
    }
}
