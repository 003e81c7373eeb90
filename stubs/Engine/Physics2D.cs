// Stand-in for Unity's engine: 2D physics (Rigidbody2D integration under gravity, colliders and
// collision data; no collision detection: the host reports contacts).
using System;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D
    {
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePosition = 3,
        FreezeRotation = 4,
        FreezeAll = 7
    }

    public enum ForceMode2D
    {
        Impulse = 1
    }

    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
    }

    /// <summary>
    /// A body moved each fixed step: gravity and forces change the velocity, frozen axes stay
    /// still, the transform moves by velocity and turns by angularVelocity (degrees a second).
    /// </summary>
    public sealed class Rigidbody2D : Component
    {
        Vector2 velocityField;
        Vector2 force;
        float bodyRotation;
        bool moveRotation;
        float targetRotation;

        public float angularVelocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public RigidbodyConstraints2D constraints { get; set; }

        public Vector2 velocity
        {
            get { return velocityField; }
            set { velocityField = value; }
        }

        /// <summary>Body angle in degrees, not wrapped; follows the transform if that was turned.</summary>
        public float rotation
        {
            get
            {
                SyncRotation();
                return bodyRotation;
            }
            set
            {
                bodyRotation = value;
                moveRotation = false;
                transform.rotation = Quaternion.Euler(0f, 0f, value);
            }
        }

        /// <summary>Impulse changes the velocity at once.</summary>
        public void AddForce(Vector2 _force, ForceMode2D _mode)
        {
            if (_mode == ForceMode2D.Impulse) velocityField += _force / mass;
            else force += _force;
        }

        /// <summary>Turns the body to the angle during the next physics step.</summary>
        public void MoveRotation(float _angle)
        {
            moveRotation = true;
            targetRotation = _angle;
        }

        void SyncRotation()
        {
            float z = transform.eulerAngles.z;
            if (Mathf.Abs(Mathf.DeltaAngle(z, bodyRotation)) > 0.001f) bodyRotation = z;
        }

        internal void Simulate(float _dt)
        {
            SyncRotation();
            velocityField += (Physics2D.gravity * gravityScale + force / mass) * _dt;
            force = Vector2.zero;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) velocityField.x = 0f;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) velocityField.y = 0f;
            if (velocityField.x != 0f || velocityField.y != 0f)
            {
                Vector3 p = transform.position;
                transform.position = new Vector3(p.x + velocityField.x * _dt, p.y + velocityField.y * _dt, p.z);
            }
            bool frozen = (constraints & RigidbodyConstraints2D.FreezeRotation) != 0;
            if (frozen) angularVelocity = 0f;
            float before = bodyRotation;
            if (moveRotation && !frozen) bodyRotation = targetRotation;
            else bodyRotation += angularVelocity * _dt;
            moveRotation = false;
            if (bodyRotation != before) transform.rotation = Quaternion.Euler(0f, 0f, bodyRotation);
        }
    }

    /// <summary>Shape of an object for the contacts the host reports.</summary>
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }

    public sealed class CircleCollider2D : Collider2D
    {
    }

    public sealed class BoxCollider2D : Collider2D
    {
    }

    /// <summary>A contact with another collider, as the host reports it.</summary>
    public class Collision2D
    {
        public Collision2D(Collider2D _other)
        {
            collider = _other;
        }

        public Collider2D collider { get; private set; }
    }
}
