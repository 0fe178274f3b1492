/*
 * Holds a bag of items in a linked list that Reset must fill before any other call. Get removes
 * and returns the first item that matches, or null if none does. PutFirst puts an item back at the
 * front, so the next Get checks it first.
 */
using System;
using System.Collections.Generic;

namespace FenbeVex.RomanceSystem
{
    public class ItemsBag<ItemType> where ItemType : class
    {
        private LinkedList<ItemType> items;

        public int Count => items.Count;

        public ItemsBag()
        {
        }

        public void Reset(IEnumerable<ItemType> items)
        {
            this.items = new LinkedList<ItemType>(items);
        }

        public ItemType Get(Func<ItemType, bool> predicate)
        {
            for (var item = items.First; item != null; item = item.Next)
            {
                var value = item.Value;
                // A null predicate matches any item. For [a, b, c] with a predicate that matches
                // b, Get returns b and leaves [a, c].
                if (predicate != null && !predicate(value))
                {
                    continue;
                }

                items.Remove(item);
                return value;
            }

            return null;
        }

        public void PutFirst(ItemType item)
        {
            items.AddFirst(item);
        }
    }
}
