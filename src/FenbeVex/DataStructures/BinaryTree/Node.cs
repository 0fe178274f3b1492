/*
 * Generic tree node and list type: each node holds a value, an optional list of child nodes and a
 * lazily created cost list. NumNeighbors counts every node below a node by recursing through its
 * children. CompareTo uses that count so GetNeighbors returns the children with the largest
 * subtrees first. NodeList adds a linear lookup by value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace FenbeVex.DataStructures.BinaryTree
{
    public class Node<T> : IComparable<Node<T>>
    {
        private T data;
        private NodeList<T> neighbors;
        private List<int> costs;
        /// <summary>
        /// -1 marks the count as not yet computed. Once computed it is never reset, so children
        /// added later are not counted; a null Neighbors list gives 0.
        /// </summary>
        private int numNeighbors = -1;

        public Node() {; }
        public Node(T data) : this(data, null) {; }
        public Node(T data, NodeList<T> neighbors)
        {
            this.data = data;
            this.neighbors = neighbors;
        }
        public T Value
        {
            get
            {
                return data;
            }
            set
            {
                data = value;
            }
        }
        public List<int> Costs
        {
            get
            {
                if (costs == null)
                {
                    costs = new List<int>();
                }
                return costs;
            }
        }
        public NodeList<T> Neighbors
        {
            get
            {
                return neighbors;
            }
            set
            {
                neighbors = value;
            }
        }
        public int NumNeighbors
        {
            get
            {
                // Each child adds one plus its own count: if A has children B and C, and B has
                // child D, then D=0, B=1, C=0 and A=3.
                if(numNeighbors == -1)
                {
                    numNeighbors = 0;

                    if (Neighbors != null)
                    foreach(Node<T> n in Neighbors)
                    {
                        numNeighbors ++;
                        numNeighbors += n.NumNeighbors;
                    }
                }
                return numNeighbors;
            }
        }
        public List<Node<T>> GetNeighbors()
        {
            List<Node<T>> n = new List<Node<T>>();

            foreach (Node<T> node in Neighbors)
            {
                n.Add(node);
            }

            n.Sort();

            return n;
        }

        /// <summary>
        /// The operands are swapped, so List.Sort orders nodes by descending NumNeighbors.
        /// </summary>
        public int CompareTo(Node<T> other)
        {
            return other.NumNeighbors.CompareTo(NumNeighbors);
        }
    }

    public class NodeList<T> : Collection<Node<T>>
    {
        public NodeList() {; }
        /// <summary>
        /// The list starts with initialSize null entries, since default(Node&lt;T&gt;) is null.
        /// </summary>
        public NodeList(int initialSize)
        {
            // Add the specified number of items
            for (int i = 0; i < initialSize; i++)
                Items.Add(default(Node<T>));
        }
        /// <summary>
        /// Returns the first node whose value Equals the argument, or null.
        /// </summary>
        public Node<T> FindByValue(T value)
        {
            // search the list for the value
            foreach (Node<T> node in Items)
                if (node.Value.Equals(value))
                    return node;

            // if we reached here, we didn't find a matching node
            return null;
        }

    }

}
