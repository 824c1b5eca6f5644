// Stand-in for Unity's Canvas and CanvasGroup (UnityEngine): sorting settings and group alpha; nothing renders.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [SerializeField] private bool m_OverrideSorting;
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private int m_SortingLayerID;

        public bool overrideSorting
        {
            get => m_OverrideSorting;
            set => m_OverrideSorting = value;
        }

        public int sortingOrder
        {
            get => m_SortingOrder;
            set => m_SortingOrder = value;
        }

        public int sortingLayerID
        {
            get => m_SortingLayerID;
            set => m_SortingLayerID = value;
        }
    }

    /// <summary>
    /// Only alpha exists here; Unity's CanvasGroup also has interactable, blocksRaycasts and
    /// ignoreParentGroups.
    /// </summary>
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;

        // Kept within 0..1 as Unity does.
        public float alpha
        {
            get => m_Alpha;
            set => m_Alpha = Mathf.Clamp(value, 0f, 1f);
        }
    }
}
