using System;
using System.Collections.Generic;

namespace GUI
{
    /// <summary>
    /// Administrates a list of items that in addition is connected to a dictionary for fast access. Items 
    /// are always added first, so the first element is the one added last. LIFO
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    public class LinkedDictionary<TKey, TValue>
    {
        /// <summary>
        /// Holds the order, newest first; the dictionary holds the values. Both are kept in step on
        /// every add and remove.
        /// </summary>
        private LinkedList<TKey> m_clLinkedKeyList;

        private Dictionary<TKey, TValue> m_clDictionary;
        
        /// <summary>
        /// Number of objects recorded
        /// </summary>
        public int sdwCount
        {
            get
            {
                // Counts list nodes, so a key added twice counts twice.
                return m_clLinkedKeyList.Count;
            }
        }

        /// <summary>
        /// The first object - the one that was added most recently
        /// </summary>
        public TValue clFirst
        {
            get
            {
                LinkedListNode<TKey> clLinkedListElement = m_clLinkedKeyList.First;
                if (clLinkedListElement != null)
                {
                    TKey clKey = clLinkedListElement.Value;
                    TValue clValue;
                    // If the key has no value, TryGetValue leaves the default and that default is
                    // returned.
                    m_clDictionary.TryGetValue(clKey, out clValue);

                    return clValue;
                }
                else
                {
                    // An empty list gives default(TValue), which is null for reference types;
                    // callers test for null to find out if the list is empty.
                    return default(TValue);
                }
                
            }
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        public LinkedDictionary()
        {
            m_clLinkedKeyList = new LinkedList<TKey>();
            m_clDictionary = new Dictionary<TKey, TValue>();
        }

        /// <summary>
        /// Add a new key with an object. The key is added first in the list; the object is only stored
        /// if the key is not already in the dictionary.
        /// </summary>
        /// <param name="clKey"></param>
        /// <param name="clValue"></param>
        public LinkedListNode<TKey> AddFirst(TKey clKey, TValue clValue)
        {
            // An existing key keeps its old value, and the new value is discarded. Callers that
            // need to replace a value must Remove it first.
            if (!m_clDictionary.ContainsKey(clKey))
            {
                m_clDictionary.Add(clKey, clValue);
            }

            // The key is always added to the list, even if already present, so calling this twice
            // gives duplicate nodes.
            return m_clLinkedKeyList.AddFirst(clKey);
        }

        /// <summary>
        /// Check if the key is already added
        /// </summary>
        /// <param name="clKey"></param>
        public bool Contains(TKey clKey)
        {
            // Linear search of the list, O(n), while the dictionary lookup would be constant time.
            return m_clLinkedKeyList.Contains(clKey);
        }

        /// <summary>
        /// Clear all objects
        /// </summary>
        public void Clear()
        {
            m_clLinkedKeyList.Clear();
            m_clDictionary.Clear();
        }

        /// <summary>
        /// Remove object with given key
        /// </summary>
        /// <param name="clKey"></param>
        public bool Remove(TKey clKey)
        {
            m_clDictionary.Remove(clKey);
            // Removes only the first matching node; the dictionary entry is gone even if a
            // duplicate node remains.
            return m_clLinkedKeyList.Remove(clKey);
        }

        /// <summary>
        /// Remove the first object. Use e.g. when an alarm changes state to not active - the source should be removed from the list.
        /// </summary>
        public void RemoveFirst()
        {
            LinkedListNode<TKey> clLinkedListElement = m_clLinkedKeyList.First;
            
            // Throws on an empty list because First is null; callers must check sdwCount or
            // clFirst first.
            TKey clKey = clLinkedListElement.Value;
            m_clDictionary.Remove(clKey);

            m_clLinkedKeyList.RemoveFirst();
        }
    }
}
