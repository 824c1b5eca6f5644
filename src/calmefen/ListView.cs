using System;
using System.Collections.Generic;
using UnityEngine;

namespace calmefen
{
    /// <summary>
    /// A list made from its model: pages the caller fills in its callbacks, which run before
    /// InitItemWithAutoUpdate returns (pages are reused, so the caller clears them), or rows added one by one,
    /// rows cleared into the cache being reused before new ones are made. The model itself stays hidden.
    /// </summary>
    public class ListView : MonoBehaviour
    {
        [SerializeField] private RectTransform content;
        public GameObject model;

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
        private readonly List<GameObject> items = new List<GameObject>();
        private readonly Stack<GameObject> cache = new Stack<GameObject>();

        public int Count
        {
            get { return items.Count; }
        }

        private void Awake()
        {
            model.SetActive(false);
        }

        /// <summary>
        /// Takes every row off the list: into the cache (hidden) or destroyed.
        /// </summary>
        public void ClearItem(bool toCache = true)
        {
            foreach (var item in items) {
                if (toCache) {
                    item.SetActive(false);
                    cache.Push(item);
                } else {
                    Destroy(item);
                }
            }
            items.Clear();
        }

        public GameObject PopItemFromCacheOrCreateFromModel()
        {
            return cache.Count > 0 ? cache.Pop() : Instantiate(model, transform);
        }

        public void AddItem(GameObject item)
        {
            item.transform.SetParent(transform, false);
            item.SetActive(true);
            items.Add(item);
        }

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
                    _pages.Add(Instantiate(model, content));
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
