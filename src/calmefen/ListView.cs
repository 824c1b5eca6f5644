using System.Collections.Generic;
using UnityEngine;

namespace calmefen
{
    /// <summary>
    /// A list of cells made from a model item: the cells are its children, in list order. Cleared cells are
    /// kept hidden in a cache and reused before new copies of the model are made.
    /// </summary>
    public class ListView : MonoBehaviour
    {
        public enum Pivot
        {
            LeftTop
        }

        /// <summary>
        /// The cell template; it stays hidden.
        /// </summary>
        public GameObject itemModel;

        protected readonly List<GameObject> items = new List<GameObject>();
        private readonly List<GameObject> cache = new List<GameObject>();

        public int Count
        {
            get { return items.Count; }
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

        public GameObject PopItemFromCacheOrCreateFromModel()
        {
            if (cache.Count == 0) {
                return GetItemModel();
            }
            var item = cache[cache.Count - 1];
            cache.RemoveAt(cache.Count - 1);
            return item;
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
        /// Empties the list; the cells are destroyed, or with no destroy kept for reuse.
        /// </summary>
        public void ClearItem(bool destroy = false)
        {
            foreach (var item in items) {
                if (destroy) {
                    Destroy(item);
                } else {
                    item.SetActive(false);
                    cache.Add(item);
                }
            }
            items.Clear();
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
