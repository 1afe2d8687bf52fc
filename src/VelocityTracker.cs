/*
 * Estimates linear and angular velocity from how the transform changes between consecutive managed
 * updates. It also exposes the velocity in local space and as a speed. Start seeds the previous
 * pose, so the first update measures from the pose at Start. OnValidate forces the per-frame
 * update flag on and the fixed and late update flags off.
 */
using UnityEngine;
using MS.Manager;

[DefaultExecutionOrder(-100)]
public class VelocityTracker : ManagedUpdateBehaviour
{
    Vector3 lastPosition;
    
    public Vector3 Velocity { get; private set; }
    public Vector3 AngularVelocity { get; private set; }

    public Vector3 LocalVelocity => transform.InverseTransformDirection(Velocity);
    
    private void OnValidate() {
        update = true;
        updateTime = 0;

        fixedUpdate = false;
        lateUpdate = false;
    }

    private Vector3 frameVelocity;
    private Quaternion lastRotation;
    void Start()
    {
        lastPosition = transform.position;
        lastRotation = transform.rotation;
    }

    public override void ManagedUpdate()
    {
        base.ManagedUpdate();
        
        // Divides the movement by Time.deltaTime. For example, moving 0.1 units in a 0.02 s frame
        // gives 5 units per second.
        Velocity = (transform.position - lastPosition) / Time.deltaTime;

        // compute angular velocity - https://answers.unity.com/questions/49082/how-do-i-get-angular-velocity.html
        var q = transform.rotation * Quaternion.Inverse(lastRotation);
        float theta = 0;
        Vector3 axis = Vector3.zero;
        q.ToAngleAxis(out theta, out axis);
        // ToAngleAxis gives 0 to 360 degrees; above 180 it is the short turn the other way round.
        if (theta > 180) theta -= 360;
        // For example, a 3 degree turn in a 0.02 s frame is 0.0524 rad times 50, about 2.6 rad/s
        // about the axis.
        theta *= Mathf.Deg2Rad;
        AngularVelocity = axis * theta * (1/Time.deltaTime);

        // Saved after both estimates, so the next update measures from this pose.
        lastPosition = transform.position;
        lastRotation = transform.rotation;
    }


    public float GetSpeed()
    {
        return Velocity.magnitude;
    }
}
