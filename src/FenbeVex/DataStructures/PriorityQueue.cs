/*
 * Holds items in five FIFO queues, one per priority level, and serves them strictly from the
 * highest non-empty level down. Enqueue routes an item by its Priority, and Dequeue and Peek scan
 * from immediate to low. Count, Contains and Clear act on all five queues together. Nothing
 * reorders items inside a level, so equal-priority items leave in insertion order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenbeVex.DataStructures
{
    /// <summary>
    /// Priority queue with five fixed priority levels.
    /// </summary>
    /// <typeparam name="T">any class</typeparam>
    public class PriorityQueue<T>
    {
        /// <summary>
        /// Protected so subclasses can inspect or drain a single level directly.
        /// </summary>
        protected Queue<T> lowPriorityQueue;
        protected Queue<T> normalPriorityQueue;
        protected Queue<T> highPriorityQueue;
        protected Queue<T> urgentPriorityQueue;
        protected Queue<T> immediatePriorityQueue;

        public PriorityQueue()
        {
            this.lowPriorityQueue = new Queue<T>();
            this.normalPriorityQueue = new Queue<T>();
            this.highPriorityQueue = new Queue<T>();
            this.urgentPriorityQueue = new Queue<T>();
            this.immediatePriorityQueue = new Queue<T>();
        }


        /// <summary>
        /// Sum of all five levels.
        /// </summary>
        public int Count
        {
            get
            {
                return (this.immediatePriorityQueue.Count + this.urgentPriorityQueue.Count + this.highPriorityQueue.Count + this.normalPriorityQueue.Count + this.lowPriorityQueue.Count);
            }
        }

        /// <summary>
        /// Searches each level in turn with Queue.Contains, which uses the default equality
        /// comparer for T. The cost grows with the total item count.
        /// </summary>
        public bool Contains(T obj)
        {
            if (this.immediatePriorityQueue.Contains(obj))
                return true;
            if (this.urgentPriorityQueue.Contains(obj))
                return true;
            if (this.highPriorityQueue.Contains(obj))
                return true;
            if (this.normalPriorityQueue.Contains(obj))
                return true;
            if (this.lowPriorityQueue.Contains(obj))
                return true;
            return false;
        }

        public void Clear()
        {
            this.lowPriorityQueue.Clear();
            this.normalPriorityQueue.Clear();
            this.highPriorityQueue.Clear();
            this.urgentPriorityQueue.Clear();
            this.immediatePriorityQueue.Clear();
        }

        public void Enqueue(T obj, Priority priority)
        {
            // A value that matches none of the five cases falls through the switch, and the item
            // is not stored.
            switch (priority)
            {
                case Priority.Low:
                    this.lowPriorityQueue.Enqueue(obj);
                    break;
                case Priority.Normal:
                    this.normalPriorityQueue.Enqueue(obj);
                    break;
                case Priority.High:
                    this.highPriorityQueue.Enqueue(obj);
                    break;
                case Priority.Urgent:
                    this.urgentPriorityQueue.Enqueue(obj);
                    break;
                case Priority.Immediate:
                    this.immediatePriorityQueue.Enqueue(obj);
                    break;
            }
        }

        /// <summary>
        /// Example: enqueue a at Low, then b and c at High; three calls return b, c, then a.
        /// </summary>
        public T Dequeue()
        {
            if (this.immediatePriorityQueue.Count > 0)
                return this.immediatePriorityQueue.Dequeue();
            if (this.urgentPriorityQueue.Count > 0)
                return this.urgentPriorityQueue.Dequeue();
            if (this.highPriorityQueue.Count > 0)
                return this.highPriorityQueue.Dequeue();
            if (this.normalPriorityQueue.Count > 0)
                return this.normalPriorityQueue.Dequeue();
            if (this.lowPriorityQueue.Count > 0)
                return this.lowPriorityQueue.Dequeue();
            // An empty queue yields default(T) instead of throwing. For value types this cannot be
            // told apart from a stored default, so check Count first.
            return default(T);
        }

        /// <summary>
        /// Same level order as Dequeue, but leaves the item in place; also returns default(T) when
        /// empty.
        /// </summary>
        public T Peek()
        {
            if (this.immediatePriorityQueue.Count > 0)
                return this.immediatePriorityQueue.Peek();
            if (this.urgentPriorityQueue.Count > 0)
                return this.urgentPriorityQueue.Peek();
            if (this.highPriorityQueue.Count > 0)
                return this.highPriorityQueue.Peek();
            if (this.normalPriorityQueue.Count > 0)
                return this.normalPriorityQueue.Peek();
            if (this.lowPriorityQueue.Count > 0)
                return this.lowPriorityQueue.Peek();
            return default(T);
        }
    }
}
