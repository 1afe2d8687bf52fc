/*
 * Gives a ManagedUpdateBehaviour subclass one shared instance. Instance creates a GameObject named
 * after the type on first use, and InstanceAvailable returns whatever is registered without
 * creating one. Awake keeps the first instance and destroys the GameObject of any later one.
 */
using UnityEngine;

[DefaultExecutionOrder(-50000)]
public class ManagedUpdateSingleton<T> : MS.Manager.ManagedUpdateBehaviour where T : MS.Manager.ManagedUpdateBehaviour
{
    static T _instance;
    public static T Instance
    {
        get
        {
            // Unity's overloaded == treats a destroyed instance as null, so the next access builds
            // a new one.
            if (_instance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                _instance = go.AddComponent<T>();
            }
            return _instance;
        }
    }
    public static T InstanceAvailable
    {
        get
        {
            return _instance;
        }
    }
    public virtual void Awake()
    {
        CreateInstance();
    }
    void CreateInstance()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            _instance = this as T;
        }
    }
}
