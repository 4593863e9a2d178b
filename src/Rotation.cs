/*
 * Rotates the object by speed degrees about z each frame, always when no PushSwitch is assigned,
 * otherwise only while its switchOn is true.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class Rotation : MonoBehaviour
{
    public float speed = 5;

    public PushSwitch pushSwitch;
    private bool isRotate;

    private void Start()
    {
        isRotate = pushSwitch == null;
    }

    private void Update()
    {
        if (pushSwitch != null)
        {
            isRotate = pushSwitch.switchOn;
        }

        if (!isRotate)
        {
            return;
        }

        this.transform.Rotate(new Vector3(0, 0, speed));
    }
}
