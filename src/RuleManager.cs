/*
 * Decides each frame whether a stage has ended. Leaving a margin around a 1280×720 frame centred
 * on the origin, or the player's embedded flag, sets over; clear is a public property that this
 * class only ever resets. Over starts the fade-out and reloads the scene once the fade has
 * finished. Clear records the stage in StageManager.Clears, centres the wipe near the goal and,
 * once the fade has finished, loads the scene chosen by GetSceneNumber. The result checks are
 * skipped while the pause menu reports IsMove.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using static UnityEngine.Mathf;

public class RuleManager : MonoBehaviour
{
    public bool clear { get; set; }

    private GameObject player;

    //カメラ
    private Vector2 leftTop;
    private Vector2 rightBottom;

    private Goal goal;

    private bool over;

    private GameObject fadeOut;
    private GameObject pause;

    private void Awake()
    {
        fadeOut = GameObject.Find("FadeOut");
        ScreenSet();
        GoalSet();
        PauseSet();
        // Marks the current stage as selected as soon as its scene loads.
        SetSelectNumber();
    }

    private void Start()
    {
        over = false;
        clear = false;

        player = GameObject.FindGameObjectWithTag("Player");
    }


    private void Update()
    {
        // Checked before the pause test, so quitting also works while paused.
        ShutDown();

        if (pause != null)
        {
            if (pause.GetComponent<PauseScene>().IsMove())
            {
                return;
            }
        }

        if (player == null)
        {
            return;
        }
        Result();
    }

    private void PauseSet()
    {
        if (GameObject.Find("Pause") != null)
        {
            pause = GameObject.Find("Pause");
        }
    }

    //カメラの基本枠作成
    //前提処理。
    private void ScreenSet()
    {
        Vector2 screen = new Vector2(1280, 720);
        // leftTop becomes (-640, 360) and rightBottom becomes (640, -360).
        leftTop = screen / 2;
        leftTop.x *= -1;
        rightBottom = screen / 2;
        rightBottom.y *= -1;
    }
    private void GoalSet()
    {
        if (GameObject.FindWithTag("Goal") != null)
        {
            goal = GameObject.FindWithTag("Goal").GetComponent<Goal>();
        }

    }
    private void ShutDown()
    {
        if (InputManager.instance.ShutDown())
        {
            InputManager.instance.ShakeStop();
            Application.Quit();
        }
    }
    //リロード
    private void Retry()
    {
        if (!FadeFinish())
        {
            return;
        }
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        AudioManager.instance.Stop(AudioKey.Stage);
    }

    public void GameOver()
    {
        // Once clear is set, game over is ignored.
        if (clear)
        {
            return;
        }

        over = true;
    }

    private void GameClear()
    {
        // The Title scene records nothing; any other scene marks Clears at build index minus 3.
        if (SceneManager.GetActiveScene().name == "Title") { return; }
        //解放
        StageManager.Clears[GetBuildNumber() - 3] = true;

    }
    private void Over()
    {
        if (!over)
        {
            return;
        }

        fadeOut.GetComponent<WipeFade>().fadeStart = true;
        Retry();

    }
    private void Clear()
    {
        if (!clear)
        {
            return;
        }

        GameClear();
        Vector2 pos;
        Vector2 fixPos = TransformEx.GetPos2D(goal.transform);
        // The wipe centre is placed 60 units below the goal.
        pos = new Vector2(fixPos.x, TransformEx.GetPos2D(goal.transform).y - 60);
        fadeOut.GetComponent<WipeFade>().clearPos = pos;
        if (FadeFinish())
        {
            SceneManager.LoadScene(GetSceneNumber());
            AudioManager.instance.Stop(AudioKey.Stage);
        }

        TitleFinish();
    }
    private void Result()
    {
        //プレイヤーポジションどんだけいったん？
        Vector3 pos = player.transform.position;


        // With the default frame, the limits are x below -740 or above 740, and y below -460 or
        // above 860; the top allows 500 beyond the frame, and the other sides allow 100.
        if (pos.x < leftTop.x - 100 ||
            pos.x > rightBottom.x + 100 ||
            pos.y < rightBottom.y - 100 ||
            pos.y > leftTop.y + 500 ||
            clear ||
            over ||
            player.transform.GetChild(0).GetComponent<EmbeddedReset>().isEmbedded.Value
            )
        {
            // Leaving the frame or being embedded fails the stage (ignored once clear is set);
            // Over and Clear each act only on their own flag.
            GameOver();
            Over();
            Clear();
        }
    }

    //カメラ制御用枠取得
    public Vector2 RightBottom()
    {
        return rightBottom;
    }
    public Vector2 LeftTop()
    {
        return leftTop;
    }

    private bool FadeFinish()
    {
        return fadeOut.GetComponent<WipeFade>().fadeFinish;
    }
    //タイトルシーンだったら
    private void TitleFinish()
    {
        Scene scene = SceneManager.GetActiveScene();
        if (scene.name != "Title") { return; }
        //stageselectに飛ぶ
        if (FadeFinish())
        {
            SceneManager.LoadScene("StageSelect");
        }
    }

    //--------------------------------
    //OP
    private int GetSceneNumber()
    {
        // The next build index; at or past the last scene it returns to build index 2.
        int addnum = SceneManager.GetActiveScene().buildIndex + 1;
        //シーン総数-1でTitle前でとまる
        if (addnum >= SceneManager.sceneCountInBuildSettings)
        {
            return 2;
        }

        //新規ゲーム以外
        if (GetBuildNumber() < StageManager.BaseCount())
        {
            // Scenes below BaseCount return to build index 1.
            return 1;
        }

        //本処理

        StageManager.Number = GetBuildNumber() - StageManager.BaseCount();

        // addnum now holds the stage number relative to BaseCount instead of a build index.
        addnum = StageManager.Number;
        // Finishing the last normal stage for the first time sets normalClear and jumps to the
        // last scene in the build.
        if (StageManager.Number == StageManager.NormalLast() && !StageManager.normalClear)
        {
            StageManager.normalClear = true;
            return SceneManager.sceneCountInBuildSettings - 1;
        }

        // With exactly one uncleared branch, NotClear replaces addnum with that branch, and its
        // build index is BaseCount higher.
        if (NextScene(addnum))
        {
            NotClear(ref addnum);
            return addnum + StageManager.BaseCount();

        }
        return GetNextScene(addnum);
    }
    //-------------------------------------------------
    //次のシーン取ってくる
    private int GetNextScene(int number)
    {
        //進路がないなら戻る
        if (BranchCount(number) == 0)
        {
            // Reached only when no branch is uncleared. Sorted ascending, the first branch above
            // the current stage wins, so branches {1, 4, 6} from stage 3 give 4, which is build
            // index 7.
            int[] vs = StageManager.GetBranchNumber(number);
            int num = 0;
            int sub = 0;
            //後退を優先するようにする
            System.Array.Sort(vs);
            List<int> vslist = new List<int>(vs);
            for (int i = 0; i < vslist.Count; i++)
            {
                if (vslist[i] > number)
                {
                    return vslist[i] + 3;
                }
            }

            //数値の差が少ないところに飛ぶ
            for (int i = 0; i < vs.Length; i++)
            {
                // Tracks the branch at the smallest distance from the current stage; while sub is
                // 0 every entry replaces it.
                if (Abs(vs[i] - number) <= sub || sub == 0)
                {
                    sub = Abs(vs[i] - number);
                    num = vs[i];
                }
            }

            //大きな値なら前後
            if (number < num)
            {
                return num + 3;
            }
        }
        // Two or more uncleared branches, or no target found, return to stage select.
        return 2;
    }
    //-------------------------------------------------
    //ビルドインデックス(ウィンドウ左上が０で始まる数字)だけ簡潔に取れる子
    private int GetBuildNumber()
    {
        return SceneManager.GetActiveScene().buildIndex;
    }
    //-------------------------------------------------
    //分岐数
    private int BranchCount(int number)
    {
        // Counts branches from this stage that are not yet cleared.
        int[] Vs = StageManager.GetBranchNumber(number);//分岐を作成LN
        int cnt = 0;
        for (int i = 0; i < Vs.Length; i++)
        {
            if (!StageManager.Clears[Vs[i]])
            {
                cnt++;
            }
        }
        return cnt;
    }
    //-------------------------------------------------
    //クリアした
    private void NotClear(ref int number)
    {
        if (!NextScene(number)) return;

        int[] Vs = StageManager.GetBranchNumber(number);//分岐を作成

        // Keeps the last uncleared branch; because this only runs when exactly one exists, it is
        // that branch.
        for (int i = 0; i < Vs.Length; i++)
        {
            if (!StageManager.Clears[Vs[i]])
            {
                number = Vs[i];
            }
        }
    }

    //-------------------------------------------------
    //次の地点が一つか
    private bool NextScene(int number)
    {
        return BranchCount(number) == 1;
    }

    private void SetSelectNumber()
    {
        //本来のシーン配列が0で始まってないので-3
        Scene scene = SceneManager.GetActiveScene();
        // Build index minus 3, floored at 0; the range check skips stages past the end of Selects.
        int number = (scene.buildIndex - 3 > 0) ? scene.buildIndex - 3 : 0;//--0が通る可能性
        if (number < StageManager.Selects.Count)
        {
            StageManager.Selects[number] = true;
        }
    }
}
