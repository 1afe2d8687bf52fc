using System.Reflection;
using UnityEngine;

/// <summary>Builds objects as a scene holds them: serialized fields, even private ones, set by name.</summary>
static class SceneKit
{
    /// <summary>Sets a field declared on the object's type or a base type; returns the object.</summary>
    public static T Set<T>(T obj, string field, object value)
    {
        var f = Field(obj.GetType(), field);
        f.SetValue(obj, f.FieldType.IsEnum && value is string name ? System.Enum.Parse(f.FieldType, name) : value);
        return obj;
    }

    static FieldInfo Field(System.Type type, string name)
    {
        for (var t = type; t != null; t = t.BaseType)
            if (t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is FieldInfo f) return f;
        throw new System.MissingFieldException(type.Name, name);
    }

    /// <summary>A scene object at a local position; an inactive one wakes, as a loaded scene's objects do, once its fields are set and it is activated.</summary>
    public static GameObject Obj(string name, Vector3 position = default, bool active = true, Transform parent = null)
    {
        var go = new GameObject(name);
        go.SetActive(active);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>A prefab: an asset that never wakes and that Instantiate copies.</summary>
    public static GameObject Prefab(string name, bool active = true)
    {
        var go = new GameObject(name);
        Resources.Register(name, go);
        go.SetActive(active);
        return go;
    }

    /// <summary>A box collider of the given size.</summary>
    public static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>An effect bundle as the loader fills one: every part there, every list empty.</summary>
    public static MS.Utility.FxPlayer Fx() => new GameObject("fx").AddComponent<FxHost>().fx;
    public class FxHost : MonoBehaviour { public MS.Utility.FxPlayer fx = null; }

    /// <summary>What the run wrote to stdout: Debug lines, sounds played, URLs opened, the stand-in servers' lines.</summary>
    public static string Heard(System.Action run)
    {
        var console = System.Console.Out;
        var heard = new System.IO.StringWriter();
        System.Console.SetOut(System.IO.TextWriter.Synchronized(heard));
        try { run(); }
        finally { System.Console.SetOut(console); }
        return heard.ToString();
    }

    /// <summary>The stand-in servers on a free loopback port (HTTP on it, the broker on the next), started once for the run.</summary>
    public static StandIn.StandInServers Servers => servers.Value;
    static readonly System.Lazy<StandIn.StandInServers> servers = new System.Lazy<StandIn.StandInServers>(() =>
        StandIn.StandInServers.Start(GameSession.FreePort(), System.IO.Path.Combine(System.IO.Directory.CreateTempSubdirectory("servers").FullName, "broker.crt")));
}
