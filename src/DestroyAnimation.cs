/*
 * Destroys its GameObject once the base-layer animation's normalized time reaches 1, meaning the
 * current state has played through once.
 */
using UnityEngine;

///<summary>
///アニメーターによるアニメーションが終わった際にオブジェクトを破壊するスクリプト
///</summary>
[RequireComponent(typeof(Animator))]
public class DestroyAnimation : MonoBehaviour
{
    private Animator anim=null;

    private void Start()
    {
        anim = GetComponent<Animator>();
    }

    private void Update()
    {
        if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime>=1.0f)
        {
            Destroy(gameObject);
            return;
        }
    }
}
