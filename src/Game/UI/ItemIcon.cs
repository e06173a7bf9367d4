/*
 * Base icon for one item: assigning a different item calls Refresh, then activates the object.
 */
using UnityEngine;

namespace Game.UI
{
    public abstract class ItemIcon : MonoBehaviour
    {
        public object item;

        public virtual object Item
        {
            get { return item; }
            set { if (item != value) { item = value; Refresh(); gameObject.SetActive(true); } }
        }

        public abstract void Refresh();
    }
}
