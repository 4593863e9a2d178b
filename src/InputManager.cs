/*
 * Acts as a single input service that lasts across scenes. The first instance becomes the static
 * instance, loads saved data and survives scene loads, and later copies destroy their GameObject.
 * Each frame Update samples the four stick directions against a 0.8 threshold and keeps the
 * previous frame's values, so the *Down methods report only the frame a direction is first pushed;
 * it then advances any running controller rumble. Button queries map game actions to keyboard keys
 * and named Input Manager buttons. Rumble starts with either SetValumTime overload and decays
 * along a curve in Shake until its time runs out or ShakeStop is called.
 */
using UnityEngine;
using XInputDotNetPure;

//====================================================
//[シーン共通]入力(InputManager)
//概要:入力システム 
//====================================================

public class InputManager : MonoBehaviour
{
    public static InputManager instance;

    [SerializeField]
    private ControlShakeParameter controlParameter;

    /// <summary>
    /// Total rumble duration in seconds, used in Shake to turn the remaining time into a ratio that
    /// goes from 1 down to 0.
    /// </summary>
    private float shakeFrame;
    private float shakeValum;

    /// <summary>
    /// Remaining rumble time, counted down by Time.deltaTime in Shake.
    /// </summary>
    private float frameCurrent;
    private float valumCurrent;

    AnimationCurve shakeCurver;

    bool isShakeStart;

