using UnityEngine;

/// <summary>
/// Polls gamepad state every frame through InputManager.
/// </summary>
public class GamePadCheck : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // 毎フレームゲームパッドの状態をチェック
        InputManager.instance.GAMEPAD();

    }
}
