/*
 * Wraps a generic queue so that Clear, Dequeue, Enqueue and Count each run inside a lock on one
 * private object, letting threads share an instance. Each constructor first passes its arguments
 * to the base queue, then creates that lock through a common helper.
 */
using System;
using System.Collections.Generic;

namespace GenericCollection
{
    public class QueueThreadSafe<T> :
        Queue<T>
    {
        /// <summary>
        /// This one object is locked by every guarded member, so those members never overlap on the
        /// same instance.
        /// </summary>
        private Object m_clAccessLock;

        public QueueThreadSafe()
        { QueueThreadSafeConstructor(); }

        public QueueThreadSafe(IEnumerable<T> clCollection)
            : base(clCollection)
        { QueueThreadSafeConstructor(); }

        public QueueThreadSafe(int sdwCapacity)
            : base(sdwCapacity)
        { QueueThreadSafeConstructor(); }

        /// <summary>
        /// Every constructor calls this after the base constructor runs, so the lock exists before
        /// any guarded member is used.
        /// </summary>
        private void QueueThreadSafeConstructor()
        { m_clAccessLock = new Object(); }

        public new void Clear()
        {
            lock (m_clAccessLock)
            { base.Clear(); }
        }
        /// <summary>
        /// On an empty queue the base throws InvalidOperationException, and the lock is released as
        /// the exception leaves the block.
        /// </summary>
        public new T Dequeue()
        {
            lock (m_clAccessLock)
            { return (base.Dequeue()); }
        }
        public new void Enqueue(T clItem)
        {
            lock (m_clAccessLock)
            { base.Enqueue(clItem); }
        }
        public new int Count
        {
            get 
            { 
                // The value can change as soon as the lock is released, so a later Dequeue may
                // still find the queue empty.
                lock (m_clAccessLock)
                { return (base.Count); }

            }
        }
        public new bool Contains(T clItem)
        { throw (new NotSupportedException("Not implemented function: " + ToString() + ".Contains()")); }
        public new void CopyTo(T[] aclArray, int sdwArrayIndex)
        { throw (new NotSupportedException("Not implemented function: " + ToString() + ".CopyTo()")); }
        public new Queue<T>.Enumerator GetEnumerator()
        {
            throw (new NotSupportedException("Not implemented function: " + ToString() + ".GetEnumerator()"));
        }
        public new T Peek()
        {
            throw (new NotSupportedException("Not implemented function: " + ToString() + ".Peek()"));
        }
        public new T[] ToArray()
        {
            throw (new NotSupportedException("Not implemented function: " + ToString() + ".ToArray()")); 
        }
        public new void TrimExcess()
        {
            throw (new NotSupportedException("Not implemented function: " + ToString() + ".TrimExcess()"));
        }
    }
}
