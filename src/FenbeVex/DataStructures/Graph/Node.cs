/*
 * Generic graph node that keeps outgoing links (neighbors) and incoming links (parents) in
 * separate NodeLists, plus a value and a lazily created cost list. Edges are added one side at a
 * time through AddNeighbour and AddParent. NumNeighbors totals the nodes reachable through
 * outgoing links, and CompareTo orders by that total, so GetNeighbors returns the neighbors with
 * the most reachable nodes first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace FenbeVex.DataStructures.Graph
{
    public class Node<T> : IComparable<Node<T>>
    {
        public NodeList<T> neighbors
        {
            get; private set;
        }
        public NodeList<T> parents
        {
            get; private set;
        }
        private T data;
        private List<int> costs;
        private int numNeighbors = -1;
        public Node()
        {
            neighbors = new NodeList<T>();
            parents = new NodeList<T>();
        }
        /// <summary>
        /// The chained constructor sets neighbors to null, so it is replaced here with an empty
        /// list.
        /// </summary>
        public Node(T data) : this(data, null)
        {
            neighbors = new NodeList<T>();
            parents = new NodeList<T>();
        }
        public Node(T data, NodeList<T> neighbors)
        {
            this.data = data;
            this.neighbors = neighbors;
            parents = new NodeList<T>();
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
        /// <summary>
        /// Neither method sets the reverse link. Recording an edge both ways means calling
        /// AddNeighbour on one node and AddParent on the other.
        /// </summary>
        public void AddNeighbour(Node<T> item)
        {
            neighbors.Add(item);
        }
        public void AddParent(Node<T> item)
        {
            parents.Add(item);
        }
        public NodeList<T> Neighbors
        {
            get
            {
                // Swaps a null list, possible after the two-argument constructor, for an empty
                // one.
                neighbors = neighbors ?? new NodeList<T>();
                return neighbors;
            }
            set
            {
                neighbors = value;
            }
        }

        public List<int> Costs
        {
            get
            {
                costs = costs ?? new List<int>();
                return costs;
            }
        }

        /// <summary>
        /// Cached after the first read and never reset. A node reached by two paths is counted on
        /// each: with A linking to B and C, and both linking to D, D=0, B=1, C=1 and A=4, although
        /// only three nodes lie below A.
        /// </summary>
        public int NumNeighbors
        {
            get
            {
                if (numNeighbors == -1)
                {
                    numNeighbors = 0;

                    foreach (Node<T> n in Neighbors)
                    {
                        numNeighbors++;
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

        public int CompareTo(Node<T> other)
        {
            return other.NumNeighbors.CompareTo(NumNeighbors);
        }

    }

    public class NodeList<T> : Collection<Node<T>>
    {
        public NodeList() {; }
        public NodeList(int initialSize)
        {
            // Add the specified number of items
            for (int i = 0; i < initialSize; i++)
                Items.Add(default(Node<T>));
        }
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
