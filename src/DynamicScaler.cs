/*
 * Sets the target's x or y scale to a multiple of the scale it had at Awake, then eases it back
 * each frame. The isChanged flag keeps Update idle until a change and clears once both axes are
 * within 0.01 of rest.
 */
using UnityEngine;

//====================================================
//[Player]伸び縮み(DynamicScaler)
//概要:大きさを一瞬変えて、元の大きさにゆっくり戻す
//====================================================

public class DynamicScaler : MonoBehaviour
{
    //1秒で元に戻る割合
    [SerializeField]
    float returnSpeed = 10f;

    //伸び縮みさせる見た目(未設定なら自分)
    [SerializeField]
    Transform target;

    Vector3 restScale;
    bool isChanged;

    private void Awake()
    {
        if (target == null)
        {
            target = transform;
        }
        restScale = target.localScale;
    }

    void Update()
    {
        if (!isChanged)
        {
            return;
        }

        Vector3 scale = target.localScale;
        // Moves a fixed share of the gap each frame: returnSpeed 10 at deltaTime 0.016 gives 0.16,
        // so x at 1.5 heading for 1 becomes 1.42.
        float rate = Mathf.Min(returnSpeed * Time.deltaTime, 1f);
        scale.x += (restScale.x - scale.x) * rate;
        scale.y += (restScale.y - scale.y) * rate;
        if (Mathf.Abs(restScale.x - scale.x) < 0.01f && Mathf.Abs(restScale.y - scale.y) < 0.01f)
        {
            scale = restScale;
            isChanged = false;
        }
        target.localScale = scale;
    }

    public void ChangeScaleX(float factor)
    {
        Vector3 scale = target.localScale;
        // Taken from the rest scale, not the current one, so repeated calls do not stack.
        scale.x = restScale.x * factor;
        target.localScale = scale;
        isChanged = true;
    }

    public void ChangeScaleY(float factor)
    {
        Vector3 scale = target.localScale;
        scale.y = restScale.y * factor;
        target.localScale = scale;
        isChanged = true;
    }
}
