using UnityEngine;

public class RotationReset : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Each frame this object takes the negated quaternion z component of the parent's local
        // rotation as its z angle.
        float anglez = transform.parent.transform.localRotation.z;
        transform.SetAngleZ(-anglez);
    }
}
