using System.Collections.Generic;
using UnityEngine;

namespace calmefen
{
    /// <summary>
    /// A list of rows made from its model row (kept hidden); rows cleared into the cache are reused before new
    /// ones are made.
    /// </summary>
    public partial class ListView : MonoBehaviour
    {
        public GameObject model;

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
    }
}
