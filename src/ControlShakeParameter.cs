/*
 * A Create-menu asset holding a shake duration and a strength the Inspector limits to the range
 * 0–1.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Create/CreateControlShakeParameter", fileName = "ControlShakeParameter")]
public class ControlShakeParameter : ScriptableObject {
    /// <summary>
    /// 振動フレーム
    /// </summary>
    [SerializeField, Header("振動時間")]
    public float frame = 0.6f;
    /// <summary>
    /// バリュー(強さ)
    /// </summary>
    [SerializeField, Range(0, 1), Header("振動バリュー")]
    public float valum = 1.0f;
}