    /// <summary>
    /// Current and previous frame states for each direction. Update copies current into previous
    /// before resampling, which is what lets the edge checks work.
    /// </summary>
    bool Right;
    bool RightPrev;
    bool Left;
    bool LeftPrev;
    bool Up;
    bool UpPrev;
    bool Down;
    bool DownPrev;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            SaveScript.Load();
        }
        else
        {
            Destroy(this.gameObject);
        }
        DontDestroyOnLoad(this.gameObject);
    }
    // Start is called before the first frame update
    void Start()
    {
        // Keys sit at time 1 with value 1 and at time 0 with value 0, matching the remaining-time
        // ratio that Shake evaluates.
        shakeCurver = AnimationCurve.EaseInOut(1f, 1f, 0f, 0f);
        isShakeStart = false;

    }

    // Update is called once per frame
    void Update()
    {
        // Previous values must be saved before the fresh reads below; in the reverse order every
        // *Down method would always return false.
        RightPrev = Right;
        LeftPrev = Left;
        UpPrev = Up;
        DownPrev = Down;

        Right = GetRight();
        Left = GetLeft();
        Up = GetUp();
        Down = GetDown();
               

        Shake();

        
    }
    public bool GetRight()
    { 
         // A raw axis value beyond 0.8 counts as pressed, so a slight tilt such as 0.5 is ignored.
         return Input.GetAxisRaw("Horizontal") > 0.8f;
    }
    public bool GetLeft()
    {
        return Input.GetAxisRaw("Horizontal") < -0.8f;
    }
      public bool GetUp()
    {
        return Input.GetAxisRaw("Vertical") > 0.8f;
    }
    public bool GetDown()
    {
        return Input.GetAxisRaw("Vertical") < -0.8f;
    }

       public bool GetRightDown()
    {
        // True only on the frame Right changes from false to true; holding the stick keeps it
        // false afterwards. It reads the values cached in Update, not the live axis.
        return Right && !RightPrev;
    }
      public bool GetLeftDown()
    {
        return Left && !LeftPrev;
    }
       public bool GetDownDown()
    {
        return Down && !DownPrev;
    }
 
       public bool GetUpDown()
    {
        return Up && !UpPrev;
    }

    public bool GAMEPAD()
    {
        // Any entry returned by GetJoystickNames counts as a connected pad.
        if (Input.GetJoystickNames().Length == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// キーの入力を返す
    /// スティックが動いたら
    /// 最大量に返す
    /// </summary>
    /// <param name="code"></param>
    /// <returns></returns>
    public float GetAxisRaw(Code code)
    {
        // Every stick and D-pad axis uses the same dead zone: a magnitude of 0.8 or less returns
        // 0, and larger values pass through unchanged. For example, a raw -0.9 returns -0.9 and a
        // raw 0.7 returns 0.
        switch (code)
        {
            case Code.Horizontal:
                if (Mathf.Abs(Input.GetAxisRaw("Horizontal")) > 0.8f) return Input.GetAxisRaw("Horizontal");
                return 0f;
            case Code.Vertical:
                if (Mathf.Abs(Input.GetAxisRaw("Vertical")) > 0.8f) return Input.GetAxisRaw("Vertical");
                return 0f;

            case Code.D_Pad_Hor:
                if (Mathf.Abs(Input.GetAxisRaw("D-Pad-H")) > 0.8f) return Input.GetAxisRaw("D-Pad-H");
                return 0f;
            case Code.D_Pad_Ver:
                if (Mathf.Abs(Input.GetAxisRaw("D-Pad-V")) > 0.8f) return Input.GetAxisRaw("D-Pad-V");
                return 0f;


            case Code.RightStick_Hor:
                if (Mathf.Abs(Input.GetAxisRaw("Right-H")) > 0.8f) return Input.GetAxisRaw("Right-H");
                return 0f;
            case Code.RightStick_Ver:
                if (Mathf.Abs(Input.GetAxisRaw("Right-V")) > 0.8f) return Input.GetAxisRaw("Right-V");
                return 0f;

            default:
                Debug.LogError("Keyが見つかりません");
                return 0f;
        }
    }

    /// <summary>
    /// 滑らかな値で値を返す
    /// </summary>
    /// <param name="code"></param>
    /// <returns></returns>
    public float GetAxis(Code code)
    {
        // Only Horizontal and Vertical are handled here; any other code logs an error and returns
        // 0.
        switch (code)
        {
            case Code.Horizontal:
                return Input.GetAxis("Horizontal");
            case Code.Vertical:
                return Input.GetAxis("Vertical");

            default:
                Debug.LogError("Keyが見つかりません");
                return 0f;
        }
    }
    /// <summary>
    /// Vecter2型でスティックの値を返す
    /// 最大量で返す
    /// </summary>
    /// <returns></returns>
    public Vector2 GetVectorAxisRaw()
    {
        return new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
    }

    /// <summary>
    /// Vecter2型で滑らかな値で返す
    /// </summary>
    /// <returns></returns>
    public Vector2 GetVectorAxis(Code code)
    {
        return new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
    }
   

    /// <summary>
    /// 長押し
    /// </summary>
    /// <param name="code"></param>
    /// <returns></returns>
    public bool GetKey(Code code)
    {
        switch (code)
        {
            case Code.Hold:
                // The non-short-circuit | polls every source, and the result is true if any key or
                // pad button matches.
                return Input.GetKey(KeyCode.C) | Input.GetButton("B");
            case Code.Jump:
                return Input.GetKey(KeyCode.Z) | Input.GetButton("A") | Input.GetKey(KeyCode.Space);
            case Code.Camera:
                return Input.GetKey(KeyCode.X)| Input.GetButton("X");

            default:
                Debug.LogError("Keyが見つかりません");
                return false;
        }


    }

    /// <summary>
    /// 押して帰ってきたら
    /// </summary>
    /// <param name="code"></param>
    /// <returns></returns>
    public bool GetKeyDown(Code code)
    {
        switch (code)
        {
            case Code.Hold:
                return Input.GetKeyDown(KeyCode.C) | Input.GetButtonDown("B");
            case Code.Jump:
                return Input.GetKeyDown(KeyCode.Z) | Input.GetKeyDown(KeyCode.Space) | Input.GetButtonDown("A");
            case Code.Camera:
                return Input.GetKeyDown(KeyCode.X) | Input.GetButtonDown("X");
            default:
                Debug.LogError("Keyが見つかりません");
                return false;
        }

    }
    /// <summary>
    /// 押してはなしたら
    /// </summary>
    /// <param name="code"></param>
    /// <returns></returns>
    public bool GetKeyUp(Code code)
    {
        switch (code)
        {
            case Code.Hold:
                return Input.GetKeyUp(KeyCode.C) | Input.GetButtonUp("B");
            case Code.Jump:
                return Input.GetKeyUp(KeyCode.Z) | Input.GetKeyUp(KeyCode.Space) | Input.GetButtonUp("A");
            case Code.Camera:
                return Input.GetKeyUp(KeyCode.X) | Input.GetButtonUp("X");
            default:
                Debug.LogError("Keyが見つかりません");
                return false;
        }

    }
    /// <summary>
    /// ゲーム終了
    /// </summary>
    /// <returns></returns>
    public bool ShutDown()
    {
        if (!GAMEPAD())
        {
            // Without a pad, holding Escape with LeftShift also counts; with a pad connected, only
            // Back plus Start is accepted.
            return (Input.GetButton("Back") && Input.GetButton("Start")) || (Input.GetKey(KeyCode.Escape) && Input.GetKey(KeyCode.LeftShift));
        }
        return (Input.GetButton("Back") && Input.GetButton("Start"));
        
    }
    /// <summary>
    /// ポーズ画面へ移行
    /// </summary>
    /// <returns></returns>
    public bool Pause()
    {
        // Fires only on the press frame. Escape is also part of the keyboard combo in ShutDown.
        return Input.GetButtonDown("Start") || Input.GetKeyDown(KeyCode.Escape) ;
    }
    /// <summary>
    /// 決定
    /// </summary>
    /// <returns></returns>
    public bool Decision()
    {
        // Decision accepts both pad A and pad B, while Jump uses only A and Hold uses only B.
        return  Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Z)
                || Input.GetButtonDown("A") || Input.GetButtonDown("B");
    }
    /// <summary>
    /// OとPの同時押し
    /// </summary>
    /// <returns></returns>
    public bool Open()
    {
        return Input.GetKey(KeyCode.O) && Input.GetKey(KeyCode.P);
    }
    //ストーリー冒頭に戻す
    public bool Init()
    {
        return Input.GetKey(KeyCode.E) && Input.GetKey(KeyCode.N) && Input.GetKey(KeyCode.D);
    }

    /// <summary>
    /// シェイクを再生
    /// </summary>
    private void Shake()
    {
        //シェイクを開始していなかったらリターン
        if (!isShakeStart) return;

        // The ratio frameCurrent / shakeFrame starts at 1 and falls toward 0, and the curve value
        // is scaled by shakeValum. For example, with time 0.5 and val 0.8, after 0.25 s the ratio
        // is 0.5 and the strength is about 0.4.
        frameCurrent -= Time.deltaTime;
        
        //もしシェイク時間が終ったら停止
        if (frameCurrent <= 0f)
        {
            // Clearing the flag still lets the lines below run once, so the last call sends the
            // curve's value at a ratio of 0 or below, which is 0.
            isShakeStart = false;
        }
        valumCurrent = shakeCurver.Evaluate(frameCurrent / shakeFrame) * shakeValum;
        GamePad.SetVibration(PlayerIndex.One, valumCurrent, valumCurrent);
    }

    /// <summary>
    /// シェイクを止める
    /// </summary>
    public void ShakeStop()
    {
        isShakeStart = false;
        // Sends zero directly, because Shake stops updating once the flag is cleared.
        GamePad.SetVibration(PlayerIndex.One, 0f, 0f);
    }

    /// <summary>
    /// バイブ（Inspectorの値を使う）
    /// </summary>
    public void SetValumTime()
    {
        // Both counters take the same value so the ratio starts at 1; calling this during a rumble
        // restarts it.
        frameCurrent = controlParameter.frame;
        shakeFrame = controlParameter.frame;
        shakeValum = controlParameter.valum;
        isShakeStart = true;
    }

    /// <summary>
    /// バイブ
    /// </summary>
    /// <param name="time"></param>
    /// <param name="val"></param>
    public void SetValumTime(float time, float val)
    {
        frameCurrent = time;
        shakeFrame = time;
        shakeValum = val;
        isShakeStart = true;
    }
}
