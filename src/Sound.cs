using UnityEngine;

//====================================================
//[シーン共通]音の設定(Sound)
//概要:AudioManagerに並べる音ひとつ分
//====================================================

[System.Serializable]
public class Sound
{
    /// <summary>
    /// 文字列で探すときの名前
    /// </summary>
    public string name;
    public AudioKey key;
    public AudioClip clip;
    public bool loop;

    /// <summary>
    /// AudioManagerが起きたときに鳴らし始める
    /// </summary>
    public bool playOnAwake;

    /// <summary>
    /// AudioManagerが起きたときに作られる
    /// </summary>
    [HideInInspector]
    public AudioSource source;
}
