using UnityEngine;

public class OneFrameDestroy : MonoBehaviour
{
    // Update is called once per frame
    void Update ()
    {
        // Returns the object to the pool on its first Update, so it lasts one frame.
        ObjectPool.instance.ReleaseGameObject(gameObject);
    }
}
