/*
 * Decides when an object counts as embedded. That happens at once on a Needle trigger, or after
 * framTime seconds of overlap found by HitCollision. Outside the Title, Opening and Clear scenes,
 * HitCollision overlaps the parent's shape each frame, records the first matching tag in hitName
 * or moves it to exitHitName, and advances the timer. Subscriptions made in Start begin or cancel
 * the count unless State is holding.
 */
using UnityEngine.SceneManagement;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

public class EmbeddedReset : MonoBehaviour
{
    [HideInInspector]
    public BoolReactiveProperty isEmbedded = new BoolReactiveProperty(false);
    public Subject<Unit> OnReset = new Subject<Unit>();
    [HideInInspector]
    public GimmickState State;

    /// <summary>
    /// A ReactiveProperty only notifies on a changed value, so touching the same tag over many
    /// frames starts the count once.
    /// </summary>
    private StringReactiveProperty hitName = new StringReactiveProperty(string.Empty);
    private StringReactiveProperty exitHitName = new StringReactiveProperty(string.Empty);
    /// <summary> PauseObj Referens </summary>
    private GameObject objectPool = null;

    private List<Collider2D> oneWayWall = null;

    /// <summary> 1フレーム分止めるフレーム時間 </summary>
    [SerializeField] private float framTime = 0.05f;

    [Header("生成位置オブジェクト")]
    public Transform creatorObj;

    /// <summary>リセットをかけるまでのフレーム時間</summary>
    public float resetLoadTime;

    private float currentTime = 0.0f;
    private List<Collider2D> hit;
    private bool IsEmbeddedCountStart;

    // Create.
    void Awake()
    {
        // ポーズ用オブジェクトプール参照.
        if (GameObject.Find("ObjectPool") != null) objectPool = GameObject.Find("ObjectPool");
    }

    // Use this for initialization
    void Start()
    {
        State = GimmickState.normal;
        oneWayWall = new List<Collider2D>();
        IsEmbeddedCountStart = false;

        HitName();
        HitExitName();
    }

    void FixedUpdate()
    {
        // nullなら終了.
        if (objectPool == null) return;

        // The pool's colliders are re-read every physics step, so later additions on layer 11 are
        // also ignored.
        DeleteOneWaywallCollision();
    }

    // Update is called once per frame
    void Update()
    {
        if (SceneManager.GetActiveScene().name != "Title")
        {
            if (SceneManager.GetActiveScene().name != "Opening")
            {
                if (SceneManager.GetActiveScene().name != "Clear")
                {
                    HitCollision();
                }

            }

        }
    }

    /// <summary>
    /// isEmbedded is cleared before OnReset subscribers are notified.
    /// </summary>
    public void Reset()
    {
        isEmbedded.Value = false;
        OnReset.OnNext(Unit.Default);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // Needle contact skips the framTime delay.
        if (!col.CompareTag("Needle")) return;

        // それぞれに当たったオブジェクトにかかったフラグを立てる
        isEmbedded.Value = true;
    }

    /// <summary>
    /// 指定された時間引っかかり続けば挿入される(!!判定の少し緩和)
    /// </summary>
    void FramTime()
    {
        // For example, with framTime 0.05 at about 60 frames per second, roughly three frames pass
        // before isEmbedded is set. Counting then stops until hitName changes to a new tag.
        if (!IsEmbeddedCountStart) return;

        currentTime += Time.deltaTime;

        if (currentTime < framTime) return;

        isEmbedded.Value = true;
        IsEmbeddedCountStart = false;
        currentTime = 0.0f;
    }

    /// <summary>
    /// ポーズ用オブジェクトプール内に預けられた全colliderデータをリスト化し、OneWayWallとの当たり判定を消す.
    /// </summary>
    void DeleteOneWaywallCollision()
    {
        oneWayWall.Clear();

        oneWayWall = objectPool.transform.GetComponentsInChildren<Collider2D>().ToList();
        for (int i = 0; i < oneWayWall.Count; i++)
        {
            if (oneWayWall[i].gameObject.layer == 11)
            {
                Physics2D.IgnoreCollision(GetComponent<Collider2D>(), oneWayWall[i]);
            }
        }
    }

    /// <summary>
    /// 本体が親オブジェクトにしているオブジェクトの、
    /// 特定のタグ以外のオブジェクトに当たっているかを判定していく
    /// </summary>
    void HitCollision()
    {
        //--生成オブジェクトの状態に応じて引っかかってるオブジェクトを取得をするscript
        if (transform.parent.tag == "Ball")
        {
            // A Ball parent uses a circle of this collider's radius at the parent's position.
            var col = GetComponent<CircleCollider2D>();
            var pos = transform.parent.GetPos2D();
            hit = Physics2D.OverlapCircleAll(pos, col.radius)
                .Where(h => h.tag == "Floor" || h.tag == "Slope" || h.tag == "Block" || (h.tag == "Player" && h.GetComponent<OneFrameDestroy>())).ToList();
        }
        else
        {
            // Other parents use this box's size, unrotated, at the parent position plus offset. A
            // Player parent matches Block and Ball; other parents match Ball and only Player hits
            // carrying OneFrameDestroy.
            var col = GetComponent<BoxCollider2D>();
            var pos = transform.parent.GetPos2D() + (Vector2)col.offset;
            hit = Physics2D.OverlapBoxAll(pos, col.size, 0)
                .Where(h => !transform.parent.CompareTag("Player") ? (h.tag == "Floor" || h.tag == "Slope" || h.tag == "Ball" || (h.tag == "Player" && h.GetComponent<OneFrameDestroy>()) )
                : (h.tag == "Floor" || h.tag == "Slope" || h.tag == "Block" || h.tag == "Ball" )).ToList();
        }

        var hitCol = hit.FirstOrDefault();

        //--針を指しているオブジェクトか判定
        if (hitCol != null)
        {
            hitName.Value = hitCol.tag;
            exitHitName.Value = string.Empty;
        }
        else
        {
            // On losing contact, the last tag becomes the exit name before hitName is cleared. The
            // exit name is emptied on every contact, so each loss is notified.
            exitHitName.Value = hitName.Value;
            hitName.Value = string.Empty;
        }

        //--針がハマっているかの判定
        FramTime();
    }

    void HitName()
    {
        // The empty value emitted on subscribing is filtered out. After that, each new non-empty
        // tag starts the count.
        hitName
            .Where(name => name != string.Empty)
            .Subscribe(name =>
            {
                if (State == GimmickState.holding) return;
                IsEmbeddedCountStart = true;

            })
            .AddTo(gameObject);
    }

    void HitExitName()
    {
        // This cancels the count only if the latest overlap found nothing. AddTo disposes the
        // subscription when the GameObject is destroyed.
        exitHitName
            .Where(name => name != string.Empty)
            .Subscribe(name =>
            {
                if (State == GimmickState.holding) return;
                if (hit.Count==0)
                {
                    IsEmbeddedCountStart = false;
                    currentTime = 0.0f;
                }

            })
            .AddTo(gameObject);
    }
}
