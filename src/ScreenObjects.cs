/*
 * An asset holding the list of prefabs for projected copies; CreateAssetMenu lets one be made from
 * the editor's Create menu.
 */
using System.Collections.Generic;
using UnityEngine;

//====================================================
//[ステージ]スクリーンに写すもの(ScreenObjects)
//概要:スクリーンに写すコピーのPrefab(タグごとにひとつ)
//====================================================

[CreateAssetMenu(menuName = "Create/CreateScreenObjects", fileName = "ScreenObjects")]
public class ScreenObjects : ScriptableObject
{
    public List<GameObject> SreenObjects;
}
