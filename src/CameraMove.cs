/*
 * While the player is in the camera-control state, moves this camera each frame by the raw
 * Horizontal and Vertical input and records that step. CameraVector returns the step, and
 * ObjectMove turns it into how projected things move on the screen.
 */
using UnityEngine;

//====================================================
//[カメラ]仮想カメラの移動(CameraMove)
//概要:カメラ操作中は入力で動かし、その動きを渡す
//====================================================

public class CameraMove : MonoBehaviour
{
    public float speed;

    PlayerControl player;
    ProjectCamera projectCamera;
    Camera virtualCamera;
    //このフレームの移動量
    Vector3 move;

    void Start()
    {
        projectCamera = GetComponent<ProjectCamera>();
        virtualCamera = GetComponent<Camera>();
        GameObject playerObject = GameObject.FindWithTag("Player");
        if (playerObject != null)
        {
            player = playerObject.GetComponent<PlayerControl>();
        }
    }

    void Update()
    {
        // Cleared first so both getters report zero on frames when the camera is not under control
        // or no player was found.
        move = Vector3.zero;
        if (player == null || player.state.Value != PlayerControl.PlayerState.ControlCamera)
        {
            return;
        }

        float x = InputManager.instance.GetAxisRaw(Code.Horizontal);
        float y = InputManager.instance.GetAxisRaw(Code.Vertical);
        move = new Vector3(x, y, 0) * (speed * Time.deltaTime);
        transform.position += move;
    }

    /// <summary>
    /// このフレームのカメラの移動
    /// </summary>
    public Vector3 CameraVector()
    {
        return move;
    }

    /// <summary>
    /// スクリーンに写ったものの移動(カメラと逆向きで、ProjectCameraの拡大率で割る)
    /// </summary>
    public Vector3 ObjectMove()
    {
        // Zoom ratio against ProjectCamera's default size: size 10 over default 5 gives 2, so a
        // step of (1,0,0) becomes (-0.5,0,0).
        float scale = virtualCamera.orthographicSize / projectCamera.cameraDefOrthoSize;
        return move * (-1f / scale);
    }
}
