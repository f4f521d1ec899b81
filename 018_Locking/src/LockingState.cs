/*
 * Names the 0 and 1 values a lock indication writes out.
 */
namespace Locking
{
    public enum LockingState : byte
    {
        Released = 0,
        Locked = 1
    }
}
