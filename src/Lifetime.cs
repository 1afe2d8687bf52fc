/*
 * Counts time while enabled and, once lifetime seconds have passed, plays the fx if playFx is set,
 * otherwise destroys the object if destroyObject is set, and otherwise deactivates it.
 */
using UnityEngine;
using MS.Utility;
using MS.Manager;

public class Lifetime : ManagedUpdateBehaviour
{
    public float lifetime = 5;
    [Tooltip("Will play an fx at the end of the lifetime, the object should be disabled using the FX object activator")]
    public bool playFx;
    public FxPlayer fx;
    public bool destroyObject;
    float timeElapsed;

    protected override void OnEnable()
    {
        base.OnEnable();
        timeElapsed = 0;
    }

    public override void ManagedUpdate()
    {
        base.ManagedUpdate();

        timeElapsed += Time.deltaTime;

        // The expiry branch runs again on every later update until the object is disabled or
        // destroyed, and enabling it again resets the count to zero.
        if (timeElapsed >= lifetime)
        {
            if (playFx)
            {
                fx.Play();
            }
            else if (destroyObject)
            {
                Destroy(gameObject);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
