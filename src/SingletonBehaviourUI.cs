/*
 * Gives each UI panel type T a single static instance, created on demand. Show returns the
 * existing instance, or else loads the prefab named after T from Resources/Prefabs/UI/Panels,
 * checks that it carries T, and parents it under the object tagged MainCanvas. If any check fails,
 * the copy is destroyed and null is returned. Hide destroys the instance and clears it. Awake
 * registers the first instance and destroys later duplicates, and OnDestroy clears the slot only
 * when the destroyed object is the registered one.
 */
using System;
using UnityEngine;

public abstract class SingletonBehaviourUI<T> : MonoBehaviour where T:MonoBehaviour
{
	protected static T instance;

	[SerializeField, Tooltip("Whether this Singleton will stay between scene loads. If true, Object will be added to DontDestroyOnLoad")]
	protected bool shouldNotDestroyOnLoad;
	
	public static bool Exists
	{
		get { return (instance != null); }
	}

	public static T Instance
	{
		get { return instance; }
		protected set { instance = value; }
	}
	

	public static T Show()
	{
		if (instance != null)
		{
			return instance;
		}
		
		Debug.LogFormat("Singleton-Instance for {0} does not exist. Creating", typeof(T).Name);
		var prefab = Resources.Load($"Prefabs/UI/Panels/{typeof(T).Name}");
		var obj = prefab == null ? null : Instantiate(prefab) as GameObject;
		if (obj == null)
		{
			Debug.LogErrorFormat("Cannot find object of Name {0} in path Resources/Prefabs/UI", typeof(T).Name);
			Destroy(obj);
			return null;
		}

		if (!obj.GetComponent<T>())
		{
			Debug.LogErrorFormat("Cannot find Script of Name {0} on object at path Resources/Prefabs/UI/{0}.prefab", typeof(T).Name);
			Destroy(obj);
			return null;
		}
		
		var canvas = GameObject.FindGameObjectWithTag("MainCanvas");
		if (canvas == null)
		{
			Debug.LogErrorFormat("Cannot find gameobject of tag MainCanvas in Scene");
			Destroy(obj);
			return null;
		}

		if (!canvas.GetComponent<Canvas>())
		{
			Debug.LogErrorFormat("Object with tag MainCanvas is not of type Canvas");
			Destroy(obj);
			return null;
		}
		
		// Passing false keeps the prefab's local layout instead of preserving its world position.
		obj.transform.SetParent(canvas.transform, false);

		instance = obj.GetComponent<T>();
		return instance;
	}

	public static void Hide()
	{
		if (instance != null)
		{
			Destroy(instance.gameObject);
			instance = null;
		}
	}


	protected virtual void Awake()
	{
		if (!Exists)
		{
			//First run, set the instance
			instance = this as T;
		}
		else if (Exists && !instance.Equals(this as T))
		{
			//Instance is not the same as the one we have
			Debug.LogErrorFormat(
				"Singleton<{0}> already exists! Existing Object: {1}. Destroying new object {2}",typeof(T).Name, instance.gameObject.name, this.gameObject.name);

			Destroy(gameObject);
			return;
		}

		// Duplicates return before reaching this point, so only the registered instance is kept
		// across scene loads.
		if (shouldNotDestroyOnLoad)
			DontDestroyOnLoad(this.gameObject);
	}

	protected virtual void OnDestroy()
	{
		//If we are being destroyed, and had set the
		//instance, then set the instance to null
		if (Exists && instance == this)
			instance = null;
	}
}
