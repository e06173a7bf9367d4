/*
 * Fills its own transform with one icon per entry of Items, each cloned from Prefab and tracked in
 * PrefabObjects. Setting Items calls Refresh. Refresh destroys every child, rebuilds the icons in
 * enumeration order, then asks a ScrollContent on the same object, if one exists, to refresh its
 * content. AddItem and RemoveItem change single icons without a rebuild, and GetCenter returns the
 * middle child.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Game.UI
{
    public class ItemList : MonoBehaviour
    {
        public ItemIcon Prefab;
        protected IEnumerable items;
        public List<ItemIcon> PrefabObjects = new List<ItemIcon>();

		void OnEnable()
        {
        }

        public void Start()
        {
            // The list is made with the component, so icons made by Items set before Start stay tracked.
            PrefabObjects = PrefabObjects ?? new List<ItemIcon>();
        }

        public virtual void Refresh()
        {
            // Clear destroys every child of this transform, including children that were never
            // listed in PrefabObjects.
            Clear();
            if (Items != null)
                foreach (var item in Items)
                {
                    InstantiateAndAdd(item);
                }

            if (gameObject.GetComponent<ScrollContent>() != null)
            {
                gameObject.GetComponent<ScrollContent>().RefreshContent();
            }
        }
		
        public virtual void Clear()
        {
            PrefabObjects.Clear();
            // Counting down keeps the remaining indexes valid, since DestroyImmediate removes each
            // child at once.
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                DestroyImmediate(transform.GetChild(i).gameObject);
                
            }
        }

        
        public virtual void InstantiateAndAdd(object ItemData)
        {

            ItemIcon instance = (ItemIcon)UnityEngine.Object.Instantiate(Prefab);
            instance.transform.SetParent(transform);
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localScale = Vector3.one;
            // this will also set it to active implicitly
            instance.Item = ItemData;

            // keep a reference
            PrefabObjects.Add(instance);
		
        }
		
		public virtual void AddItem(GameObject GO, object ItemData)
        {

            // GO must already carry an ItemIcon, because this method does not create one.
            ItemIcon instance = GO.GetComponent<ItemIcon>();
            instance.transform.SetParent(transform);
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localScale = Vector3.one;
            // this will also set it to active implicitly
            instance.Item = ItemData;

            // keep a reference
            PrefabObjects.Add(instance);
        }
        
        public virtual void RemoveItem(ItemIcon ItemToRemove)
        {
            // Matches by reference in the tracked list, and gives null for an icon that is not
            // tracked.
            var item = PrefabObjects.Where(icon => icon == ItemToRemove).SingleOrDefault();
            PrefabObjects.Remove(item);
            Destroy(item.gameObject);
        }

        public virtual IEnumerable Items
        {
            get { return items; }
            // Any assignment rebuilds the whole list, even one that sets the same enumerable
            // again.
            set { items = value; Refresh(); }
        }

        public object GetCenter()
        {
            if (transform.childCount > 0)
            {
                // Integer division picks the lower middle. With 5 children, (5-1)/2 = 2. With 4
                // children, (4-1)/2 = 1.
                return transform.GetChild(Mathf.FloorToInt((transform.childCount - 1) / 2)).gameObject;
            }
            return null;
        }
    }
}
