// Stand-in for the engine's 2D physics components: plain values, no simulation.
namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    public partial class Collider2D : Behaviour
    {
        public Vector2 offset;
    }

    public partial class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    // Forces change the velocity by the engine's rule (an impulse divided by the mass); nothing moves the body.
    public partial class Rigidbody2D : Component
    {
        public bool isKinematic;
        public float mass = 1f;
        public Vector2 velocity;

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (isKinematic) return;
            velocity += mode == ForceMode2D.Impulse ? force / mass : force * (Time.fixedDeltaTime / mass);
        }
    }
}
