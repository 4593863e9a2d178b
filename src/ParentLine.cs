/*
 * Positions and draws one stage node in a grid of linked stages: Top, Bottom, Left and Right hold
 * neighbouring nodes, the node snaps to them, and a LineRenderer draws a line from each neighbour
 * to this node. Update runs that snap-and-draw path whenever a line renderer has been cached, then
 * applies visibility, which hides Extra nodes until the normal route is cleared. Outside play mode
 * it also sets up the line and takes its colour from a parent SelectStage. Editing a link in the
 * Inspector writes the reverse link onto the neighbour's ParentLine, so links are kept in pairs.
 * The wall sprite and the stage-number objects are found lazily among the children.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

/// <summary>
/// ExecuteInEditMode makes Update run in the editor as well, which is what lets EditLineSet and
/// EditSelectSet fire; RequireComponent guarantees GetComponent&lt;LineRenderer&gt; finds a
/// renderer.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
[ExecuteInEditMode]
class ParentLine: MonoBehaviour
{
    //Sceneの設定
    public StageParamater.paramater paramater;
    /// <summary>
    /// Neighbour nodes. A null slot means no link in that direction. A non-null slot is read as a
    /// ParentLine by OnSet without a null check.
    /// </summary>
    public GameObject Top;
    public GameObject Bottom;
    public GameObject Left;
    public GameObject Right;
    //--------------------------
    //番号で参照。StageManager、SelectStageで使用
    //階層の下が0スタートで２位以降が番号になる
    //--------------------------
    private LineRenderer line;//線描画
    /// <summary>
    /// Filled lazily by WallSprite from child index 2.
    /// </summary>
    private SpriteRenderer wall;//壁の色
    /// <summary>
    /// Filled lazily by StageNumbers from child indices 0 and 1.
    /// </summary>
    private List<GameObject> stageNumbers;//ステージ番号のシルエット
    /// <summary>
    /// Overwritten from the sibling index every time the play path runs NumberSet, so a value set
    /// through Number lasts only until then.
    /// </summary>
    private int number;//兄弟階層の番号
    //--------------------------
    //選択（クリア）状態
    //StageManager、SelectStageで設定
    //SelectStageではSceneの設定をしている
    //SelectStageの時は正確なparamater設定値を取得しない
    //--------------------------
    private bool clear;//ステージがクリアしているか
    private bool select;//ステージが選択されているか
    /// <summary>
    /// Rebuilt by SceneAdd from the non-null neighbours in Top, Bottom, Left, Right order. LineDraw
    /// reads it, and SetScenes can append to it until the next rebuild.
    /// </summary>
    private List<GameObject> scenes = new List<GameObject>();//接続先のシーンを格納する
    private Vector3 sub = new Vector3(40f, -40f);//壁サイズの調整用　EditSceneで設定

    // Update is called once per frame
    void Update()
    {
        //プレイ中の操作
        PlayingLineSet();

        //フラグに応じてアクディブ状態にする
        ActiveSet();

        //ゲーム中なら取る
        if (Application.isPlaying)
        {
            // In play mode the steps below are skipped, so the colour from SelectStage is only
            // applied while editing.
            return;
        }

        //エディット中の操作
        EditLineSet();

        //シーン選択の時の処理
        EditSelectSet();

    }
    //=================================================
    //アクティブ状態のの制御用
    private void ActiveSet()
    {
        //パラメータとフラグに応じて
        if (paramater == StageParamater.paramater.Extra)
        {
            // Extra nodes are shown only after the normal route is cleared; once deactivated, the
            // object gets no more Update calls and cannot reactivate itself.
            gameObject.SetActive(StageManager.normalClear);
        }
        //エディット時はアクティブのまま
        if (!Application.isPlaying)
        {
            // Overrides the Extra check in the editor so every node stays visible for layout.
            gameObject.SetActive(true);
        }
    }
    //=================================================
    //プレイ中にする操作
    private void PlayingLineSet()
    {
        //ラインがあったら
        if (Line != null)
        {
            //階層順を求める
            NumberSet();
            //親オブジェクトに合わせて動く
            MovePosition();
            //ライン座標を決める
            PositionSet();
            //ライン描画する
            LineDraw();
        }
    }
    //-------------------------------------------------
    //エディット中にする操作
    private void EditLineSet()
    {
        //ラインがなかったら取る
        if (line == null)
        {
            // Lazy setup of an 8-unit wide black line the first time Update runs outside play
            // mode.
            line = GetComponent<LineRenderer>();
            line.startWidth = 8f;
            line.endWidth = 8f;
            line.startColor = Color.black;
            line.endColor = Color.black;
        }
    }
    //-------------------------------------------------
    //ステージ選択シーンでの処理
    private void EditSelectSet()
    {
        //親オブジェクトがあったら
        if (transform.parent.GetComponent<SelectStage>() != null)
        {
            //親オブジェクトからカラーを取る。なかったら取る
            Color OpenCol = transform.parent.GetComponent<SelectStage>().OpenColor;
            //色を設定
            line.startColor = OpenCol;
            line.endColor = OpenCol;
            // The wall takes the same open colour as the line, so both match the parent
            // SelectStage.
            WallSprite.color = OpenCol;
        }
    }
    //=================================================
    //座標の設定用
    private void MovePosition()
    {
        //自身を含んだクリア状態フラグに応じて、シーンを繋げたリストを作る
        SceneAdd();
        //シーンからポジションを取る
        MoveTop();
        // The Move steps run in this order, so a later step wins any coordinate it overwrites. For
        // example, with Top and Left set, MoveLeft replaces the y that MoveTop just clamped.
        MoveBottom();
        MoveLeft();
        MoveRight();
    }
    //OPのように実行しても問題ないとおもいます。
    private void MoveTop()
    {
        if (Top == null)
        {
            return;
        }

        Vector3 scene = Top.transform.position;
        Vector3 pos = transform.position;

        // Copies the top neighbour's x and keeps y no higher than it. At y 50 with Top at y 20, y
        // becomes 20; at y 10 it stays 10.
        pos.y = (pos.y <= scene.y) ? pos.y : scene.y;
        pos.x = scene.x;
        transform.position = pos;
    }
    private void MoveBottom()
    {
        if (Bottom == null)
        {
            return;
        }

        Vector3 scene = Bottom.transform.position;
        Vector3 pos = transform.position;

        // Mirror of MoveTop: x is copied and y is kept at or above the bottom neighbour's y.
        pos.y = (pos.y > scene.y) ? pos.y : scene.y;
        pos.x = scene.x;
        transform.position = pos;
    }
    private void MoveLeft()
    {
        if (Left == null)
        {
            return;
        }

        Vector3 scene = Left.transform.position;
        Vector3 pos = transform.position;

        // Keeps x at or right of the left neighbour's x and copies its y.
        pos.x = (pos.x > scene.x) ? pos.x : scene.x;
        pos.y = scene.y;
        transform.position = pos;
    }
    private void MoveRight()
    {
        if (Right == null)
        {
            return;
        }

        Vector3 scene = Right.transform.position;
        Vector3 pos = transform.position;
        // Keeps x at or left of the right neighbour's x and copies its y.
        pos.x = (pos.x <= scene.x) ? pos.x : scene.x;
        pos.y = scene.y;
        transform.position = pos;
    }
    //-------------------------------------------------
    private void SceneAdd()
    {
        //一度リストを初期化して
        scenes = new List<GameObject>();

        // Starting from a fresh list drops anything added through SetScenes. The order set here is
        // the segment order that LineDraw uses.
        if (Top != null)
        {
            scenes.Add(Top);
        }
        if (Bottom != null)
        {
            scenes.Add(Bottom);
        }
        if (Left != null)
        {
            scenes.Add(Left);
        }
        if (Right != null)
        {
            scenes.Add(Right);
        }
    }
    //=================================================
    //接続先のシーン情報を取得
    public List<GameObject> GetScenes()
    {
        // Unlike SceneAdd, nulls are kept, so callers always get four slots: Top 0, Bottom 1, Left
        // 2, Right 3.
        List<GameObject> scenes = new List<GameObject>();

        scenes.Add(Top);
        scenes.Add(Bottom);
        scenes.Add(Left);
        scenes.Add(Right);

        return scenes;
    }
    //=================================================
    //接続先のシーンを追加
    public void SetScenes(GameObject obj)
    {
        //リストに入ってなかったら
        if (!scenes.Contains(obj))
        {
            //接続先のリストに追加する
            scenes.Add(obj);
        }

    }
    //=================================================
    public void LineDraw()
    {
        // Same lazy setup as EditLineSet; the call that performs it only configures the renderer
        // and draws nothing.
        if (line == null)
        {
            line = GetComponent<LineRenderer>();
            line.startWidth = 8f;
            line.endWidth = 8f;
            line.startColor = Color.black;
            line.endColor = Color.black;
            return;
        }

        //line始点は単純にリストの中を見て取ってくる
        //終点は兄弟階層から探してきて自分のインデックスに対応した子オブジェクト
        //座標取る
        int cnt = scenes.Count;

        #region 何をしているの
        //null情報の削除
        scenes.ForEach(i => { cnt = (i == null) ? cnt - 1 : cnt; });
        #endregion
        // Two points per non-null neighbour, alternating neighbour then self, so the polyline
        // passes back through this node between neighbours. Three neighbours give six points.
        line.positionCount = cnt * 2;

        for (int i = 0; i < scenes.Count(); i++)
        {
            if (scenes[i] != null)
            {
                // Points i*2 and i*2+1 give each list entry its own fixed pair of slots.
                line.SetPosition(i * 2, scenes[i].transform.position);
                line.SetPosition(i * 2 + 1, transform.position);
            }

            //落とし穴予防
            if (scenes[i].GetComponent<ParentLine>() == null ||
                scenes[i].GetComponent<ParentLine>().paramater != StageParamater.paramater.Normal)
            {
                // Before the normal route is cleared, a link to a node without a ParentLine or not
                // marked Normal collapses both points onto this node, so that segment is not
                // visible.
                if (!StageManager.normalClear)
                {
                    line.SetPosition(i * 2, transform.position);
                    line.SetPosition(i * 2 + 1, transform.position);
                }
            }
        }
    }
    //=================================================
    //エディット時の動き
    void OnValidate() //inspectorの値が更新された時呼ばれる
    {
        // Runs when Inspector values change: mirror the links onto the neighbours first, then
        // rebuild the list, then snap into line.
        OnSet();
        SceneAdd();
        // SceneAdd adds each slot separately, so the same object linked in two directions would
        // appear twice without Distinct.
        scenes = scenes.Distinct<GameObject>().ToList();
        PositionSet();//inspectorで値を更新した時の表示系を作る
    }
    //-------------------------------------------------
    private void OnSet()
    {
        //相手側の情報を設定する
        if (Top != null)
        {
            // The reverse link is written only when it differs, so setting A.Top to B makes
            // B.Bottom point to A.
            if (Top.GetComponent<ParentLine>().Bottom != this)
            {
                Top.GetComponent<ParentLine>().Bottom = this.gameObject;
            }
        }
        if (Bottom != null)
        {
            if (Bottom.GetComponent<ParentLine>().Top != this)
            {
                Bottom.GetComponent<ParentLine>().Top = this.gameObject;
            }
        }
        if (Left != null)
        {
            if (Left.GetComponent<ParentLine>().Right != this)
            {
                Left.GetComponent<ParentLine>().Right = this.gameObject;
            }
        }
        if (Right != null)
        {
            if (Right.GetComponent<ParentLine>().Left != this)
            {
                Right.GetComponent<ParentLine>().Left = this.gameObject;
            }
        }

    }
    //=================================================
    //接続先に合わせた位置の設定
    private void PositionSet()
    {
        //現在のポジション取る
        Vector3 pos = transform.position;
        //垂直方向から先に決める
        if (Top != null)
        {
            // Vertical links fix x (Top before Bottom) and horizontal links fix y (Left before
            // Right), so a node with Top and Left sits at (Top.x, Left.y).
            pos.x = Top.transform.position.x;
        }
        else if (Bottom != null)
        {
            pos.x = Bottom.transform.position.x;
        }
        if (Left != null)
        {
            pos.y = Left.transform.position.y;
        }
        else if (Right != null)
        {
            pos.y = Right.transform.position.y;
        }
        transform.position = pos;
    }
    //=================================================
    //階層順の情報
    public void NumberSet()
    {
        // Position among siblings under the same parent, 0 for the first child.
        number = transform.GetSiblingIndex();
    }
    public int Number { get { return number; } set { number = value; } }
    //=================================================
    //選択（クリア）状態
    public bool Clear
    {
        get { return clear; }
        set { clear = value; }
    }
    public bool Select
    {
        get { return select; }
        set { select = value; }
    }
    //=================================================
    //親オブジェクトから下請けの情報
    //壁
    public SpriteRenderer WallSprite
    {
        set
        {
            if (wall == null)//※OP
            {
                GameObject obj = transform.GetChild(2).gameObject;
                if (obj.GetComponent<SpriteRenderer>() != null)
                {
                    wall = obj.GetComponent<SpriteRenderer>();
                }

            }

            wall = value;
        }
        get
        {
            // The wall is looked up as the third child; if that child has no SpriteRenderer, wall
            // stays null and null is returned.
            if (wall == null)//OP
            {
                GameObject obj = transform.GetChild(2).gameObject;
                if (obj.GetComponent<SpriteRenderer>() != null)
                {
                    wall = obj.GetComponent<SpriteRenderer>();
                }

            }

            return wall;
        }


    }
    //-------------------------------------------------
    //ステージ番号のseting値用
    public List<GameObject> StageNumbers
    {
        set
        {
            if (stageNumbers == null)
            {
                stageNumbers = new List<GameObject>();
                for (int i = 0; i < 2; i++)
                {
                    stageNumbers.Add(transform.GetChild(i).gameObject);
                }
            }
            stageNumbers = value;
        }
        get
        {
            //null対策
            if (stageNumbers == null)
            {
                // Fallback when nothing was assigned: the first two children become the
                // stage-number objects.
                stageNumbers = new List<GameObject>();
                for (int i = 0; i < 2; i++)
                {
                    stageNumbers.Add(transform.GetChild(i).gameObject);
                }
            }
            return stageNumbers;
        }
    }
    //-------------------------------------------------
    //ステージSpriteのseting値用
    public SpriteRenderer StageSprite
    {
        set
        {
            SpriteRenderer sprite = transform.GetComponent<SpriteRenderer>();
            sprite = value;
        }
        get
        {
            // Reads the SpriteRenderer on this object on every call; nothing is cached.
            return transform.GetComponent<SpriteRenderer>();
        }
    }
    //-------------------------------------------------
    public LineRenderer Line
    {
        set
        {
            line = value;
        }
        get
        {
            return line;
        }
    }
}
