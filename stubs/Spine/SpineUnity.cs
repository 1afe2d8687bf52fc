// Stand-in for the Spine Unity runtime (namespace Spine.Unity): skeleton components and assets, with no drawing.
using UnityEngine;

namespace Spine.Unity
{
    public abstract class AtlasAssetBase : ScriptableObject { }

    public class SpineAtlasAsset : AtlasAssetBase
    {
        public TextAsset atlasFile;
        public Material[] materials;
    }

    public class SkeletonDataAsset : ScriptableObject
    {
        public AtlasAssetBase[] atlasAssets;
        public TextAsset skeletonJSON;
        SkeletonData skeletonData;

        /// <summary>Read from skeletonJSON once; null without it.</summary>
        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (skeletonData != null) return skeletonData;
            if (skeletonJSON == null)
            {
                if (!quiet) Debug.LogError("Skeleton JSON file not set for SkeletonData asset: " + name);
                return null;
            }
            // Only the JSON is read; atlasAssets are ignored, while the Spine runtime also loads
            // the atlases.
            return skeletonData = SkeletonData.Parse(skeletonJSON.text);
        }
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        public Skeleton skeleton { get; private set; }
        public SkeletonDataAsset SkeletonDataAsset => skeletonDataAsset;

        protected virtual void Awake() => Initialize(false);

        /// <summary>Builds the skeleton from skeletonDataAsset; an existing one is kept unless overwrite.</summary>
        public virtual void Initialize(bool overwrite, bool quiet = false)
        {
            if (skeleton != null && !overwrite) return;
            var data = skeletonDataAsset == null ? null : skeletonDataAsset.GetSkeletonData(quiet);
            skeleton = data == null ? null : new Skeleton(data);
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public float timeScale = 1;
        public Spine.AnimationState state { get; private set; }

        public override void Initialize(bool overwrite, bool quiet = false)
        {
            if (skeleton != null && !overwrite) return;
            base.Initialize(overwrite, quiet);
            state = skeleton == null ? null : new Spine.AnimationState(skeleton.data);
        }

        /// <summary>
        /// Only advances animation time; the Spine runtime also applies the state to the skeleton.
        /// </summary>
        void Update() => state?.Update(Time.deltaTime * timeScale);
    }
}
