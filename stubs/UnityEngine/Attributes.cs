// Stand-in for Unity's script attributes; only DefaultExecutionOrder, RequireComponent and RuntimeInitializeOnLoadMethod act.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : System.Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : System.Attribute { }
    /// <summary>
    /// Tooltip, Header, Space, Range, Min, HelpURL, ContextMenu and AddComponentMenu drop their
    /// arguments in this stub, while Unity's versions keep them in public members.
    /// </summary>
    public sealed class TooltipAttribute : System.Attribute { public TooltipAttribute(string tooltip) { } }
    public sealed class HeaderAttribute : System.Attribute { public HeaderAttribute(string header) { } }
    public sealed class SpaceAttribute : System.Attribute { public SpaceAttribute(float height) { } }
    public sealed class TextAreaAttribute : System.Attribute { }
    public sealed class RangeAttribute : System.Attribute { public RangeAttribute(float min, float max) { } }
    public sealed class MinAttribute : System.Attribute { public MinAttribute(float min) { } }
    public sealed class HelpURLAttribute : System.Attribute { public HelpURLAttribute(string url) { } }
    public sealed class ContextMenu : System.Attribute { public ContextMenu(string itemName) { } }
    public sealed class AddComponentMenu : System.Attribute { public AddComponentMenu(string menuName) { } }
    public sealed class CreateAssetMenuAttribute : System.Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : System.Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class DefaultExecutionOrder : System.Attribute
    {
        public readonly int order;
        public DefaultExecutionOrder(int order) { this.order = order; }
    }

    /// <summary>
    /// Unity's enum also has AfterAssembliesLoaded, BeforeSplashScreen and SubsystemRegistration.
    /// </summary>
    public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : System.Attribute
    {
        public readonly RuntimeInitializeLoadType loadType;
        public RuntimeInitializeOnLoadMethodAttribute() : this(RuntimeInitializeLoadType.AfterSceneLoad) { }
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
    }
}
