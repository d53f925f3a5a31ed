/*
 * Base for scroll-view rows: CreateItem records the row index, then the subclass's abstract
 * PopulateItem draws the data.
 */
using UnityEngine;

namespace Assets.Dranolio.PanScrollView
{
    public abstract class PanScrollViewItem<T> : MonoBehaviour
    {
        public delegate bool RemoveHandler(int index);
        
        public int Index;

        public virtual void CreateItem(T data, int index)
        {
            PopulateItem(data, index);
        }

        public abstract void PopulateItem(T data);

        public virtual void PopulateItem(T data, int index)
        {
            // A negative index keeps the current Index, refreshing only the data.
            if (index > -1)
            {
                Index = index;
            }

            PopulateItem(data);
        }
    }
}
