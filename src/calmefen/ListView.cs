using System;
using System.Collections.Generic;
using UnityEngine;

namespace calmefen
{
    /// <summary>
    /// A vertical list of pages made from a template. The caller fills each page in its callbacks,
    /// which run before InitItemWithAutoUpdate returns. Pages are reused, so the caller clears them.
    /// </summary>
    public class ListView : MonoBehaviour
    {
        [SerializeField] private RectTransform content;
        [SerializeField] private GameObject itemModel;

        public int autoUpdateItemMinIndex;
        public int autoUpdateItemMaxIndex;
        public int autoUpdateItemCountWhenSpringback;
        public float maxDragOutOfFrontBoundsRatio;
        public float maxDragOutOfBehindBoundsRatio;
        public Action<int, GameObject> onItemAutoUpdateCallBack;
        public Func<int, bool> onItemWillAutoUpdateCallBack;
        public Func<int, int, bool> onItemsPrepareAutoUpdateCallBack;

        private readonly List<GameObject> _pages = new List<GameObject>();
        private readonly Dictionary<int, GameObject> _pageByIndex = new Dictionary<int, GameObject>();

        /// <summary>
        /// Shows pages startIndex..endIndex (within the min and max index) after the prepare callback
        /// agrees, each one the will callback agrees to, and scrolls to jumpIndex when given.
        /// </summary>
        public void InitItemWithAutoUpdate(int startIndex, int endIndex, int jumpIndex = int.MinValue)
        {
            startIndex = Math.Max(startIndex, autoUpdateItemMinIndex);
            endIndex = Math.Min(endIndex, autoUpdateItemMaxIndex);
            if (onItemsPrepareAutoUpdateCallBack != null && !onItemsPrepareAutoUpdateCallBack(startIndex, endIndex)) {
                return;
            }
            _pageByIndex.Clear();
            int count = 0;
            for (int index = startIndex; index <= endIndex; index++) {
                if (onItemWillAutoUpdateCallBack != null && !onItemWillAutoUpdateCallBack(index)) {
                    continue;
                }
                if (count == _pages.Count) {
                    _pages.Add(Instantiate(itemModel, content));
                }
                GameObject page = _pages[count];
                page.SetActive(true);
                page.transform.localPosition = new Vector3(0f, -count * content.rect.height, 0f);
                _pageByIndex[index] = page;
                count++;
                if (onItemAutoUpdateCallBack != null) {
                    onItemAutoUpdateCallBack(index, page);
                }
            }
            for (int i = count; i < _pages.Count; i++) {
                _pages[i].SetActive(false);
            }
            if (_pageByIndex.TryGetValue(jumpIndex, out var jumpPage)) {
                LocationByGameObject(jumpPage);
            }
        }

        /// <summary>
        /// Scrolls the content so that the page holding the object is at the top of the list.
        /// </summary>
        public void LocationByGameObject(GameObject target)
        {
            for (var t = target.transform; t != null; t = t.parent) {
                if (_pages.Contains(t.gameObject)) {
                    content.anchoredPosition = new Vector2(content.anchoredPosition.x, -t.localPosition.y);
                    return;
                }
            }
        }

        /// <summary>
        /// A paused list takes no drags.
        /// </summary>
        public void PauseScrolling()
        {
            enabled = false;
        }

        public void ResumeScrolling()
        {
            enabled = true;
        }
    }
}
