/*
 * Each frame this camera finds masked colliders carrying ProjectedObject in an oriented box around
 * itself and clips each one's polygon against a square frame whose corners it recomputes from the
 * orthographic size. It then places pooled copies with the clipped shape at every object tagged
 * "Screen". All clipping writes into one shared colliderPoints list, cleared per object and
 * ordered by the key index + priority × 0.1: a vertex's index picks its place, and priority orders
 * points added after it. Start fills the prefab lookup, screen list and camera reference that
 * Update reads. Switch and goal copies are linked to the real object and enabled only when its
 * outline lies fully in frame, and player copies take the real rigidbody's settings but keep their
 * own mass.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(Camera))]
[RequireComponent(typeof(BoxCollider2D))]
public class ProjectCamera : MonoBehaviour
{

    /// <summary>
    /// Orthographic size at which the ratio in UpdateCameraParameter is 1; it is also the half-side
    /// of the square frame before this transform maps it to the world.
    /// </summary>
    [SerializeField, Header("カメラのデフォルトorthoGraphicSize")]
    float _cameraDefOrthoSize = 90.0f;

    public float cameraDefOrthoSize
    {
        get
        {
            return _cameraDefOrthoSize;
        }
        private set
        {
            _cameraDefOrthoSize = value;
        }
    }

    /// <summary>
    /// World corners of the square frame, refreshed in every Update before Project reads them.
    /// </summary>
    public Vector2 topLeft { get; private set; }
    public Vector2 topRight { get; private set; }
    public Vector2 bottomRight { get; private set; }
    public Vector2 bottomLeft { get; private set; }


    /// <summary>
    /// Collected once in Start, so screens tagged later get no copies.
    /// </summary>
    Transform[] screenTransforms;

    Camera projectCamera;
    Vector2 cameraSize;

    [SerializeField]
    ScreenObjects screenObjects;

    //Prefab
    List<GameObject> projectedObjectPrefabs;

    /// <summary>
    /// Shared scratch list rebuilt for each projected object and read by CreateProjectedObject;
    /// points stay in world space until that method converts them.
    /// </summary>
    List<ColliderPoint> colliderPoints = new List<ColliderPoint>();
    /// <summary>
    /// Keyed by prefab tag; a projected object is copied with the prefab whose tag equals its own.
    /// </summary>
    Dictionary<string, GameObject> projectedObjectPrefabsDictionary = new Dictionary<string, GameObject>();

    /// <summary>
    /// Trigger box on this object, used to test which polygon vertices fall inside the view; it is
    /// separate from the four frame corners.
    /// </summary>
    BoxCollider2D box;

    //プロジェクト対象と判定するもののレイヤーマスク
    LayerMask projectMask;

    void Start ()
    {
        projectMask = LayerMask.GetMask("ProjectedObject", "Player", "OneWayWall");

        box = GetComponent<BoxCollider2D>();
        box.isTrigger = true;

        projectedObjectPrefabs = screenObjects.SreenObjects;
        screenTransforms = GameObject.FindGameObjectsWithTag("Screen").Select(obj => obj.transform).ToArray();

        foreach (var prefab in projectedObjectPrefabs)
        {
            // Dictionary.Add throws on a second prefab with the same tag.
            projectedObjectPrefabsDictionary.Add(prefab.tag, prefab);
        }

        projectCamera = GetComponent<Camera>();
        // Half-extents of the view: orthographic size 90 at aspect 16:9 gives (160, 90).
        cameraSize = new Vector2(projectCamera.orthographicSize * projectCamera.aspect, projectCamera.orthographicSize);

        UpdateCameraParameter();
    }

    void Update()
    {
        UpdateCameraParameter();
        Project();
    }

    void UpdateCameraParameter()
    {
        // With the default of 90, zooming out to size 180 gives 2 and zooming in to 45 gives 0.5.
        var scale = projectCamera.orthographicSize / cameraDefOrthoSize;

        transform.SetScale(scale);

        cameraSize = new Vector2(projectCamera.orthographicSize * projectCamera.aspect, projectCamera.orthographicSize);

        var cameraDefSize = new Vector2(cameraDefOrthoSize, cameraDefOrthoSize);
        // TransformPoint maps the default-size square through this transform's position, rotation
        // and scale, so the frame follows zoom and camera turn.
        topRight = transform.TransformPoint(cameraDefSize);
        bottomRight = transform.TransformPoint(new Vector2(cameraDefSize.x, -cameraDefSize.y));
        bottomLeft = transform.TransformPoint(-cameraDefSize);
        topLeft = transform.TransformPoint(new Vector2(-cameraDefSize.x, cameraDefSize.y));
    }

    void Project()
    {
        // OverlapBoxAll takes a full size, hence the doubling: half-extents (160, 90) search a 320
        // × 180 box turned by the camera's z angle.
        var colliders = Physics2D.OverlapBoxAll(transform.position, cameraSize * 2, transform.eulerAngles.z, projectMask);

        foreach (var col in colliders)
        {
            var projObj = col.GetComponent<ProjectedObject>();

            //足場かプレイヤーでなければ処理しない
            if (projObj == null)
            {
                continue;
            }

            // Each hit is clipped and copied on its own; the shared list is cleared at the start
            // of the next call.
            CreateColliderPoints(projObj);                    
        }       
    }

    void CreateColliderPoints(ProjectedObject projectedObject)
    {
        colliderPoints.Clear();

        int containObjectPoints = 0;            

        foreach (var colliderPoint in projectedObject.GetColliderPoints())
        {
            // Vertices are moved to world space so the box test and the copied collider share one
            // coordinate frame; inside ones keep their own index at priority 0.
            var pos = projectedObject.transform.TransformPoint(colliderPoint.pos);
            if (!box.OverlapPoint(pos))
            {
                continue;
            }

            colliderPoints.Add(new ColliderPoint(colliderPoint.index, pos, colliderPoint.parentTransform, 0));

            containObjectPoints++;
        }

        // If every vertex is inside the box, no clipping is needed and the copy uses the original
        // vertex list in order.
        if(containObjectPoints == projectedObject.GetColliderPoints().Count)
        {
            CreateProjectedObject(projectedObject.transform);
            return;
        }


        // Counts the frame corners that lie inside the object's polygon, which picks one of the
        // clipping cases below.
        bool contain_TopRight_Point = projectedObject.OverlapPoint(topRight);
        bool contain_TopLeft_Point = projectedObject.OverlapPoint(topLeft);
        bool contain_BottomLeft_Point = projectedObject.OverlapPoint(bottomLeft);
        bool contain_BottomRight_Point = projectedObject.OverlapPoint(bottomRight);

        int containPoints = 0;

        if (contain_TopRight_Point) containPoints++;
        if (contain_TopLeft_Point) containPoints++;
        if (contain_BottomLeft_Point) containPoints++;
        if (contain_BottomRight_Point) containPoints++;

        //四角形内になんの頂点も存在しないとき
        if(containPoints == 0)
        {
            //ポリゴンの一辺が四角形にかかてたら
            for (int i = 0; i < projectedObject.GetColliderPoints().Count; i++)
            {

                Vector3 startPos = projectedObject.transform.TransformPoint(projectedObject.GetColliderPoints()[i].pos);
                // Each edge runs from vertex i to the next, with the modulo wrapping the last
                // vertex back to vertex 0.
                Vector3 endPos = projectedObject.transform.TransformPoint(projectedObject.GetColliderPoints()[(i + 1) % projectedObject.GetColliderPoints().Count].pos);

                List<Vector2> intersList = new List<Vector2>();

                Vector2 inter;
                if (Utility.LineIntersects(startPos, endPos, topRight, bottomRight, out inter, true))
                {
                    intersList.Add(inter);
                }

                if (Utility.LineIntersects(startPos, endPos, bottomRight, bottomLeft, out inter, true))
                {
                    intersList.Add(inter);
                }

                if (Utility.LineIntersects(startPos, endPos, bottomLeft, topLeft, out inter, true))
                {
                    intersList.Add(inter);
                }

                if (Utility.LineIntersects(startPos, endPos, topLeft, topRight, out inter, true))
                {
                    intersList.Add(inter);
                }

                if(intersList.Count >= 2)
                {
                    // Crossings on one edge are reordered with SortDistance from the edge's start
                    // before they are numbered.
                    intersList = Utility.SortDistance(startPos, intersList);
                }

                for (int j = 0; j < intersList.Count; j++)
                {
                    // Crossings take the edge's start index with priority j + 1, so vertex 2's
                    // crossings get keys 2.1 and 2.2 and sort after vertex 2 (2.0) and before
                    // vertex 3 (3.0); four sides allow at most four crossings per edge, which
                    // keeps the key below the next index.
                    colliderPoints.Add(new ColliderPoint(projectedObject.GetColliderPoints()[i].index, intersList[j], projectedObject.GetColliderPoints()[i].parentTransform, j + 1));
                }
            }

            //重複を削除する必要があるかもしれないが
            //クラスを直接Sortに渡さないとスワップしないみたいなので、indexを含めて値で比較しちゃいます
            colliderPoints.Sort((a, b) => (a.index + a.priority * 0.1f).CompareTo(b.index + b.priority * 0.1f));

            // Inside vertices from the first loop stay in the list and sort among the crossings by
            // index.
            CreateProjectedObject(projectedObject.transform);
            
        }
        //四角形内に4つの頂点がふくまれていたら
        else if (containPoints == 4)
        {

            // With the whole frame inside the object, the clipped shape is the frame itself, so
            // inside vertices found earlier are dropped and the corners go in clockwise from
            // top-right.
            colliderPoints.Clear();

            colliderPoints.Add(new ColliderPoint(0, topRight, projectedObject.transform, 0));
            colliderPoints.Add(new ColliderPoint(1, bottomRight, projectedObject.transform, 0));
            colliderPoints.Add(new ColliderPoint(2, bottomLeft, projectedObject.transform, 0));
            colliderPoints.Add(new ColliderPoint(3, topLeft, projectedObject.transform, 0));

            CreateProjectedObject(projectedObject.transform);
        }
        //四角形内に3つの頂点が含まれていたら
        else if (containPoints == 3)
        {
            // Corners take indices 0–3 clockwise from top-right. Each frame side takes the index
            // of the corner it starts from, so after sorting a corner precedes the crossings on
            // the side that follows it. A vertex inside the frame lies by the corner left out, so it
            // takes that corner's index and sorts between the crossings on the sides beside it.
            int outsideCorner = !contain_TopRight_Point ? 0 : !contain_BottomRight_Point ? 1 : !contain_BottomLeft_Point ? 2 : 3;
            colliderPoints.ForEach(point => point.index = outsideCorner);

            // Only the three inside corners are added, each with its own index at priority 0.
            if (contain_TopRight_Point)
            {
                colliderPoints.Add(new ColliderPoint(0, topRight, projectedObject.transform, 0));
            }

            if (contain_BottomRight_Point)
            {
                colliderPoints.Add(new ColliderPoint(1, bottomRight, projectedObject.transform, 0));
            }

            if (contain_BottomLeft_Point)
            {
                colliderPoints.Add(new ColliderPoint(2, bottomLeft, projectedObject.transform, 0));
            }

            if (contain_TopLeft_Point)
            {
                colliderPoints.Add(new ColliderPoint(3, topLeft, projectedObject.transform, 0));
            }


            for (int i = 0; i < projectedObject.GetColliderPoints().Count; i++)
            {
                //頂点を２つずつ取る
                var startPos = projectedObject.transform.TransformPoint(projectedObject.GetColliderPoints()[i].pos);
                var endPos = projectedObject.transform.TransformPoint(projectedObject.GetColliderPoints()[(i + 1) % projectedObject.GetColliderPoints().Count].pos);

                Vector2 inter;
                // A crossing takes its side's index at priority 1. With the top-right corner
                // outside, the order becomes inside vertex 0.0, right-side crossing 0.1,
                // bottom-right 1.0, bottom-left 2.0, top-left 3.0 and top-side crossing 3.1, which
                // closes the cut-off shape.
                if (Utility.LineIntersects(startPos, endPos, topRight, bottomRight, out inter, true))
                {
                    colliderPoints.Add(new ColliderPoint(0, inter, projectedObject.transform, 1));
                }

                if (Utility.LineIntersects(startPos, endPos, bottomRight, bottomLeft, out inter, true))
                {
                    colliderPoints.Add(new ColliderPoint(1, inter, projectedObject.transform, 1));
                }

                if (Utility.LineIntersects(startPos, endPos, bottomLeft, topLeft, out inter, true))
                {
                    colliderPoints.Add(new ColliderPoint(2, inter, projectedObject.transform, 1));
                }

                if (Utility.LineIntersects(startPos, endPos, topLeft, topRight, out inter, true))
                {
                    colliderPoints.Add(new ColliderPoint(3, inter, projectedObject.transform, 1));
                }


            }

            //重複を削除する必要があるかもしれないが
            //クラスを直接Sortに渡さないとスワップしないみたいなので、indexを含めて値で比較しちゃいます
            colliderPoints.Sort((a, b) => (a.index + a.priority * 0.1f).CompareTo(b.index + b.priority * 0.1f));

            CreateProjectedObject(projectedObject.transform);
        }
        //あとは
        //四角形の角が頂点にかぶってる場合
        else
        {
            //ポリゴンが反時計回りか時計回りかを保存しておく
            var laf = projectedObject.GetColliderPoints()[1].pos - projectedObject.GetColliderPoints()[0].pos;
            var lbf = projectedObject.GetColliderPoints()[2].pos - projectedObject.GetColliderPoints()[1].pos;

            var cross = Vector2Ex.Cross(laf, lbf);

            // These flags mark a corner as already in place so it is added at most once; they
            // start false and are set by a vertex on the corner or by a crossing within 0.001 of
            // it.
            bool topRight_isContain = false;
            bool bottomRight_isContain = false;
            bool bottomLeft_isContain = false;
            bool topLeft_isContain = false;


            // A polygon vertex lying on a frame corner already supplies that point, so the corner
            // is not added again.
            foreach (var point in projectedObject.GetColliderPoints())
            {
                var pos = (Vector2)projectedObject.transform.TransformPoint(point.pos);
                if(pos == topRight)
                {
                    topRight_isContain = true;
                }

                if(pos == topLeft)
                {
                    topLeft_isContain = true;
                }

                if(pos == bottomRight)
                {
                    bottomRight_isContain = true;
                }

                if(pos == bottomLeft)
                {
                    bottomLeft_isContain = true;
                }
                    
            }

            for (int i = 0; i < projectedObject.GetColliderPoints().Count; i++)
            {
                var startPoint = projectedObject.GetColliderPoints()[i];
                var endPoint = projectedObject.GetColliderPoints()[(i + 1) % projectedObject.GetColliderPoints().Count];

                //頂点を２つずつ取る
                var startPos = (Vector2)projectedObject.transform.TransformPoint(projectedObject.GetColliderPoints()[i].pos);
                var endPos = (Vector2)projectedObject.transform.TransformPoint(projectedObject.GetColliderPoints()[(i + 1) % projectedObject.GetColliderPoints().Count].pos);

                List<Vector2> intersList = new List<Vector2>();

                Vector2 inter;
                // For each side the edge crosses, a contained corner at one end of that side that
                // is not yet in place is added, at most one corner per crossing, checking the
                // side's first corner before its second.
                if (Utility.LineIntersects(startPos, endPos, topRight, bottomRight, out inter, true))
                {
                    intersList.Add(inter);

                    // A crossing that lands on a corner stands in for it, so the corner is marked
                    // without adding a separate point.
                    if(Vector2Ex.ToleranceEquals(topRight, inter, 0.001f))
                    {
                        topRight_isContain = true;
                    }

                    if (Vector2Ex.ToleranceEquals(bottomRight, inter, 0.001f))
                    {
                        bottomRight_isContain = true;
                    }


                    if (contain_TopRight_Point && !topRight_isContain)
                    {
                        // Winding picks which neighbor vertex the corner borrows its index from:
                        // the side's first corner uses the edge end when cross < 0, the second
                        // corner uses it when cross > 0, and otherwise the edge start is used.
                        int index = cross < 0 ? endPoint.index : startPoint.index;

                        colliderPoints.Add(new ColliderPoint(index, topRight, startPoint.parentTransform, 0));
                        topRight_isContain = true;
                    }
                    else if (contain_BottomRight_Point && !bottomRight_isContain)
                    {
                        int index = cross > 0 ? endPoint.index : startPoint.index;

                        colliderPoints.Add(new ColliderPoint(index, bottomRight, startPoint.parentTransform, 0));
                        bottomRight_isContain = true;
                    }
                }

                if (Utility.LineIntersects(startPos, endPos, bottomRight, bottomLeft, out inter, true))
                {
                    intersList.Add(inter);

                    if (Vector2Ex.ToleranceEquals(bottomRight, inter, 0.001f))
                    {
                        bottomRight_isContain = true;
                    }

                    if (Vector2Ex.ToleranceEquals(bottomLeft, inter, 0.001f))
                    {
                        bottomLeft_isContain = true;
                    }

                    if (contain_BottomRight_Point && !bottomRight_isContain)
                    {
                        int index = cross < 0 ? endPoint.index : startPoint.index;

                        colliderPoints.Add(new ColliderPoint(index, bottomRight, startPoint.parentTransform, 0));
                        bottomRight_isContain = true;
                    }
                    else if (contain_BottomLeft_Point && !bottomLeft_isContain)
                    {
                        int index = cross > 0 ? endPoint.index : startPoint.index;
                        colliderPoints.Add(new ColliderPoint(index, bottomLeft, startPoint.parentTransform, 0));
                        bottomLeft_isContain = true;
                    }
                }

                if (Utility.LineIntersects(startPos, endPos, bottomLeft, topLeft, out inter, true))
                {
                    intersList.Add(inter);

                    if (Vector2Ex.ToleranceEquals(bottomLeft, inter, 0.001f))
                    {
                        bottomLeft_isContain = true;
                    }

                    if (Vector2Ex.ToleranceEquals(topLeft, inter, 0.001f))
                    {
                        topLeft_isContain = true;
                    }

                    if (contain_BottomLeft_Point && !bottomLeft_isContain)
                    {
                        int index = cross < 0 ? endPoint.index : startPoint.index;
                        colliderPoints.Add(new ColliderPoint(index, bottomLeft, startPoint.parentTransform, 0));
                        bottomLeft_isContain = true;
                    }
                    else if (contain_TopLeft_Point && !topLeft_isContain)
                    {
                        int index = cross > 0 ? endPoint.index : startPoint.index;
                        colliderPoints.Add(new ColliderPoint(index, topLeft, startPoint.parentTransform, 0));
                        topLeft_isContain = true;
                    }
                }

                if (Utility.LineIntersects(startPos, endPos, topLeft, topRight, out inter, true))
                {
                    intersList.Add(inter);

                    if (Vector2Ex.ToleranceEquals(topLeft, inter, 0.001f))
                    {
                        topLeft_isContain = true;
                    }

                    if (Vector2Ex.ToleranceEquals(topRight, inter, 0.001f))
                    {
                        topRight_isContain = true;
                    }

                    if (contain_TopLeft_Point && !topLeft_isContain)
                    {
                        int index = cross < 0 ? endPoint.index : startPoint.index;
                        colliderPoints.Add(new ColliderPoint(index, topLeft, startPoint.parentTransform, 0));
                        topLeft_isContain = true;
                    }
                    else if (contain_TopRight_Point && !topRight_isContain)
                    {
                        int index = cross > 0 ? endPoint.index : startPoint.index;
                        colliderPoints.Add(new ColliderPoint(index, topRight, startPoint.parentTransform, 0));
                        topRight_isContain = true;
                    }
                }

                if (intersList.Count >= 2)
                {
                    intersList = Utility.SortDistance(startPos, intersList);
                }

                foreach(var inter2 in intersList)
                {
                    // Earlier points exactly equal to a crossing, such as a vertex lying on a side
                    // or the same crossing found from the previous edge, are removed so the
                    // crossing is kept once with this edge's numbering.
                    colliderPoints.RemoveAll(colliderPoint => inter2 == colliderPoint.pos);
                }

                for (int j = 0; j < intersList.Count; j++)
                {
                    // As in the first case, crossings sort after this edge's start vertex with
                    // priorities 1, 2 and onward.
                    colliderPoints.Add(new ColliderPoint(projectedObject.GetColliderPoints()[i].index, intersList[j], projectedObject.GetColliderPoints()[i].parentTransform, j + 1));
                }
            }

            //重複を削除する必要があるかもしれないが
            //クラスを直接Sortに渡さないとスワップしないみたいなので、indexを含めて値で比較しちゃいます
            colliderPoints.Sort((a, b) => (a.index + a.priority * 0.1f).CompareTo(b.index + b.priority * 0.1f));

            CreateProjectedObject(projectedObject.transform);
        }
    }

    void CreateProjectedObject(Transform objectTransform)
    {
        foreach (var screen in screenTransforms)
        {

            // The copy sits at the screen's position plus the object's offset in camera-local
            // space. With the camera at (100, 0) at scale 1 and rotation 0, an object at (130, 20)
            // and a screen at (0, -500) give (30, -480).
            var pos = screen.position + transform.InverseTransformPoint(objectTransform.position);
            // Dividing by the camera's scale shrinks copies as the camera zooms out: object scale
            // 1 under camera scale 2 gives 0.5.
            var scale = new Vector3(objectTransform.localScale.x / transform.localScale.x, objectTransform.localScale.y / transform.localScale.y, 1);

            // The prefab is picked by the real object's tag; a tag absent from the lookup throws
            // KeyNotFoundException.
            var pObj = ObjectPool.instance.GetGameObject(projectedObjectPrefabsDictionary[objectTransform.tag], pos, scale, objectTransform.rotation);

            // The world-space clipped points go back into the real object's local space, and the
            // copy's own transform then places them; the same list serves every screen.
            pObj.GetComponent<PolygonCollider2D>().points = colliderPoints.ConvertAll<Vector2>(v => objectTransform.InverseTransformPoint(v.pos)).ToArray();

            //Switchチェック必須
            if (pObj.transform.tag == @"Switch")
            {
                var screenSwitch = pObj.GetComponent<ScreenPushSwitch>();
                var realSwitch = objectTransform.GetComponent<PushSwitch>();

                screenSwitch.realSwith = realSwitch;

                //当たり判定用コライダー取得
                var pos2D = objectTransform.GetComponent<PolygonCollider2D>().GetPath(0).Select(v => objectTransform.GetPos2D() + v).ToArray();
                // The screen switch works only while the whole outline is in frame, and the real
                // switch's effect gets the same flag.
                var isInCamera = IsAllColliderPointInCamera(pos2D);

                //カメラに写されているかどうか
                screenSwitch.enabled = isInCamera;
                realSwitch.inCameraEffect.isInCamera.Value = isInCamera;

                // The effect is moved onto the copy so it shows on the screen.
                realSwitch.inCameraEffect.transform.position = screenSwitch.transform.position;
            }
            else if(pObj.transform.tag == @"Goal")
            {
                var screenGoal = pObj.GetComponent<ScreenGoal>();
                var realGoal = objectTransform.GetComponent<Goal>();

                screenGoal.realGoal = realGoal;

                // Goals follow the same in-frame test and linking as switches.
                var pos2D = objectTransform.GetComponent<PolygonCollider2D>().GetPath(0).Select(v => objectTransform.GetPos2D() + v).ToArray();
                var isInCamera = IsAllColliderPointInCamera(pos2D);

                //カメラに写されているかどうか
                screenGoal.enabled = isInCamera;
                realGoal.inCameraEffect.isInCamera.Value = isInCamera;

                realGoal.inCameraEffect.transform.position = screenGoal.transform.position;
            }
            else if(pObj.transform.tag == @"Player")
            {
                var pRb = pObj.GetComponent<Rigidbody2D>();
                // Mass is saved before GetCopyOf and restored after, so the copy takes the real
                // body's other settings but keeps its prefab mass.
                var mass = pRb.mass;

                pRb.GetCopyOf(objectTransform.GetComponent<Rigidbody2D>());
                pRb.mass = mass;
            }
        }
    }

    /// <summary>
    /// Tests each point against the axis-aligned span of the frame corners, bounds included; one
    /// point outside gives false, and an empty array gives true.
    /// </summary>
    bool IsAllColliderPointInCamera(Vector2[] collPoint)
    {
        foreach (var point in collPoint)
        {
            if(point.x <= topRight.x && point.x >= topLeft.x && point.y <= topLeft.y && point.y >= bottomLeft.y)
            {
                continue;
            }

            return false;
        }

        return true;
    }

}

public class ProjectedObjectPrefab
{
    public GameObject projectedObjectProfab;
    public string tag;
}
