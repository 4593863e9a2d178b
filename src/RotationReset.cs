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
        // Each frame this object takes the negated z angle of the parent's local rotation, which
        // cancels the parent's turn.
        float anglez = transform.parent.localEulerAngles.z;
        transform.SetAngleZ(-anglez);
    }
}
