using System;
using System.Collections.Generic;
using UnityEngine;

namespace calmefen
{
    /// <summary>
    /// A list made from its model item: pages the caller fills in its callbacks, which run before
    /// InitItemWithAutoUpdate returns (pages are reused, so the caller clears them), or cells added in list
    /// order as its children, cleared cells being kept hidden in a cache and reused before new copies of the
    /// model are made. The model itself stays hidden.
    /// </summary>
    public class ListView : MonoBehaviour
    {
        public enum Pivot
        {
            LeftTop
        }

        [SerializeField] private RectTransform content;
        public GameObject itemModel;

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
        protected readonly List<GameObject> items = new List<GameObject>();
        private readonly Stack<GameObject> cache = new Stack<GameObject>();

        public int Count
        {
            get { return items.Count; }
        }

        private void Awake()
        {
            itemModel.SetActive(false);
        }

        public GameObject GetItem(int index)
        {
            return items[index];
        }

        /// <summary>
        /// A new copy of the model item, not yet in the list.
        /// </summary>
        public GameObject GetItemModel()
        {
            itemModel.SetActive(false);
            var item = Instantiate(itemModel, transform);
            item.name = "listviewItemModelCopy";
            return item;
        }

        /// <summary>
        /// Takes every cell off the list: into the cache (hidden) or destroyed.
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
            return cache.Count > 0 ? cache.Pop() : GetItemModel();
        }

        public void AddItem(GameObject item)
        {
            InsertItem(item, items.Count);
        }

        public void InsertItem(GameObject item, int index)
        {
            item.transform.SetParent(transform, false);
            item.transform.SetSiblingIndex(index);
            item.SetActive(true);
            items.Insert(index, item);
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

    /// <summary>
    /// A list shown a page at a time; turning past either end goes round to the other.
    /// </summary>
    public class PageView : ListView
    {
        public int itemsCountInPerPage = 4;
        public Canvas canvasUI;

        private int pageIndex;

        public int GetItemsCountInPerPage()
        {
            return itemsCountInPerPage;
        }

        public GameObject GetModelItem()
        {
            return GetItemModel();
        }

        /// <summary>
        /// Shows the page: its cells are active, the others hidden.
        /// </summary>
        public void LocationWithPageIndex(int index)
        {
            int pages = Mathf.Max(1, (Count + itemsCountInPerPage - 1) / itemsCountInPerPage);
            pageIndex = (index % pages + pages) % pages;
            for (int i = 0; i < Count; i++) {
                items[i].SetActive(i / itemsCountInPerPage == pageIndex);
            }
        }

        public void TurnFrontPage()
        {
            LocationWithPageIndex(pageIndex + 1);
        }

        public void TurnBehindPage()
        {
            LocationWithPageIndex(pageIndex - 1);
        }
    }
}
