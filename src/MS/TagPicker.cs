/*
 * Serializable holder for one tag name, with a property that lists the project's tags.
 */
using System;

namespace MS
{
    [Serializable]
    public class TagPicker
    {
        public string tag;
        string[] Tags { get { return UtilityMethods.GetTagsInProject(); } }
    }
}
