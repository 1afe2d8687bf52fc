// Stand-in for Sirenix.OdinInspector: the inspector attributes do nothing; SerializedMonoBehaviour is a MonoBehaviour.
namespace Sirenix.OdinInspector
{
    public sealed class HideReferenceObjectPickerAttribute : System.Attribute { }
    public sealed class InlinePropertyAttribute : System.Attribute { }
    public sealed class ShowIfAttribute : System.Attribute
    {
        public ShowIfAttribute(string condition, bool animate = true) { }
    }

    public class SerializedMonoBehaviour : UnityEngine.MonoBehaviour { }
}
