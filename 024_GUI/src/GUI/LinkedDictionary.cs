using System;
using System.Collections.Generic;

namespace GUI
{
    /*=========================================================================================*\
     * Class LinkedDictionary
    \*=========================================================================================*/
    /*!
     * \class LinkedDictionary
     * \brief Data structure that holds a collection of values referenced by keys. In addition to a normal Dictionary, this class holds a linked list
     *  of the keys, allowing access to the first key in the collection.
    \*=========================================================================================*/
    public class LinkedDictionary<TKey, TValue>
    {
        #region members
        /// <summary>
        /// The key list gives the order and the dictionary the values; every method keeps both
        /// holding the same keys.
        /// </summary>
        LinkedList<TKey> m_clLinkedKeyList;
        Dictionary<TKey, TValue> m_clDictionary;
        #endregion

        #region properties
        public int sdwCount 
        { 
            get 
            {
                // Count comes from the key list; AddFirst with an existing key adds a second node,
                // so this can exceed the number of values.
                return m_clLinkedKeyList.Count;
            } 
        }

        /*!
         * \public
         * \brief
         */
        public TValue clFirst 
        { 
            get 
            {
                LinkedListNode<TKey> clFirstKeyNode = m_clLinkedKeyList.First;

                if (clFirstKeyNode != null)
                {
                    TKey clFirstKey = clFirstKeyNode.Value;
                    TValue clFirstValue;
                    // TryGetValue yields default(TValue) if the first key has no value.
                    m_clDictionary.TryGetValue(clFirstKey, out clFirstValue);
                    return clFirstValue;
                }
                else
                {
                    // An empty collection returns default(TValue), null for reference types, which
                    // callers test for.
                    return default(TValue);
                }
            } 
        }
        #endregion

        #region constructor
        public LinkedDictionary()
        {
            // Get a linked list of keys
            m_clLinkedKeyList = new LinkedList<TKey>();

            // Get a key->value map
            m_clDictionary = new Dictionary<TKey, TValue>();
        }
        #endregion

        #region publics


        /*!
         * \public
         * \brief
         */
        public LinkedListNode<TKey> AddFirst(TKey clKey, TValue clValue)
        {
            // Add value to dictionary, key is not already present
            if (!m_clDictionary.ContainsKey(clKey))
            {
                // For a duplicate key the first value stays; only a second key node is added.
                m_clDictionary.Add(clKey, clValue);
            }

            // Add key to linked list and return the list node
            return m_clLinkedKeyList.AddFirst(clKey);
        }

        /*!
         * \public
         * \brief
         */
        public Boolean Contains(TKey clKey)
        {
            // Linear search over the key list, O(n).
            return m_clLinkedKeyList.Contains(clKey);
        }

        /*!
         * \public
         * \brief
         */
        public void Clear()
        {
            // Clear linked list of keys
            m_clLinkedKeyList.Clear();
            // Clear key->value mapping
            m_clDictionary.Clear();
        }

        /*!
         * \public
         * \brief
         */
        public Boolean Remove(TKey clKey)
        {
            // Remove value from dictionary
            m_clDictionary.Remove(clKey);
            
            // Remove key from linked list
            return m_clLinkedKeyList.Remove(clKey);
        }

        /*!
         * \public
         * \brief
         */
        public void RemoveFirst()
        {
            // Throws NullReferenceException on an empty collection; callers must check sdwCount or
            // clFirst first.
            LinkedListNode<TKey> clFirstKeyNode = m_clLinkedKeyList.First;

            TKey clFirstKey = clFirstKeyNode.Value;

            // Remove dictionary entry
            m_clDictionary.Remove(clFirstKey);

            // Remove key from linked list
            m_clLinkedKeyList.RemoveFirst();
        }
        #endregion
    } // class LinkedDictionary
} // namespace GUI
