/*
 * A tile that flies off the board. It stays kinematic while enabled. Dive switches physics on,
 * pushes it along the swipe direction with a matching spin, and despawns it to SimplePool after
 * DiveTime seconds.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Rigidbody))]
public class DummyTile : Tile
{
    public float Force;
    public float Torque;
    public float DiveTime;

    private void OnEnable()
    {
        // A pooled tile that dove before is frozen again each time it is reused.
        GetComponent<Rigidbody>().isKinematic = true;
    }

    public void Dive(MoveDirection dir)
    {
        Vector3 vForce = Vector3.zero;
        Vector3 vTorque = Vector3.zero;

        // Up maps to +z, so the board lies in the XZ plane; any other direction leaves force and
        // torque at zero, and only the despawn timer runs.
        switch(dir)
        {
            case MoveDirection.Left:
                vForce = Vector3.left;
                vTorque = new Vector3(0, 0, Torque);
                break;
            case MoveDirection.Right:
                vForce = Vector3.right;
                vTorque = new Vector3(0, 0, -Torque);
                break;
            case MoveDirection.Up:
                vForce = Vector3.forward;
                vTorque = new Vector3(Torque, 0, 0);
                break;
            case MoveDirection.Down:
                vForce = Vector3.back;
                vTorque = new Vector3(-Torque, 0, 0);
                break;
        }
        vForce *= Force;

        Rigidbody rb = GetComponent<Rigidbody>();

        rb.isKinematic = false;
        rb.AddForce(vForce);
        rb.AddTorque(vTorque);

        Invoke(nameof(End), DiveTime);
    }
    private void End()
    {
        SimplePool.Despawn(this);
    }
}
