/*
 * Persistent singleton that holds one Transform carried from one scene into the next.
 * GenerateLevelLink creates a named empty object that survives scene loads. Link stores a link but
 * ignores null, so the previous link stays in place.
 */
using UnityEngine;

namespace MS.Manager
{
    [HelpURL("")]
    public class LevelLinkManager : Singleton<LevelLinkManager>
    {
        public Transform LevelLink { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            DontDestroyOnLoad(gameObject);

        }

        public static Transform GenerateLevelLink(string from, string to)
        {
            var fromTo = new GameObject("[Level Link] From " + from + " To " + to);
            fromTo.AddComponent<DontDestroyOnLoad>();

            return fromTo.transform;
        }

        public void Link(Transform link)
        {
            if (link == null)
                return;

            LevelLink = link;
            Debug.Log("Next level link: " + link.name);
        }
    }
}
