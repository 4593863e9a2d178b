/*
 * Holds this object's local X at 0 every frame, including in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class NamePositionSet : MonoBehaviour {

	void Update ()
    {
        //回転が有効になっているかどうかは見てない
        //見たいならRectTransformについてるかどうか見て取る
        transform.SetLocalPosX(0);
    }
}
