// Stand-in for Unity's Animator: keeps parameters, layer weights and the state played; nothing animates.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
        /// <summary>The controller layer whose state plays this clip (the stand-in's own record).</summary>
        public int layer;
    }

    /// <summary>Holds what an animator controller asset would: layers, parameters and one state per clip.</summary>
    public class RuntimeAnimatorController : Object
    {
        public string[] layers = { "Base Layer" };
        public AnimatorControllerParameter[] parameters = new AnimatorControllerParameter[0];
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public class AnimatorOverrideController : RuntimeAnimatorController { }

    public struct AnimatorStateInfo
    {
        public int shortNameHash { get; internal set; }
        public float length { get; internal set; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> values = new Dictionary<int, object>();
        readonly Dictionary<int, float> weights = new Dictionary<int, float>();
        readonly Dictionary<int, AnimatorStateInfo> playing = new Dictionary<int, AnimatorStateInfo>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; } = new RuntimeAnimatorController();
        public AnimatorControllerParameter[] parameters => runtimeAnimatorController?.parameters ?? new AnimatorControllerParameter[0];
        public int layerCount => runtimeAnimatorController?.layers.Length ?? 0;
        public string GetLayerName(int layerIndex) => runtimeAnimatorController.layers[layerIndex];
        public int GetLayerIndex(string layerName) => Array.IndexOf(runtimeAnimatorController?.layers ?? new string[0], layerName);

        /// <summary>Unity hashes with CRC32; this keeps the same contract: equal names, equal non-zero hashes.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (char ch in name ?? "")
            {
                crc ^= ch;
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
            }
            return (int)~crc;
        }

        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => values[id] = value;
        public bool GetBool(int id) => values.TryGetValue(id, out var v) && v is bool b && b;
        public void SetFloat(int id, float value) => values[id] = value;
        public float GetFloat(int id) => values.TryGetValue(id, out var v) && v is float f ? f : 0;
        public void SetInteger(int id, int value) => values[id] = value;
        public int GetInteger(int id) => values.TryGetValue(id, out var v) && v is int i ? i : 0;
        /// <summary>
        /// In Unity a transition consumes a trigger, but here it stays true until ResetTrigger;
        /// here and in the other setters, names the controller lacks are stored, where Unity only
        /// warns.
        /// </summary>
        public void SetTrigger(int id) => values[id] = true;
        public void ResetTrigger(int id) => values[id] = false;
        public void SetLayerWeight(int layerIndex, float weight) => weights[layerIndex] = weight;
        public float GetLayerWeight(int layerIndex) => weights.TryGetValue(layerIndex, out var w) ? w : layerIndex == 0 ? 1 : 0;

        public bool HasState(int layerIndex, int stateHash) => Clips.Any(c => c.layer == layerIndex && StringToHash(c.name) == stateHash);
        IEnumerable<AnimationClip> Clips => runtimeAnimatorController?.animationClips ?? new AnimationClip[0];

        public void Play(int stateNameHash, int layer = -1)
        {
            var clip = Clips.FirstOrDefault(c => StringToHash(c.name) == stateNameHash && (layer < 0 || c.layer == layer));
            // A hash with no matching clip is still recorded, on the given layer or 0 with length
            // 1, where Unity warns and leaves the state unchanged.
            playing[clip?.layer ?? Math.Max(layer, 0)] = new AnimatorStateInfo { shortNameHash = stateNameHash, length = clip?.length ?? 1f };
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => playing.TryGetValue(layerIndex, out var s) ? s : default;
    }
}
