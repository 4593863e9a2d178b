/*
 * Runs the in-stage pause menu. The pause input toggles isPause and Time.timeScale, up and down
 * move a cursor over the buttons, and the decision input turns the cursor position into an action
 * flag. Choosing an action only clears the pause and starts the fade-out; Command checks every
 * frame and performs the scene load, quit or reset once the fade reports finished. Pause input is
 * ignored while either wipe plays, and also while a player exists whose IsIn is false. The
 * remaining skip count is drawn as digit images built in Start, and other scripts poll IsMove,
 * GetIsPause, GetIsNotClear and PauseEnd.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using XInputDotNetPure;


public class PauseScene : MonoBehaviour
{
    [SerializeField]
    private GameObject canvas;
    [SerializeField]
    private GameObject[] buttons;

    private bool isPause;
    private bool isRetry;
    private bool isSelect;
    private bool isTitle;
    private bool isSkip;
    private bool isNotClear;
    private bool isEnd;
    private bool isOpen;//プレイヤーが遊べるように
    private bool gameInit;
    private GameObject fadeIn;
    private GameObject fadeOut;
    private GameObject player;

    /// <summary>
    /// One Image object per digit of skipRemit, left to right.
    /// </summary>
    private GameObject[] numChilds;

    /// <summary>
    /// Cursor index into buttons as read by Decision: 0 skip, 1 back, 2 retry, 3 select, 4 title, 5
    /// end.
    /// </summary>
    private int number;

    /// <summary>
    /// Copy of isPause taken before this frame's input is read, so PauseEnd reports true from the
    /// frame the menu closes until the next NotPause.
    /// </summary>
    private bool befPause;

    private Text sceneName;

    private StartManager startManager;

    private void Start()
    {
        // The cursor starts on back.
        number = 1;//sceneselect
        SkipSet();
        NumberSet();//残り回数の表示
        FlagInit();
        befPause = isPause;
        // Update reads both wipe objects without a null check.
        fadeIn = GameObject.Find("FadeIn");
        fadeOut = GameObject.Find("FadeOut");
        player = GameObject.FindGameObjectWithTag("Player");
        // The stage number is the build index minus 3, so build index 3 is stage 0.
        StageManager.Number = SceneManager.GetActiveScene().buildIndex - 3;
        if (GameObject.Find("StartManager") != null)
        {
            startManager = GameObject.Find("StartManager").GetComponent<StartManager>();
        }
        if (GameObject.Find("NamePallet") != null)
        {
            // The scene name is the Text on the first child of NamePallet.
            sceneName = GameObject.Find("NamePallet").transform.GetChild(0).GetComponent<Text>();
        }
    }
    private void Update()
    {
        //各コマンド数はボタン数-1
        //running
        //プレイヤー以外はフェード後動かさない
        //フェードが終わったらTimeScale戻して動かさない
        //canvas表示後・フェード前も動かさないとする

        Command();
        // NotPause runs before the fade and player checks, so whenever the game is unpaused the
        // menu is hidden and the cursor is reset, even during a fade.
        NotPause();
        //泣きの入れ子。Startで含めようとしたらうまくいかなかった。
        //フェードしてたら待つ
        if (fadeIn.GetComponent<WipeFade>().Playing() || fadeOut.GetComponent<WipeFade>().Playing())
        {
            // Time keeps running during a wipe so it can play, and no pause input is read.
            Time.timeScale = 1;
            return;
        }
        //プレイヤーがいない or プレイヤーがインしていないなら
        //インしていない：プレイヤーがゴールに入っていない。
        if (player != null)
        {
            // With no player this check is skipped; with one, the menu can open only while IsIn is
            // true.
            if (!player.GetComponent<PlayerControl>().IsIn)
            {
                return;
            }
        }

        Press();
        // timeScale 0 freezes time-scaled movement while the menu is open.
        Time.timeScale = isPause ? 0 : 1;

        if (!isPause)
        {
            return;
        }

        Pauseing();

    }
    private void NotPause()
    {
        befPause = isPause;

        if (!isPause)
        {
            number = 1;
            SetActive();
        }
    }
    private void Pauseing()
    {
        SetActive();
        Move();
        Load();
    }
    private void SetActive()
    {
        canvas.SetActive(isPause);

        for (int i = 0; i < numChilds.Length; i++)
        {
            numChilds[i].SetActive(isPause);
        }
        // The scene name's alpha follows the pause state only when a StartManager exists and
        // reports IsAlpha.
        if (startManager != null && startManager.IsAlpha)
        {
            Color color = sceneName.color;
            color.a = (isPause) ? 1 : 0;
            sceneName.color = color;
        }
    }

    private void SkipSet()
    {
        if (StageManager.normalClear)
        {
            // After the normal route is cleared, skips are set to zero and any button whose name
            // contains Skip is greyed.
            StageManager.skipRemit = 0;
            foreach (var obj in buttons)
            {
                if (obj.name.Contains("Skip"))
                {
                    obj.GetComponent<Button>().image.color = Color.gray;
                }
            }
        }
    }

    private void NumberSet()
    {
        // Number of digits in skipRemit; for example, 12 gives two digit objects.
        int length = StageManager.skipRemit.ToString().Length;//文字列数
        Sprite[] nums = Resources.LoadAll<Sprite>("PixelSprite/Number");

        numChilds = new GameObject[length];
        for (int i = 0; i < length; i++)
        {
            NumberAdd(ref numChilds, length, i);
            NumberImage(ref numChilds, ref nums, i);
            numChilds[i].SetActive(false);
        }
    }
    private void NumberAdd(ref GameObject[] numchilds, int length, int i)
    {
        //生成
        numChilds[i] = Instantiate(new GameObject(), Vector2.zero, Quaternion.identity);
        // Parented to the canvas. The x offset right-aligns the digits: with two digits, digit 0
        // sits at x 140 and digit 1 at x 170, both at y 135.
        numChilds[i].transform.parent = canvas.transform;
        //名前
        numChilds[i].name = StageManager.skipRemit.ToString()[i].ToString();
        //ポジション
        numChilds[i].transform.localPosition = new Vector3(200 - (length - i) * 30, 135f);
        //スケール
        numChilds[i].transform.localScale = Vector3.one * 0.4f;
        //イメージコンポーネント
        numChilds[i].AddComponent<Image>();
    }

    private void NumberImage(ref GameObject[] numchilds, ref Sprite[] nums, int i)
    {
        // The digit character's value, for example 7, is used as an index into the sprites loaded
        // from PixelSprite/Number.
        Image image = numChilds[i].GetComponent<Image>();

        //入れる数を取得
        //スプライトをセット
        image.sprite = nums[int.Parse(StageManager.skipRemit.ToString()[i].ToString())];

        //カラーエラーを消すため
        image.color = new Color(0, 255, 255);
    }

    //=================================================
    //フラグ初期化
    private void FlagInit()
    {
        // isPause and isOpen are left out and keep their current values.
        isRetry = false;
        isSelect = false;
        isTitle = false;
        isSkip = false;
        isNotClear = false;
        isEnd = false;
        gameInit = false;
    }
    //=================================================
    //移動
    private void Move()
    {
        // Counts branches from the current stage that are not yet selected; Up and Down read it to
        // keep the cursor off skip (0) when none remain.
        int select = 0;
        foreach (var branch in StageManager.GetBranchNumber(StageManager.Number))
        {
            if (!StageManager.Selects[branch])
            {
                select++;
            }
        }

        Up(ref select);
        Down(ref select);

        SelectTag();
    }
    //=================================================
    private void Up(ref int select)
    {
        if (InputManager.instance.GetUpDown())
        {
            number--;
            if (number < 0)
            {
                number = 0;
            }


            // With no unselected branch, skip has nothing to open, so the cursor is pushed back to
            // back (1).
            if (select <= 0 && number <= 0)
            {
                number = 1;
            }

            // With no skip left, or on the last normal stage, the cursor cannot go above back (1).
            if ((StageManager.skipRemit <= 0 || StageManager.Number == StageManager.NormalLast()) && number <= 1)
            {
                number = 1;
            }

            AudioManager.instance.PlayOnShot(AudioKey.Move);

        }
    }
    //=================================================
    private void Down(ref int select)
    {
        if (InputManager.instance.GetDownDown())
        {
            number++;
            // Clamped to the last button.
            if (number > buttons.Length - 1)
            {
                number = buttons.Length - 1;
            }

            if (select <= 0 && number <= 0)
            {
                number = 1;
            }

            if (StageManager.skipRemit <= 0 && number <= 0)
            {
                number = 1;
            }

            AudioManager.instance.PlayOnShot(AudioKey.Move);

        }
    }
    //=================================================
    private void Press()
    {
        // Pause toggles from the pad or from Escape, and vibration is stopped on each toggle.
        if (InputManager.instance.Pause() || Input.GetKeyDown(KeyCode.Escape))
        {
            InputManager.instance.ShakeStop();
            isPause = !isPause;
            AudioManager.instance.PlayOnShot(AudioKey.Pause);
        }
    }
    //-------------------------------------------------
    //選択ボタンの指示
    public void SelectTag()
    {
        // Index 0 of PauseTile is the highlighted tile and index 1 the normal tile.
        Sprite[] spries = Resources.LoadAll<Sprite>("PixelSprite/PauseTile");


        for (int i = 0; i < buttons.Length; i++)
        {
            Image image = buttons[i].GetComponent<Image>();

            if (i == number)
            {
                image.sprite = spries[0];
                continue;
            }

            image.sprite = spries[1];
        }
    }
    //=================================================
    //インスペクター操作系
    //通常コマンド
    private void Load()
    {
        // OpenCommand and InitCommand are checked before Decision; each of the three can clear
        // isPause and start the fade.
        OpenCommand();
        InitCommand();
        Decision();
    }
    public bool IsMove()
    {
        // True while paused or while any action is waiting for its fade; RuleManager skips its
        // result checks while this holds.
        return isPause || isRetry ||
                isSelect || isTitle ||
                isSkip || isEnd || isOpen || gameInit;
        //全部bool
        //どれかがtrueなら1、falseなら0でゼロ以上ならtrue、0ならfalse
    }
    //-------------------------------------------------
    public bool GetIsNotClear()
    {
        return isNotClear;
    }
    //-------------------------------------------------
    public bool GetIsPause()
    {
        return isPause;
    }
    //=================================================
    //Fintしたらやる
    private void Command()
    {
        //終わったら
        if (!FadeFinish())
        {
            return;
        }
        // Each of these returns unless its own flag is set, so only the action chosen earlier acts
        // once the fade has finished.
        Retry();
        Select();
        Title();
        Skip();
        End();
        OpenAllStage();
        GameInit();
    }
    //-------------------------------------------------
    private void Decision()
    {
        if (!InputManager.instance.Decision())
        {
            return;
        }
        AudioManager.instance.PlayOnShot(AudioKey.Decision);

        // Back only closes the menu. Every other choice starts the fade-out and marks the exit as
        // not a clear.
        if (number == 1)//back
        {
            isPause = false;
            return;
        }

        fadeOut.GetComponent<WipeFade>().fadeStart = true;
        isPause = false;
        if (number == 0)//skip
        {
            isSkip = true;
        }
        if (number == 2)//retry
        {
            isRetry = true;
        }
        if (number == 3)//select
        {
            isSelect = true;
        }
        if (number == 4)//title
        {
            isTitle = true;
        }
        if (number == 5)//End
        {
            isEnd = true;
        }

        isNotClear = true;//選択肢に入った。クリアじゃない。
    }
    //=================================================
    //通常コマンド
    private void Retry()
    {
        if (!isRetry)
        {
            return;
        }
        Scene scene = SceneManager.GetActiveScene();
        // Vibration is set to zero before the reload.
        GamePadShake(0);
        SceneManager.LoadScene(scene.buildIndex);
    }
    private void Select()
    {
        if (!isSelect)
        {
            return;
        }
        // Build index 2 is the stage select scene.
        SceneManager.LoadScene(2);
    }
    private void Skip()
    {
        // Skip requires at least one skip left.
        if (StageManager.skipRemit <= 0) { return; }

        if (!isSkip)
        {
            return;
        }

        {
            // cnt counts branches that were not yet selected, and val keeps the last of them;
            // every branch is then marked selected.
            int cnt = 0;
            int val = 0;

            foreach (var branch in StageManager.GetBranchNumber(StageManager.Number))
            {
                cnt++;
                if (StageManager.Selects[branch]) { cnt--; }
                else { val = branch; }
                StageManager.Selects[branch] = true;
            }

            //数減らして
            StageManager.skipRemit--;
            SaveScript.SetFlag();
            // Exactly one newly opened branch jumps straight to it, for example branches {4, 5}
            // with 4 already selected give val 5 and build index 8. Any other count returns to
            // stage select.
            if (cnt == 1)
            {
                //ジャンプはシーン設定の際Titleを一個超えてるのが4だから
                SceneManager.LoadScene(val + 3);
            }
            else
            {
                SceneManager.LoadScene(2);
            }

        }
    }
    private void Title()
    {
        if (!isTitle)
        {
            return;
        }
        AudioManager.instance.Stop(AudioKey.Title);
        // The title audio is stopped before loading build index 1.
        SceneManager.LoadScene(1);
    }
    private void End()
    {
        if (!isEnd)
        {
            return;
        }
        Application.Quit();
    }
    //=================================================
    //デバッグ用シーン解放コマンド
    private void OpenAllStage()
    {
        if (!isOpen)
        {
            return;
        }
        // Marks every stage as selected, then loads stage select.
        for (int i = 0; i < StageManager.Selects.Count; i++)
        {
            StageManager.Selects[i] = true;
        }
        SceneManager.LoadScene(2);
    }
    //-------------------------------------------------
    private void OpenCommand()
    {
        if (!InputManager.instance.Open())
        {
            return;
        }

        InputManager.instance.ShakeStop();

        // Ignored when every stage is already selected.
        if (!StageManager.Selects.Contains(false))
        {
            return;
        }
        isOpen = true;
        fadeOut.GetComponent<WipeFade>().fadeStart = true;//fade再生
        isPause = false;
        isNotClear = true;//選択肢に入った。クリアじゃない。
    }
    //=================================================
    //初期化コマンド
    private void InitCommand()
    {
        if (!InputManager.instance.Init())
        {
            return;
        }

        InputManager.instance.ShakeStop();


        gameInit = true;
        fadeOut.GetComponent<WipeFade>().fadeStart = true;//fade再生
        isPause = false;
        isNotClear = true;//選択肢に入った。クリアじゃない。

    }
    private void GameInit()
    {
        if (!gameInit)
        {
            return;
        }

        AudioManager.instance.Stop(AudioKey.Title);

        // StageManager is reset before loading build index 0.
        StageManager.Init();//シーン情報の初期化
        SceneManager.LoadScene(0);
    }
    //=================================================
    //コントローラ振動
    private void GamePadShake(float _shakepower)
    {
        // Both motors of pad one get the same power, and 0 stops vibration.
        GamePad.SetVibration(PlayerIndex.One, _shakepower, _shakepower);
    }
    //-------------------------------------------------
    private bool FadeFinish()
    {
        return fadeOut.GetComponent<WipeFade>().fadeFinish;
    }

    //pauseを終了した時。
    public bool PauseEnd()
    {
        // True only between the frame the menu closes and the next NotPause.
        return befPause && !isPause;
    }
}
