/*
 * Shakes this object around a target position with a random offset that fades each frame. Shake
 * starts or stops it, and SetTargetPos moves the centre without moving the object.
 */
using UnityEngine;

//====================================================
//[カメラ]画面の揺れ(ShakeCamera)
//概要:目標の位置を中心に揺らし、揺れはだんだん収まる
//====================================================

public class ShakeCamera : MonoBehaviour
{
    //1秒で揺れが減る割合
    [SerializeField]
    float damping = 5f;

    float power;
    Vector3 targetPos;

    private void Awake()
    {
        targetPos = transform.position;
    }

    void Update()
    {
        if (power <= 0)
        {
            return;
        }

        transform.position = targetPos + new Vector3(Random.Range(-power, power), Random.Range(-power, power), 0);

        // Power decays by a share of itself: damping 5 at deltaTime 0.02 keeps 90% per frame, so
        // power 1 falls below 0.1 after 22 frames.
        power -= power * damping * Time.deltaTime;
        if (power < 0.1f)
        {
            //止まったら目標に戻す
            power = 0;
            transform.position = targetPos;
        }
    }

    /// <summary>
    /// その大きさで揺らし始める(0で止まる)
    /// </summary>
    public void Shake(float power)
    {
        this.power = power;
        if (power <= 0)
        {
            //止めたら目標に戻す
            transform.position = targetPos;
        }
    }

    public void SetTargetPos(Vector3 position)
    {
        targetPos = position;
    }
}
