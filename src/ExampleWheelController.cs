/*
 * Spins a rigidbody wheel about its local x axis while the up or down arrow is held. Each frame it
 * feeds the spin rate, scaled and clamped, to a renderer's material as a motion amount.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    public float acceleration;
    public Renderer motionVectorRenderer;

    static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }

    Rigidbody m_Rigidbody;

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Rigidbody.maxAngularVelocity = 100;
    }

    void Update()
    {
        // Spin the wheel on accelerate
        if (Input.GetKey(KeyCode.UpArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        else if (Input.GetKey(KeyCode.DownArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0f, 0f), ForceMode.Acceleration);

        // Update the shader motion amount
        var velocity = -m_Rigidbody.angularVelocity.x / 100f;

        if (motionVectorRenderer)
        {
            // For example, an x angular velocity of -40 gives 0.4, which is clamped to 0.25.
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(velocity, -0.25f, 0.25f));
        }
    }
}
