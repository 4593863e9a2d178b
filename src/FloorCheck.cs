using UnityEngine;

public class FloorCheck : MonoBehaviour
{

    public bool isFloat;

    private float maxY;

    private float minY;

    private string name;

    // Use this for initialization
    void Start()
    {
        // Collider y offsets, chosen below by the parent's rotation.
        maxY = -16f;

        minY = -22f;

        // Keeps the parent's own collider from counting as floor.
        Physics2D.IgnoreCollision(GetComponent<Collider2D>(), transform.parent.GetComponent<Collider2D>(), true);


    }

    // Update is called once per frame
    void Update()
    {
        // The negated angle of the parent cancels its turn, so the check stays level.
        var parentRot = this.transform.parent.localEulerAngles.z;

        this.transform.SetAngleZ(-parentRot);

        if (transform.parent.CompareTag("Block"))
        {
            var offset = GetComponent<BoxCollider2D>().offset;

            // Integer steps of 45: 90 gives 2, which is even, so maxY is used; 45 gives 1, so minY
            // is used.
            if (Mathf.CeilToInt(transform.parent.GetAngleZ()) / 45 % 2 == 0)
            {
                offset.y = maxY;

            }
            else
            {
                offset.y = minY;

            }
            GetComponent<BoxCollider2D>().offset = offset;

        }

    }

    void OnTriggerStay2D(Collider2D col)
    {
        if (col.CompareTag("Camera")) return;

        isFloat = false;
    }

    void OnTriggerExit2D(Collider2D col)
    {
        // Any exit, even the camera's, sets isFloat.
        isFloat = true;

    }

}
