/*
 * Forwards this object's physics trigger enter and exit callbacks to C# events that carry the
 * other collider. OnValidate ensures a kinematic Rigidbody is present, which lets trigger messages
 * fire without physics moving the body.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Utilities;

[RequireComponent(typeof(Rigidbody))]
public class TriggerEvent : MonoBehaviour
{
    public delegate void Trigger(Collider other);

    [SerializeField] private Color triggerGizmoColor = new Color(0, 1, 0, .35f);
    public event Trigger OnVolumeEnter;
    public event Trigger OnVolumeExit;
    bool IsTriggerColliderMissing
    {
        get
        {
            Collider[] colliders = GetComponents<Collider>();
            // True when this object has no collider or none of them is a trigger; child colliders
            // are not checked.
            if (colliders.IsNullOrEmpty()) return true;

            for (int i = 0; i < colliders.Length; i++)
            {
                if (colliders[i].isTrigger) return false;
            }
            return true;
        }
    }

    private void OnValidate()
    {
        var rigidbody = GetComponent<Rigidbody>();
        if (rigidbody == null) rigidbody = gameObject.AddComponent<Rigidbody>();

        rigidbody.isKinematic = true;
    }

    void OnTriggerEnter(Collider other)
    {
        OnVolumeEnter?.Invoke(other);
    }
    void OnTriggerExit(Collider other)
    {
        OnVolumeExit?.Invoke(other);
    }
}
