/*
 * Gives an Odin-serialized component type one shared instance. Instance creates a GameObject named
 * after the type on first use, and InstanceAvailable only reports what is registered. Awake keeps
 * the first instance and destroys the GameObject of any duplicate.
 */
using UnityEngine;
using Sirenix.OdinInspector;

[DefaultExecutionOrder(-50000)]
public class OdinSerializedSingleton<T> : SerializedMonoBehaviour where T : SerializedMonoBehaviour
{
    static T _instance;
    public static T Instance
    {
        get
        {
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
    /// <summary>
    /// Subclasses that override this must call the base, or the object is not registered at Awake.
    /// </summary>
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
