/*
 * A Create-menu asset holding a list of animation string keys and an isStart flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// カスタム独自でアニメーションの文字列を管理する為のScriptableObject
/// </summary>
[CreateAssetMenu(menuName = "Create/CreateCustomAnimKey", fileName = "CustomAnimKey")]
public class CustomAnimKey : ScriptableObject
{
    public List<string> keyList;
    public bool isStart;
}
