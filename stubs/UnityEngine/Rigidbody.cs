// Stand-in for the Unity engine (UnityEngine.Rigidbody2D, RigidbodyType2D, RigidbodyConstraints2D, Rigidbody, ForceMode):
// the body settings that Physics2D.Step reads and writes; the 3D Rigidbody only keeps its spin.
using System;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezeAll = 7 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;    // kept; the stand-in does not rotate bodies
        public float mass = 1, gravityScale = 1;
        public RigidbodyType2D bodyType;
        public RigidbodyConstraints2D constraints;
        public PhysicsMaterial2D sharedMaterial;
        internal Vector2 force;          // AddForce total, applied at the next step

        public bool isKinematic
        {
            get => bodyType == RigidbodyType2D.Kinematic;
            set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
        }

        public void AddForce(Vector2 force) => this.force += force;

        internal override void OnCopied() { velocity = force = Vector2.zero; angularVelocity = 0; }
    }

    public enum ForceMode { Acceleration }

    public class Rigidbody : Component
    {
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7;

        // Acceleration: the spin grows by torque per second, up to maxAngularVelocity (local axes = world axes here).
        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            var w = angularVelocity + torque * Time.deltaTime;
            float m = (float)Math.Sqrt(w.x * w.x + w.y * w.y + w.z * w.z);
            angularVelocity = m > maxAngularVelocity ? w * (maxAngularVelocity / m) : w;
        }
    }
}
