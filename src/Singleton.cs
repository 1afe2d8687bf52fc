/*
 * Keeps one instance of a component type per program run. Instance creates a GameObject named
 * after the type when none exists, and InstanceAvailable returns the current one or null without
 * creating. Awake registers the first instance and destroys the GameObject of any later one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[DefaultExecutionOrder(-50000)]
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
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
    /// Overrides must call base.Awake, or the object is never registered at Awake.
    /// </summary>
    protected virtual void Awake()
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
