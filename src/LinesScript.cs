/*
 * Draws a LineRenderer through the positions of this object's children while editing, and hides
 * every child while the game runs. In edit mode, each Update calls SetLine and then compares the
 * serialized count with the last seen value. A change destroys all children; for a positive count,
 * it also copies pos into befPos and refills pos with that many zero vectors. SetLine copies the
 * line's points back into pos whenever both have the same length.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class LinesScript : MonoBehaviour
{
    [SerializeField]
    private int count;

    private int beforeCount;

    private bool isInit;

    private List<Vector3> befPos;

    private List<Vector3> pos = new List<Vector3>();

    private LineRenderer lines;

    // Update is called once per frame
    void Update ()
    {
        if (Application.isPlaying)
        {
            //GetChildrensを使うとUnityの時に呼ばれ続けた
            GameObject[] children = transform.GetChildrens();
            // This runs every frame in play mode, so the children stay inactive.
            for(int i = 0; i < transform.childCount; i++)
            {
                children[i].SetActive(false);
            }
            return;
        }

        SetLine();

        // The first edit-mode Update only records count, so the count at load never triggers a
        // rebuild.
        if (!isInit)
        {
            isInit = true;
            beforeCount = count;
            return;
        }

        if (beforeCount == count)
        {
            return;
        }

        beforeCount = count;
        DelObj();

        if (count <= 0)
        {
            return;
        }

        SetPos();
        
	}

    //子につながっている物の削除
    private void DelObj()
    {
        // Index 0 is destroyed each pass because each DestroyImmediate shortens the child list;
        // the pass count is fixed from the starting childCount.
        for (int i = transform.childCount; i > 0; i--)
        {
            DestroyImmediate(transform.GetChildrens()[0]);
        }
    }

    //座標の配列の作成
    private void SetPos()
    {
        befPos = new List<Vector3>();
        for (int i = 0; i < pos.Count; i++)
        {
            befPos.Add(pos[i]);
        }
        
        pos.Clear();

        for (int i = 0; i < count; i++)
        {
            pos.Add(Vector3.zero);
        }
    }

    private void SetObj()
    {
       

    }

    //LineRendererの設定を初期化して線の位置を設定する
    private void SetLine()
    {
        // Nothing is drawn until the first Update has set isInit.
        if (!isInit) return;

        if (lines == null)
        {
            lines = GetComponent<LineRenderer>();
        }

        // One point per child, in child order, with width 10 at both ends.
        lines.positionCount = transform.childCount;
        lines.startWidth = 10;
        lines.endWidth = 10;

        for(int i = 0; i < transform.childCount; i++)
        {
            lines.SetPosition(i, transform.GetChild(i).position);
        }

        if (pos.Count == lines.positionCount)
        {
            for (int i = 0; i < pos.Count; i++)
            {
                pos[i] = lines.GetPosition(i);
            }
        }
    }
}
