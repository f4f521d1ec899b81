/*
 * Two threads each enqueue 20000 integers into one QueueThreadSafe at the same time; the test then
 * checks that all 40000 arrived and that each thread's items come out in the order that thread
 * added them.
 */
using System.Threading;
using GenericCollection;
using Xunit;

namespace Tests.Libraries
{
    /// <summary>011_GenericCollection: the queue the BCU interface fills from its receive thread.</summary>
    public class GenericCollectionTests
    {
        [Fact]
        public void QueueKeepsEveryItemFromTwoThreadsInOrder()
        {
            QueueThreadSafe<int> clQueue = new QueueThreadSafe<int>();
            Thread[] aclThreads = new Thread[2];
            for (int t = 0; t < aclThreads.Length; t++)
            {
                // Bases 0 and 100000 keep the two ranges apart, so item / 100000 gives the
                // producing thread.
                int sdwBase = t * 100000;
                aclThreads[t] = new Thread(() => { for (int i = 0; i < 20000; i++) clQueue.Enqueue(sdwBase + i); });
                aclThreads[t].Start();
            }
            foreach (Thread clThread in aclThreads)
            {
                clThread.Join();
            }

            Assert.Equal(40000, clQueue.Count);
            // The last value seen per thread starts just below that thread's first item: -1 and
            // 99999.
            int[] asdwLast = { -1, 99999 };
            while (clQueue.Count > 0)
            {
                int sdwItem = clQueue.Dequeue();
                Assert.True(sdwItem > asdwLast[sdwItem / 100000]);
                asdwLast[sdwItem / 100000] = sdwItem;
            }
            // Both threads' final items, 19999 and 119999, came out last.
            Assert.Equal(new[] { 19999, 119999 }, asdwLast);
        }
    }
}
