/*
 * Copies the positions of the LineRenderer on its own object into mainLinePoints at start, and
 * logs a warning when linePoint holds zero, or seven or more, objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class LineMove : MonoBehaviour
{
    public List<GameObject> linePoint = new List<GameObject>();
    public List<Vector3> mainLinePoints = new List<Vector3>();

    //メインの先頭の線
    LineRenderer lines;
    public GameObject lines1, lines2, lines3;
    //1・・・アニメーション開始点ー先頭
    LineRenderer linesStart;
    //2・・・先頭ー末尾
    LineRenderer linesMiddle;
    //3・・・末尾ーアニメーション終了点
    LineRenderer linesEnd;

    // Use this for initialization
    void Start()
    {
        // Counts from one to six pass silently; any other count only logs and does not stop setup.
        if (linePoint.Count <= 0 || linePoint.Count >= 7)
        {
            Debug.Log("linePointの数が" + linePoint.Count + "になっています。大丈夫ですか？");
        }

        if (lines == null)
        {
            lines = GetComponent<LineRenderer>();
        }

        for (int i = 0; i < lines.positionCount; i++)
        {
            Debug.Log(lines.GetPosition(i));
            // Positions are appended after any entries already serialized in mainLinePoints rather
            // than replacing them.
            mainLinePoints.Add(lines.GetPosition(i));
        }

    }

    // Update is called once per frame
    void Update()
    {
    }

    void LinePostMove(GameObject v1,Vector3 v2)
    {
        
    }
}
