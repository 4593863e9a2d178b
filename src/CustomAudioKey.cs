/*
 * A component holding string keys and an isStart flag; OnValidate refills audioManager from this
 * GameObject.
 */
using UniRx;
using UnityEngine;

/// <summary>
/// カスタム独自でオーディオの文字列を管理する為のコンポーネント
/// </summary>
public class CustomAudioKey : MonoBehaviour
{
    public System.Collections.Generic.List<string> keyList;
    public bool isStart;
    public AudioManager audioManager;

    void OnValidate()
    {
        audioManager = this.GetComponent<AudioManager>();
    }
}
