using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// What the scene and prefab files would hold, made in code: objects with their components, the
/// serialized fields set as the inspector would, and the listeners it would wire.
/// </summary>
public static class Ui
{
    static Sprite blank;

    /// <summary>The blank placeholder that stands for missing art.</summary>
    public static Sprite BlankSprite
    {
        get
        {
            if (blank == null)
            {
                Texture2D texture = new Texture2D(1, 1) { name = "blank" };
                texture.LoadImage(File.ReadAllBytes(Path.Combine(Application.dataPath, "Resources", "blank.png")));
                blank = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
            }
            return blank;
        }
    }

    /// <summary>A prefab: a root object outside the scene, registered under its Resources path.</summary>
    public static GameObject Prefab(string path)
    {
        GameObject root = new GameObject(Path.GetFileName(path));
        Resources.Register(path, root);
        return root;
    }

    public static GameObject Child(Component parent, string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        foreach (Type type in components) go.AddComponent(type);
        return go;
    }

    public static T Add<T>(Component parent, string name) where T : Component
    {
        return Child(parent, name, typeof(T)).GetComponent<T>();
    }

    public static Text Text(Component parent, string name, string text = "")
    {
        Text label = Add<Text>(parent, name);
        label.text = text;
        return label;
    }

    public static TMP_Text Tmp(Component parent, string name, string text = "")
    {
        TMP_Text label = Add<TextMeshProUGUI>(parent, name);
        label.text = text;
        return label;
    }

    public static Image Image(Component parent, string name)
    {
        Image image = Add<Image>(parent, name);
        image.sprite = BlankSprite;
        return image;
    }

    /// <summary>A button with a Text label; the handler is wired as the inspector would wire it.</summary>
    public static Button Button(Component parent, string name, UnityAction onClick = null, string label = null, bool tmpLabel = false)
    {
        Button button = Child(parent, name, typeof(Image), typeof(Button)).GetComponent<Button>();
        if (tmpLabel) Tmp(button, "Text", label ?? Words(name));
        else Text(button, "Text", label ?? Words(name));
        if (onClick != null) button.onClick.AddPersistentListener(onClick);
        return button;
    }

    /// <summary>One button per public handler that no code calls, named after it.</summary>
    public static void Handlers(Component parent, MonoBehaviour target, params string[] handlers)
    {
        foreach (string handler in handlers)
        {
            Button(parent, handler, (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, handler));
        }
    }

    /// <summary>"OnClickEnterDungeon" reads "Enter Dungeon".</summary>
    public static string Words(string name)
    {
        return Regex.Replace(Regex.Replace(name, "^OnClick", ""), "(?<=[a-z])(?=[A-Z])", " ");
    }

    /// <summary>Sets a serialized field, private ones and [field: SerializeField] properties included.</summary>
    public static T Set<T>(T target, string field, object value)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo info = type.GetField(field, flags | BindingFlags.DeclaredOnly) ?? type.GetField("<" + field + ">k__BackingField", flags | BindingFlags.DeclaredOnly);
            if (info != null)
            {
                info.SetValue(target, value);
                return target;
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    public static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }
}
