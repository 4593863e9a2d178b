/*
 * Enables or disables the pooled objects that share this object's tag, depending on whether a
 * camera fully contains this object's polygon. Start turns the collider's first path into world
 * points. While a Camera-tagged collider stays in the trigger, each point is tested against that
 * ProjectCamera's corners, and MakeTargets runs only when the contained state changes. Each change
 * sets every MonoBehaviour on matching ObjectPool children except OneFrameDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ReMake : MonoBehaviour
{
    GameObject objectPool;
    List<Vector2> paths;
    List<GameObject> targets;
    bool isMake;

    private void Awake()
    {
        objectPool = GameObject.Find("ObjectPool");
    }
    void Start()
    {
        paths = GetComponent<PolygonCollider2D>().GetPath(0).ToList();
        for (int i = 0; i < paths.Count; i++)
        {
            // Only the position is added, so this object's rotation and scale are not applied to
            // the path points.
            paths[i] = paths[i] + new Vector2(transform.position.x, transform.position.y);
        }
    }

    void OnTriggerStay2D(Collider2D col)
    {
        if (col.transform.tag != "Camera")
        {
            return;
        }

        if (  IsCollisionCamera(col.gameObject, paths))
        {
            Make();
        }
        else
        {
            Disappear();
        }
    }

    void Make()
    {
        // isMake starts false, so the first Disappear does nothing and the pooled objects keep
        // their state until a Make.
        if(isMake == true)
        {
            return;
        }
        MakeTargets(true);
    }
    void Disappear()
    {
        if(isMake == false)
        {
            return;
        }

        MakeTargets(false);
    }

    void MakeTargets(bool flag)
    {
        isMake = flag;
        targets = objectPool.transform.GetChildrens().ToList();

        foreach (var target in targets)
        {
            //違うギミックは無視
            if (target.transform.tag != tag)
            {
                continue;
            }
            List<MonoBehaviour> behaviours = target.transform.GetComponents<MonoBehaviour>().ToList();

            foreach (var behaviour in behaviours)
            {
                //ポインターの場合
                if (behaviour == behaviour.GetComponent<OneFrameDestroy>())
                {
                    // OneFrameDestroy components keep their enabled state whatever isMake is.
                    continue;
                }
                behaviour.enabled = isMake;
            }
        }
    }

    /// <summary>
    /// The result is true only if every point lies within x from topLeft to topRight and y from
    /// bottomLeft to topLeft. The first point outside stops the loop with false, and an empty list
    /// also gives false.
    /// </summary>
    bool IsCollisionCamera(GameObject camera, List<Vector2>pos)
    {
        ProjectCamera pCamera = camera.GetComponent<ProjectCamera>();

        bool flag = false;
        //2D
        for (int i = 0; i < pos.Count; i++)
        {
            if (pos[i].x <= pCamera.topRight.x && pos[i].x >= pCamera.topLeft.x)
            {
                if (pos[i].y <= pCamera.topLeft.y && pos[i].y >= pCamera.bottomLeft.y)
                {
                    flag = true;
                    continue;
                }
            }
            flag = false;
            break;
        }
        return flag;
    }
}
