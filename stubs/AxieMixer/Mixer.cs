// Stand-in for the character mixer (AxieMixer.Unity): sets up a SkeletonAnimation from genes, with no art.
using Newtonsoft.Json;
using Spine.Unity;
using UnityEngine;

namespace AxieMixer.Unity
{
    public static class Activations { }

    public static class Mixer
    {
        public static void Init() { }

        /// <summary>One skin named by the genes, the shadow slot, and the idle and move-forward animations.</summary>
        public static void SpawnSkeletonAnimation(SkeletonAnimation skeletonAnimation, string axieId, string genes, float scale)
        {
            var asset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            asset.name = axieId;
            asset.skeletonJSON = new TextAsset("{\"skins\":[{\"name\":" + JsonConvert.ToString(genes) + "}],\"slots\":[{\"name\":\"shadow\"}],\"animations\":{"
                + "\"action/idle/normal\":{\"bones\":{\"body\":{\"translate\":[{\"time\":0},{\"time\":1}]}}},"
                + "\"action/move-forward\":{\"bones\":{\"body\":{\"translate\":[{\"time\":0},{\"time\":0.8}]}}}}}");
            skeletonAnimation.skeletonDataAsset = asset;
            skeletonAnimation.initialSkinName = genes;
            skeletonAnimation.Initialize(true);
        }
    }
}
