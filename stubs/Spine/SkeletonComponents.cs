// Stand-in for spine-unity's components and assets (namespace Spine.Unity): SkeletonAnimation, SkeletonGraphic, SkeletonDataAsset, AtlasAsset.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonDataAsset : UnityEngine.Object
    {
        public AtlasAsset[] atlasAssets = new AtlasAsset[0];
    }

    public class AtlasAsset : UnityEngine.Object
    {
        public Material[] materials = new Material[0];
    }

    // Shared by both components: the state is built on Awake (also with no data asset, since no skeleton data exists
    // here) and then plays the starting animation, if one is named; each frame's Update advances it.
    internal static class SkeletonSetup
    {
        internal static void Build(ref Spine.AnimationState state, ref Skeleton skeleton, bool overwrite, string startName, bool startLoop)
        {
            if (state != null && !overwrite) return;
            skeleton = new Skeleton();
            state = new Spine.AnimationState();
            if (!string.IsNullOrEmpty(startName)) state.SetAnimation(0, startName, startLoop);
        }
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public float timeScale = 1f;
        public bool loop;
        [SerializeField] private string _animationName = "";
        [NonSerialized] public Spine.AnimationState state;
        [NonSerialized] private Skeleton m_Skeleton;

        public Spine.AnimationState AnimationState => state;

        // The name playing on track 0, else the starting animation's name; setting it plays it on track 0 (empty: clears).
        public string AnimationName
        {
            get => state?.GetCurrent(0)?.ToString() ?? _animationName;
            set
            {
                _animationName = value;
                if (state == null) return;
                if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
                else if (state.GetCurrent(0)?.ToString() != value) state.SetAnimation(0, value, loop);
            }
        }

        public void Initialize(bool overwrite) => SkeletonSetup.Build(ref state, ref m_Skeleton, overwrite, _animationName, loop);

        private void Awake() => Initialize(false);

        public void Update() => Update(Time.deltaTime);

        public void Update(float deltaTime)
        {
            if (state != null) state.Update(deltaTime * timeScale);
        }
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string startingAnimation = "";
        public bool startingLoop;
        public float timeScale = 1f;
        public bool freeze;
        [NonSerialized] private Spine.AnimationState m_State;
        [NonSerialized] private Skeleton m_Skeleton;

        public Spine.AnimationState AnimationState => m_State;

        public Skeleton Skeleton => m_Skeleton;

        public void Initialize(bool overwrite) => SkeletonSetup.Build(ref m_State, ref m_Skeleton, overwrite, startingAnimation, startingLoop);

        protected override void Awake() => Initialize(false);

        // A frozen graphic does not advance.
        public virtual void Update()
        {
            if (!freeze) Update(Time.deltaTime);
        }

        public virtual void Update(float deltaTime)
        {
            if (m_State != null) m_State.Update(deltaTime * timeScale);
        }
    }
}
