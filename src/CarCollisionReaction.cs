using UnityEngine;

/// <summary>
/// The velocities of a body taken when built; the caller edits them and writes them back with
/// Apply.
/// </summary>
public class CarCollisionReaction
{
    public Vector3 velocity;
    public Vector3 angularVelocity;

    public CarCollisionReaction(Rigidbody rigidbody)
    {
        velocity = rigidbody.velocity;
        angularVelocity = rigidbody.angularVelocity;
    }

    public void Apply(Rigidbody rigidbody)
    {
        rigidbody.velocity = velocity;
        rigidbody.angularVelocity = angularVelocity;
    }
}
