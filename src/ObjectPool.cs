/*
 * Reuses prefab instances instead of creating new ones each time. Objects are grouped by the
 * prefab they came from, and an inactive one counts as free. GetGameObject places and activates a
 * free or new one, and ReleaseGameObject only deactivates it, which is what marks it free.
 */
using System.Collections.Generic;
using UnityEngine;

//====================================================
//[ステージ]オブジェクトプール(ObjectPool)
//概要:使い終わったオブジェクトを非アクティブにして使い回す
//====================================================

public class ObjectPool : MonoBehaviour
{
    public static ObjectPool instance;

    //Prefabごとに作ったもの
    private Dictionary<GameObject, List<GameObject>> pool = new Dictionary<GameObject, List<GameObject>>();

    private void Awake()
    {
        // Each Awake overwrites the static, so the last pool to wake is the one used.
        instance = this;
    }

    /// <summary>
    /// 空いているものを使い回す(なければプールの子供として作る)
    /// </summary>
    public GameObject GetGameObject(GameObject prefab, Vector3 position, Vector3 scale, Quaternion rotation)
    {
        List<GameObject> list;
        if (!pool.TryGetValue(prefab, out list))
        {
            list = new List<GameObject>();
            pool.Add(prefab, list);
        }

        GameObject target = list.Find(obj => !obj.activeSelf);
        if (target == null)
        {
            target = Instantiate(prefab, position, rotation, transform);
            list.Add(target);
        }

        target.transform.position = position;
        // The scale is local, so it is relative to the pool object that new instances are parented
        // to.
        target.transform.localScale = scale;
        target.transform.rotation = rotation;
        target.SetActive(true);
        return target;
    }

    /// <summary>
    /// 非アクティブにして次に使えるようにする
    /// </summary>
    public void ReleaseGameObject(GameObject obj)
    {
        obj.SetActive(false);
    }
}
