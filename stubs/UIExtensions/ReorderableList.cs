// Stand-in for UI Extensions' ReorderableList and ReorderableListElement: a dropped element moves under the list's content and the list's events fire; nothing is drawn.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    [RequireComponent(typeof(RectTransform))]
    public class ReorderableList : MonoBehaviour
    {
        [Serializable]
        public struct ReorderableListEventStruct
        {
            public GameObject DroppedObject;
            public int FromIndex;
            public ReorderableList FromList;
            public GameObject SourceObject;
            public int ToIndex;
            public ReorderableList ToList;
        }

        [Serializable] public class ReorderableListHandler : UnityEvent<ReorderableListEventStruct> { }

        public LayoutGroup ContentLayout;
        public ReorderableListHandler OnElementDropped = new ReorderableListHandler();
        public ReorderableListHandler OnElementGrabbed = new ReorderableListHandler();
        public ReorderableListHandler OnElementRemoved = new ReorderableListHandler();
        public ReorderableListHandler OnElementAdded = new ReorderableListHandler();

        /// <summary>Where the elements live: the content layout's object, else the list's own.</summary>
        public Transform Content => ContentLayout != null ? ContentLayout.transform : transform;

        /// <summary>
        /// Stand-in host method: a user drags element out of from (by default the list holding it) and drops it here at
        /// index (default: last). As in the package, the events fire on the source list: OnElementRemoved and
        /// OnElementGrabbed at the grab, then OnElementDropped, where a handler may refuse by setting the element's
        /// isValid to false (the element goes back), then OnElementAdded. Returns whether the element moved here.
        /// </summary>
        public bool Drop(GameObject element, ReorderableList from = null, int index = -1)
        {
            if (from == null) from = element.transform.parent?.GetComponentInParent<ReorderableList>();
            if (from == null) return false;
            var item = element.GetComponent<ReorderableListElement>() ?? element.AddComponent<ReorderableListElement>();
            var args = new ReorderableListEventStruct
                { DroppedObject = element, SourceObject = element, FromList = from, FromIndex = element.transform.GetSiblingIndex() };
            item.isValid = true;
            from.OnElementRemoved.Invoke(args);
            if (!item.isValid) return false;
            from.OnElementGrabbed.Invoke(args);
            if (item.isValid)
            {
                args.ToList = this;
                args.ToIndex = index >= 0 ? index : Content.childCount - (element.transform.parent == Content ? 1 : 0);
                from.OnElementDropped.Invoke(args);
            }
            if (!item.isValid) (args.ToList, args.ToIndex) = (from, args.FromIndex);
            element.transform.SetParent(args.ToList.Content, false);
            element.transform.SetSiblingIndex(args.ToIndex);
            from.OnElementAdded.Invoke(args);
            return args.ToList == this;
        }
    }

    public class ReorderableListElement : MonoBehaviour
    {
        /// <summary>Set to false by a list event handler to refuse the move.</summary>
        public bool isValid;
    }
}
