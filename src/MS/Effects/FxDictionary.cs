/*
 * Builds a name-to-FxPlayer lookup in Awake from an array that can be edited in the inspector,
 * since Unity does not serialize Dictionary fields.
 */
using MS.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MS.Effects
{
    [HelpURL("")]
    public class FxDictionary : MonoBehaviour
    {
        public Dictionary<string, FxPlayer> fxDictionary = new Dictionary<string, FxPlayer>();

        // The array that will be the dict in the inspector
        public FxData[] fxes;

        void Awake()
        {
            for (int i = 0; i < fxes.Length; ++i)
            {
                // Dictionary.Add throws on a duplicate or null name, which ends the loop and
                // leaves later entries out of the lookup.
                fxDictionary.Add(fxes[i].name, fxes[i].fx);
            }
        }

        [Serializable]
        public class FxData
        {
            public string name;
            public FxPlayer fx;
        }
    }
}
