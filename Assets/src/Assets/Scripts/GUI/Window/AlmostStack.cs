/*
 * A List-backed stack: Push appends, and Pop removes and returns the last element, or default(T)
 * when empty. Peek reads the last element without an empty check, so an empty list throws from the
 * List indexer.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Assets.Scripts.GUI.Window
{
    public class AlmostStack<T> : List<T>
    {
        public AlmostStack() { }

        public void Push(T item)
        {
            Add(item);
        }

        public T Pop()
        {
            if (Count > 0)
            {
                var obj = this[Count - 1];
                RemoveAt(Count - 1);
                return obj;
            }
            return default(T);
        }

        public T Peek()
        {
            var obj = this[Count - 1];
            return obj;
        }
    }
}
