using System;
using System.Collections.Generic;
using System.Linq;


namespace GenericCollection
{
    /// <summary>
    /// Hides Queue&lt;T&gt; members with new and wraps Clear, Dequeue, Enqueue and Count in one
    /// private lock. Hiding is not overriding, so the lock is taken only when callers use a
    /// QueueThreadSafe&lt;T&gt; reference.
    /// </summary>
    public class QueueThreadSafe<T> : Queue<T>
    {
        private object m_clAccessLock;

        public QueueThreadSafe()
            : base()
        {
            // Call the constructor of the class
            QueueThreadSafeConstructor();
        }

        public QueueThreadSafe(IEnumerable<T> clCollection)
            : base(clCollection)
        {
            // Call the constructor of the class
            QueueThreadSafeConstructor();
        }

        /// <summary>
        /// The base constructor throws ArgumentOutOfRangeException for a negative capacity.
        /// </summary>
        public QueueThreadSafe(int sdwCapacity)
            : base(sdwCapacity)
        {
            // Call the constructor of the class
            QueueThreadSafeConstructor();
        }

        /// <summary>
        /// Every constructor runs this after the base constructor, so the lock exists before any
        /// member can be called.
        /// </summary>
        private void QueueThreadSafeConstructor()
        {
            // Assign the thread access object
            m_clAccessLock = new object();
        }

        public new void Clear()
        {
            // Using the access lock object for the semaphore
            lock (m_clAccessLock)
            {
                // Execute the functionality of the base method
                base.Clear();
            }
        }

        /// <summary>
        /// Throws from the base when the queue is empty. Checking Count and then calling Dequeue
        /// takes two separate locks, so another thread can empty the queue in between.
        /// </summary>
        public new T Dequeue()
        {
            // Using the access lock object for the semaphore
            lock (m_clAccessLock)
            {
                // Execute the functionality of the base method
                return base.Dequeue();
            }
        }

        public new void Enqueue(T clItem)
        {

            // Using the access lock object for the semaphore
            lock (m_clAccessLock)
            {
                // Execute the functionality of the base method
                base.Enqueue(clItem);
            }

        }

        public new int Count
        {
            get
            {
                // Using the access lock object for the semaphore
                lock (m_clAccessLock)
                {
                    // Execute the functionality of the base method
                    return base.Count;
                }
            }
        }

        /// <summary>
        /// Still not a threadsafe implementation! Do not use this method.
        /// </summary>
        public new bool Contains(T clItem)
        {
            throw new NotSupportedException("Not implemented function: " + this.ToString() + ".Contains()");
        }

        /// <summary>
        /// Still not a threadsafe implementation! Do not use this method.
        /// </summary>
        public new void CopyTo(T[] aclArray, int sdwArrayIndex)
        {
            throw new NotSupportedException("Not implemented function: " + this.ToString() + ".CopyTo()");
        }

        /// <summary>
        /// Still not a threadsafe implementation! Do not use this method.
        /// </summary>
        public new Queue<T>.Enumerator GetEnumerator()
        {
            throw new NotSupportedException("Not implemented function: " + this.ToString() + ".GetEnumerator()");
        }

        /// <summary>
        /// Still not a threadsafe implementation! Do not use this method.
        /// </summary>
        public new T Peek()
        {
            throw new NotSupportedException("Not implemented function: " + this.ToString() + ".Peek()");
        }

        /// <summary>
        /// Still not a threadsafe implementation! Do not use this method.
        /// </summary>
        public new T[] ToArray()
        {
            throw new NotSupportedException("Not implemented function: " + this.ToString() + ".ToArray()");
        }

        /// <summary>
        /// Still not a threadsafe implementation! Do not use this method.
        /// </summary>
        public new void TrimExcess()
        {
            throw new NotSupportedException("Not implemented function: " + this.ToString() + ".TrimExcess()");
        }
    }
}
